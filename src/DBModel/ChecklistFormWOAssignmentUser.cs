/*
 * Records one user's assignment to a checklist form on a work order, with their comment, status
 * and submission date. The user's per-task answers are collected in ChecklistFormUserTaskAnswers.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class ChecklistFormWOAssignmentUser
    {
        public ChecklistFormWOAssignmentUser()
        {
            this.ChecklistFormUserTaskAnswers = new HashSet<ChecklistFormUserTaskAnswer>();
        }
    
        public int ID { get; set; }
        public int ChecklistFormWorkOrderAssignmentID { get; set; }
        public int UserID { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// This is nullable, so it stays empty until a submission date is set.
        /// </summary>
        public Nullable<System.DateTime> SubmitedDate { get; set; }
    
        public virtual ICollection<ChecklistFormUserTaskAnswer> ChecklistFormUserTaskAnswers { get; set; }
        public virtual EmployeeDetail EmployeeDetail { get; set; }
    }
}
