/*
 * Stores one user's answer to one checklist task. It is linked to that user's assignment record
 * through ChklistFormWOAssigmnetUserID.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    public partial class ChecklistFormUserTaskAnswer
    {
        public int ID { get; set; }
        public int ChklistFormWOAssigmnetUserID { get; set; }
        public long TaskID { get; set; }
        /// <summary>
        /// This is nullable, so a task row can exist before it is answered. AnswerDate is nullable
        /// too.
        /// </summary>
        public Nullable<bool> IsAnswer { get; set; }
        public Nullable<System.DateTime> AnswerDate { get; set; }
    
        public virtual ChecklistFormWOAssignmentUser ChecklistFormWOAssignmentUser { get; set; }
    }
}
