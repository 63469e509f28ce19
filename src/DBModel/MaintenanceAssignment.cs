/*
 * Assigns a user to a maintenance entry on a work order for a date range, with rate, status, note
 * and send time. Besides the stored fields, it carries display text such as user, client and
 * address, a single file name and path, and a plain list of task documents next to the
 * MaintenanceTaskDocuments collection.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class MaintenanceAssignment
    {
        public MaintenanceAssignment()
        {
            this.MaintenanceTaskDocuments = new HashSet<MaintenanceTaskDocument>();
        }
    
        public int ID { get; set; }
        public int UserId { get; set; }
        public long WorkOrderId { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// RateType and Rate are both nullable, so an assignment can carry no rate.
        /// </summary>
        public Nullable<int> RateType { get; set; }
        public Nullable<decimal> Rate { get; set; }
        /// <summary>
        /// FromDate and ToDate are both required, and nothing here checks that FromDate comes
        /// first.
        /// </summary>
        public System.DateTime FromDate { get; set; }
        public System.DateTime ToDate { get; set; }
        public Nullable<System.DateTime> SendDateTime { get; set; }
        public string MaintenanceStatus { get; set; }
        /// <summary>
        /// This is a plain flag, and setting it does not remove the assignment.
        /// </summary>
        public bool IsDeleted { get; set; }
        public int AssignBy { get; set; }
        public int MaintenanceID { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<System.DateTime> ModifyDate { get; set; }
        public int CounterFlag { get; set; }
        public string MaintenanceTaskNote { get; set; }
        public string UserName { get; set; }
        public string WorkOrderNo { get; set; }
        public string ClientName { get; set; }
        public string ProjectManager { get; set; }
        public string AddressLine { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// This List is separate from MaintenanceTaskDocuments. The constructor does not fill it,
        /// so it is null until set.
        /// </summary>
        public List<MaintenanceTaskDocument> MaintenanceTaskDocumentList { get; set; }
        public bool IsContinue { get; set; }
    
        public virtual ICollection<MaintenanceTaskDocument> MaintenanceTaskDocuments { get; set; }
        public virtual WorkOrder WorkOrder { get; set; }
        public virtual Maintenance Maintenance { get; set; }
    }
}
