/*
 * Plain data class, with no logic, for a document file attached to a maintenance assignment. It
 * holds the MtAssignmentID key beside a MaintenanceAssignment navigation property, and keeps user
 * name and work order number text next to their ID fields.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class MaintenanceTaskDocument
    {
        public int ID { get; set; }
        public int MtAssignmentID { get; set; }
        public string FileName { get; set; }
        public Nullable<System.DateTime> UploadDate { get; set; }
        public string TaskDescription { get; set; }
        public virtual MaintenanceAssignment MaintenanceAssignment { get; set; }
        public int UserID { get; set; }
        public int MaintenanceID { get; set; }
        public string UserName { get; set; }
        public string MaintenanceTaskNote { get; set; }
        public string WorkOrderNo { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// WorkOrderId is a long, while the other IDs in this class are int.
        /// </summary>
        public long WorkOrderId { get; set; }
    }
}
