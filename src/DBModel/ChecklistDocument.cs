/*
 * Describes one file uploaded against a checklist form. It stores the file's name, path, uploader
 * and upload time, and links to the form, an optional work order and the uploading employee.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    public partial class ChecklistDocument
    {
        public string FilePath { get; set; }
        public int ID { get; set; }
        public string FileName { get; set; }
        public int UploadBy { get; set; }
        public System.DateTime UploadDate { get; set; }
        public int ChecklistFormID { get; set; }
        /// <summary>
        /// This is null when the document is not tied to a work order.
        /// </summary>
        public Nullable<long> WorkOrderID { get; set; }
    
        public virtual ChecklistForm ChecklistForm { get; set; }
        public virtual WorkOrder WorkOrder { get; set; }
        public virtual EmployeeDetail EmployeeDetail { get; set; }
    }
}
