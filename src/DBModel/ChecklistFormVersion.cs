/*
 * Represents one numbered version of a checklist form. It holds the version's tasks and the work
 * order assignments made against it. Creation and modification data are kept per version, with two
 * separate employee links.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class ChecklistFormVersion
    {
        public ChecklistFormVersion()
        {
            this.ChecklistFormVersionTasks = new HashSet<ChecklistFormVersionTask>();
            this.ChecklistFormWorkOrderAssignments = new HashSet<ChecklistFormWorkOrderAssignment>();
        }
    
        public int ID { get; set; }
        public int ChecklistFormID { get; set; }
        public int VersionNo { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        /// <summary>
        /// These are nullable, so an unmodified version can leave both fields empty.
        /// </summary>
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public bool IsLatest { get; set; }
    
        public virtual ICollection<ChecklistFormVersionTask> ChecklistFormVersionTasks { get; set; }
        public virtual ICollection<ChecklistFormWorkOrderAssignment> ChecklistFormWorkOrderAssignments { get; set; }
        public virtual ChecklistForm ChecklistForm { get; set; }
        public virtual EmployeeDetail EmployeeDetail { get; set; }
        /// <summary>
        /// This is a second employee link, separate from EmployeeDetail. The class holds two
        /// employee ID fields, CreatedBy and ModifiedBy.
        /// </summary>
        public virtual EmployeeDetail EmployeeDetail1 { get; set; }
    }
}
