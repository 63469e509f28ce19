/*
 * Plain data class for the totals of one work order assignment's timesheet. Work time, optional
 * break time and overall hours are TimeSpan values, and it adds approval fields and links to an
 * employee and the assignment.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class TimesheetTrack
    {
        public TimesheetTrack()
        {
        }
        public int ID { get; set; }
        public int WorkOrderAssignmentId { get; set; }
        /// <summary>
        /// Unlike TimesheetDaily, the totals here are TimeSpan values, not strings.
        /// </summary>
        public System.TimeSpan TotalWorkTime { get; set; }
        public Nullable<System.TimeSpan> TotalBreakTime { get; set; }
        public System.TimeSpan TotalTimesheetHours { get; set; }
        /// <summary>
        /// ApprovalStatus is a nullable bool here, not an integer code.
        /// </summary>
        public Nullable<bool> ApprovalStatus { get; set; }
        public Nullable<int> ApprovedBy { get; set; }
        public Nullable<System.DateTime> ApprovedDate { get; set; }
        public virtual EmployeeDetail EmployeeDetail { get; set; }
        public virtual WorkOrderAssignment WorkOrderAssignment { get; set; }
    }
}
