/*
 * Defines a checklist form header with its name, description, status and last update. Its contents
 * live in ChecklistFormVersion records, and ChecklistFormWorkOrderAssignment records attach it to
 * work orders. Uploaded files are kept in ChecklistDocuments.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class ChecklistForm
    {
        public ChecklistForm()
        {
            // All three collections start empty, so a new form can have versions, assignments and
            // documents added at once.
            this.ChecklistFormVersions = new HashSet<ChecklistFormVersion>();
            this.ChecklistFormWorkOrderAssignments = new HashSet<ChecklistFormWorkOrderAssignment>();
            this.ChecklistDocuments = new HashSet<ChecklistDocument>();
        }
    
        public int ID { get; set; }
        public string FormName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// This is optional, so a form need not belong to a single work order.
        /// </summary>
        public Nullable<long> WorkOrderID { get; set; }
        public System.DateTime LastUpdated { get; set; }
        public int UpdatedBy { get; set; }
        public int Status { get; set; }
        public string WorkOrderNo { get; set; }
    
        public virtual ICollection<ChecklistFormVersion> ChecklistFormVersions { get; set; }
        public virtual ICollection<ChecklistFormWorkOrderAssignment> ChecklistFormWorkOrderAssignments { get; set; }
        public virtual ICollection<ChecklistDocument> ChecklistDocuments { get; set; }
        public virtual WorkOrder WorkOrder { get; set; }
        public virtual EmployeeDetail EmployeeDetail { get; set; }
    }
}
