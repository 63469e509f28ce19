/*
 * Represents a work order with its job data copied in: client, address, project manager, job
 * number and description. It also keeps status plus due, sync, assignment and completion dates.
 * Activity trackers, checklist forms, documents and assignments, maintenance assignments, work
 * order documents, work order assignments and maintenance entries all hang off it. The constructor
 * sets up each of these collections empty.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class WorkOrder
    {
        public WorkOrder()
        {
            this.ActivityTrackers = new HashSet<ActivityTracker>();
            this.ChecklistDocuments = new HashSet<ChecklistDocument>();
            this.ChecklistForms = new HashSet<ChecklistForm>();
            this.ChecklistFormWorkOrderAssignments = new HashSet<ChecklistFormWorkOrderAssignment>();
            this.MaintenanceAssignments = new HashSet<MaintenanceAssignment>();
            this.WorkOrderDocuments = new HashSet<WorkOrderDocument>();
            this.WorkOrderAssignments = new HashSet<WorkOrderAssignment>();
            this.Maintenances = new HashSet<Maintenance>();
        }
    
        /// <summary>
        /// This is a long key, and the WorkOrderID and WorkOrderId fields on related classes are
        /// long or long? to match.
        /// </summary>
        public long ID { get; set; }
        public int JobBookId { get; set; }
        public string WorkOrderNo { get; set; }
        public Nullable<System.DateTime> DateDue { get; set; }
        public string Description { get; set; }
        public string ProjectManager { get; set; }
        /// <summary>
        /// Status and WOStatus are two separate text fields, and nothing here ties them together.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// IsAssigned is a plain flag and is not computed from WorkOrderAssignments.
        /// </summary>
        public bool IsAssigned { get; set; }
        public bool IsRework { get; set; }
        public string Material { get; set; }
        /// <summary>
        /// This is required, unlike the nullable WOUpdateDate.
        /// </summary>
        public System.DateTime WOSyncDate { get; set; }
        public Nullable<System.DateTime> WOUpdateDate { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// This old ID also appears on WorkOrderAssignment and WorkOrderDocument.
        /// </summary>
        public int OldWorkOrderId { get; set; }
        public string ClientName { get; set; }
        /// <summary>
        /// These address fields mirror the ones on JobDetail.
        /// </summary>
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string JobDescription { get; set; }
        public Nullable<int> ProjectManagerID { get; set; }
        public Nullable<int> JobNumber { get; set; }
        public string WOStatus { get; set; }
        public Nullable<System.DateTime> AssignmentDate { get; set; }
        public Nullable<System.DateTime> CompletedDate { get; set; }
    
        public virtual ICollection<ActivityTracker> ActivityTrackers { get; set; }
        public virtual ICollection<ChecklistDocument> ChecklistDocuments { get; set; }
        public virtual ICollection<ChecklistForm> ChecklistForms { get; set; }
        public virtual ICollection<ChecklistFormWorkOrderAssignment> ChecklistFormWorkOrderAssignments { get; set; }
        public virtual ICollection<MaintenanceAssignment> MaintenanceAssignments { get; set; }
        public virtual ICollection<WorkOrderDocument> WorkOrderDocuments { get; set; }
        public virtual ICollection<WorkOrderAssignment> WorkOrderAssignments { get; set; }
        public virtual ICollection<Maintenance> Maintenances { get; set; }
    }
}
