namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;

    public partial class sp_GetTimesheetTrack_Result
    {
        public int TimeTrackId { get; set; }
        public Nullable<int> WorkOrderAssignmentId { get; set; }
        public Nullable<int> MtAssignmentID { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string WorkOrderNo { get; set; }
        public Nullable<int> JobNumber { get; set; }
        public Nullable<System.TimeSpan> TotalWorkTime { get; set; }
        public Nullable<System.TimeSpan> TotalBreakTime { get; set; }
        public Nullable<int> ApprovalStatus { get; set; }
        public Nullable<System.DateTime> StartTime { get; set; }
        public Nullable<System.DateTime> EndTime { get; set; }
        public Nullable<int> DivisionId { get; set; }
        public Nullable<bool> IsCompleted { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Description { get; set; }
        public Nullable<System.DateTime> FromDate { get; set; }
        public Nullable<System.DateTime> ToDate { get; set; }
        public Nullable<int> RateType { get; set; }
        public Nullable<decimal> Rate { get; set; }
        public string WorkOrderAssignmentStatus { get; set; }
        public string WoType { get; set; }
        public string RateTypeText { get; set; }
        public string ApprovalStatusText { get; set; }
    }
}
