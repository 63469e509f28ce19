/*
 * Result row for a work order assignment placed on a calendar between FromDate and ToDate, which
 * are both non-nullable. It also holds the assigner and assignee names, a text status and a
 * description.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetWorkOrderAssignmentForCalendar_Result
    {
        public int ID { get; set; }
        public string WorkOrderNo { get; set; }
        public long WorkOrderId { get; set; }
        public int UserId { get; set; }
        public System.DateTime FromDate { get; set; }
        public System.DateTime ToDate { get; set; }
        public string AssignBy { get; set; }
        public string Username { get; set; }
        public string WorkOrderAssignmentStatus { get; set; }
        public string Description { get; set; }
    }
}
