/*
 * Result row that joins a checklist form's status and submit date with one task, the answering
 * user's name, and the boolean answer with its date. IsAnswer and both dates may be null.
 */
using System;
using System.Threading.Tasks;

namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetChecklistFormWOAssignmentTaskAnswer_Result
    {
        public int ID { get; set; }
        public string FormName { get; set; }
        public string Status { get; set; }
        public Nullable<System.DateTime> SubmitedDate { get; set; }
        public string UserName { get; set; }
        public string Task { get; set; }
        public Nullable<bool> IsAnswer { get; set; }
        public Nullable<System.DateTime> AnswerDate { get; set; }
    }
}
