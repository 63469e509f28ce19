/*
 * Records one file or image uploaded for a maintenance entry, with the uploader, upload date,
 * description and work order number as text. It links to Maintenance and EmployeeDetail.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    public partial class MaintenanceDocument
    {
        public string Username { get; set; }
        public string FilePath { get; set; }
        public string MaintenanceImage { get; set; }
        public int ID { get; set; }
        /// <summary>
        /// This is required, so every document belongs to exactly one maintenance entry.
        /// </summary>
        public int MaintenanceID { get; set; }
        public string FileName { get; set; }
        public int UserId { get; set; }
        public System.DateTime UploadDate { get; set; }
        public string Description { get; set; }
        public string WorkOrderNo { get; set; }

        public virtual EmployeeDetail EmployeeDetail { get; set; }
        public virtual Maintenance Maintenance { get; set; }
    }
}
