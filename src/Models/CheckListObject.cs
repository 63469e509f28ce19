/*
 * Bundles one checklist user record with that user's task answers, so both travel together as one
 * object.
 */
using SelreNor.WebAPI.DBModel;
using System.Collections.Generic;

namespace SelreNor.WebAPI.Models
{
    public class CheckListObject
    {
        public ChecklistFormWOAssignmentUser CheckListUser { get; set; }
        /// <summary>
        /// Starts as null because nothing initializes it, so callers must assign it before adding
        /// answers.
        /// </summary>
        public List<ChecklistFormUserTaskAnswer> CheckListTaskAnswer { get; set; }
    }
}
