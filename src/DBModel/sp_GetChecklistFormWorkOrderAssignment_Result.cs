/*
 * Result row for a checklist form assigned to a user, with a text status and an optional submit
 * date.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetChecklistFormWorkOrderAssignment_Result
    {
        public int ID { get; set; }
        public string FormName { get; set; }
        public string Status { get; set; }
        public Nullable<System.DateTime> SubmitedDate { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
    }
}
