/*
 * Plain data class for one daily timesheet row of a user. It holds start, end and break times,
 * each with an optional latitude and longitude pair, totals kept as strings, approval fields and
 * status flags. It has both a nullable WorkOrderAssignmentID and a nullable MtAssignmentID, so
 * either link may be absent.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
    public class TimesheetDaily
    {
        /// <summary>
        /// The constructor sets nothing, so every nullable time, coordinate and flag starts null
        /// and IsError starts false.
        /// </summary>
        public TimesheetDaily()
        {

        }
        public int ID { get; set; }
        public Nullable<int> WorkOrderAssignmentID { get; set; }
        public int UserId { get; set; }
        public Nullable<System.DateTime> StartTime { get; set; }
        public Nullable<System.DateTime> EndTime { get; set; }
        public Nullable<System.DateTime> BreakStartTime { get; set; }
        public Nullable<System.DateTime> BreakEndTime { get; set; }
        /// <summary>
        /// Each coordinate is nullable on its own, so code that reads a location must check both
        /// values of a pair.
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
        /// Totals are stored as text rather than TimeSpan, so they must be parsed before any
        /// arithmetic.
        /// </summary>
        public string TotalBreakTime { get; set; }
        public string TotalWorkTime { get; set; }
        public Nullable<int> ApprovedBy { get; set; }
        /// <summary>
        /// ApprovedStatus is a nullable integer code, not a bool, and ApprovedBy holds a nullable
        /// int ID.
        /// </summary>
        public Nullable<int> ApprovedStatus { get; set; }
        public Nullable<System.DateTime> ApprovedDate { get; set; }
        public bool IsError { get; set; }
        public Nullable<bool> InProgress { get; set; }
        public Nullable<bool> IsCompleted { get; set; }
        public Nullable<int> MtAssignmentID { get; set; }
        /// <summary>
        /// Two navigation properties point to EmployeeDetail, next to UserId and ApprovedBy, which
        /// both hold int IDs.
        /// </summary>
        public virtual EmployeeDetail EmployeeDetail { get; set; }
        public virtual EmployeeDetail EmployeeDetail1 { get; set; }
        public virtual WorkOrderAssignment WorkOrderAssignment { get; set; }
    }
}
