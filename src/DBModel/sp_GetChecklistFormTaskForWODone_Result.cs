/*
 * Result row for one checklist task with its order and form version, plus any user answer. The
 * answer, both answer-related IDs, the comment, the status and the submit date are nullable or
 * text, so an unanswered task can come back with them empty.
 */
using System;
using System.Threading.Tasks;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetChecklistFormTaskForWODone_Result
    {
        /// <summary>
        /// The key is a 64-bit value spelled TaskIID.
        /// </summary>
        public long TaskIID { get; set; }
        public string Task { get; set; }
        public int TaskOrder { get; set; }
        public int ChklistFormVersionID { get; set; }
        public Nullable<bool> IsAnswer { get; set; }
        public Nullable<int> ChecklistFormWOAssignmentUserID { get; set; }
        public Nullable<int> ChecklistFormUserTaskAnswerID { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        public Nullable<System.DateTime> SubmitedDate { get; set; }
    }
}
