/*
 * Assigns one employee to one work order for a date range, with rate, status, send time and audit
 * dates. It collects the TimesheetTrack and TimesheetDaily records booked against the assignment.
 * It also repeats the work order number, old ID and user name as plain fields.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public partial class WorkOrderAssignment
    {
        public WorkOrderAssignment()
        {
            this.TimesheetTracks = new HashSet<TimesheetTrack>();
            this.TimesheetDailies = new HashSet<TimesheetDaily>();
        }
    
        public int ID { get; set; }
        public int UserId { get; set; }
        public long WorkOrderId { get; set; }
        public int OldWorkOrderId { get; set; }
        public string WorkOrderNo { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// RateType and Rate are both nullable, so an assignment can carry no rate.
        /// </summary>
        public Nullable<int> RateType { get; set; }
        public Nullable<decimal> Rate { get; set; }
        /// <summary>
        /// Both dates are required, and this class does not check their order.
        /// </summary>
        public System.DateTime FromDate { get; set; }
        public System.DateTime ToDate { get; set; }
        public Nullable<System.DateTime> SendDateTime { get; set; }
        public string WorkOrderAssignmentStatus { get; set; }
        /// <summary>
        /// This is a plain flag, and setting it does not remove the assignment.
        /// </summary>
        public bool IsDeleted { get; set; }
        public int AssignBy { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<System.DateTime> ModifyDate { get; set; }
        public int CounterFlag { get; set; }
        public string UserName { get; set; }
        public bool IsContinue { get; set; }

        public virtual EmployeeDetail EmployeeDetail { get; set; }
        public virtual ICollection<TimesheetTrack> TimesheetTracks { get; set; }
        public virtual WorkOrder WorkOrder { get; set; }
        public virtual ICollection<TimesheetDaily> TimesheetDailies { get; set; }
    }
}
