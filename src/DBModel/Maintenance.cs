/*
 * Describes one maintenance entry on a work order: its type, part type, date, status, user,
 * completion details and optional coordinates. It links to MaintenanceType, MaintenancePartType,
 * WorkOrder and EmployeeDetail. It also owns the MaintenanceAssignments and MaintenanceDocuments
 * that point back to it by MaintenanceID.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class Maintenance
    {
        public Maintenance()
        {
            this.MaintenanceAssignments = new HashSet<MaintenanceAssignment>();
            this.MaintenanceDocuments = new HashSet<MaintenanceDocument>();
        }
    
        public int ID { get; set; }
        /// <summary>
        /// This is not nullable, so every maintenance entry belongs to a work order. WorkOrderNo
        /// repeats that work order's number as text.
        /// </summary>
        public long WorkOrderId { get; set; }
        public string WorkOrderNo { get; set; }
        public int MaintenanceTypeId { get; set; }
        public int MaintenancePartTypeId { get; set; }
        public System.DateTime MaintenanceDate { get; set; }
        public string Status { get; set; }
        public int UserID { get; set; }
        public string Username { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// These titles are stored alongside the type IDs, so they can differ from the titles on
        /// the linked type objects.
        /// </summary>
        public string MTypeTitle { get; set; }
        public string MPartTypeTitle { get; set; }
        /// <summary>
        /// Both coordinates are nullable decimals, so an entry can be recorded without a location.
        /// </summary>
        public Nullable<decimal> MLatitude { get; set; }
        public Nullable<decimal> MLongitude { get; set; }
        public string CompleteDescription { get; set; }
        /// <summary>
        /// These are nullable, so an entry can exist before it is assigned, completed or approved.
        /// </summary>
        public Nullable<System.DateTime> AssignmentDate { get; set; }
        public Nullable<System.DateTime> CompletedDate { get; set; }
        public Nullable<int> ApprovedBy { get; set; }
    
        public virtual EmployeeDetail EmployeeDetail { get; set; }
        public virtual MaintenancePartType MaintenancePartType { get; set; }
        public virtual MaintenanceType MaintenanceType { get; set; }
        public virtual WorkOrder WorkOrder { get; set; }
        public virtual ICollection<MaintenanceAssignment> MaintenanceAssignments { get; set; }
        public virtual ICollection<MaintenanceDocument> MaintenanceDocuments { get; set; }
    }
}
