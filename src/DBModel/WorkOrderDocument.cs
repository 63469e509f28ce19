/*
 * Records one file attached to a work order: its name, path, upload date, uploader and work order
 * number. It links to WorkOrder through WorkOrderId.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public partial class WorkOrderDocument
    {
        public string FilePath { get; set; }
        public int ID { get; set; }
        public long WorkOrderId { get; set; }
        public int OldWorkOrderId { get; set; }
        public string FileName { get; set; }
        public System.DateTime UploadDate { get; set; }
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// The uploader is nullable here, unlike the required UploadBy on ChecklistDocument.
        /// </summary>
        public Nullable<int> UploadBy { get; set; }

        public virtual WorkOrder WorkOrder { get; set; }
    }
}
