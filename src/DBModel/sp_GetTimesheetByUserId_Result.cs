/*
 * Result row of a daily timesheet listed for a user. It has the same times, coordinates, text
 * totals and flags as TimesheetDaily, plus the user name, work order number and client name. Here
 * ApprovedBy is a string, not the int kept on TimesheetDaily, so the two types cannot be copied
 * field for field without a mapping.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetTimesheetByUserId_Result
    {
        public int ID { get; set; }
        public Nullable<int> WorkOrderAssignmentID { get; set; }
        public int UserId { get; set; }
        public Nullable<System.DateTime> StartTime { get; set; }
        public Nullable<System.DateTime> EndTime { get; set; }
        public Nullable<System.DateTime> BreakStartTime { get; set; }
        public Nullable<System.DateTime> BreakEndTime { get; set; }
        /// <summary>
        /// Each latitude and longitude value is nullable on its own, so both must be checked before
        /// a location is used.
        /// </summary>
        public Nullable<decimal> StartLat { get; set; }
        public Nullable<decimal> StartLong { get; set; }
        public Nullable<decimal> EndLat { get; set; }
        public Nullable<decimal> EndLong { get; set; }
        public Nullable<decimal> StartBreakLat { get; set; }
        public Nullable<decimal> StartBreakLong { get; set; }
        public Nullable<decimal> EndBreakLat { get; set; }
        public Nullable<decimal> EndBreakLong { get; set; }
        /// <summary>
        /// Totals come back as text and must be parsed before summing.
        /// </summary>
        public string TotalBreakTime { get; set; }
        public string TotalWorkTime { get; set; }
        public Nullable<int> ApprovedStatus { get; set; }
        public Nullable<System.DateTime> ApprovedDate { get; set; }
        /// <summary>
        /// IsError is the only non-nullable flag, and a null InProgress or IsCompleted is distinct
        /// from false.
        /// </summary>
        public bool IsError { get; set; }
        public Nullable<bool> InProgress { get; set; }
        public Nullable<bool> IsCompleted { get; set; }
        public Nullable<int> MtAssignmentID { get; set; }
        public string UserName { get; set; }
        public string ApprovedBy { get; set; }
        public string WorkOrderNo { get; set; }
        public string ClientName { get; set; }
    }
}
