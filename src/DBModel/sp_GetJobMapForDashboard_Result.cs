namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;

    public partial class sp_GetJobMapForDashboard_Result
    {
        public int ID { get; set; }
        public System.DateTime FromDate { get; set; }
        public System.DateTime ToDate { get; set; }
        public string WorkOrderAssignmentStatus { get; set; }
        public string WorkOrderNo { get; set; }
        public string AddressLine { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<System.DateTime> ModifyDate { get; set; }
        public int CounterFlag { get; set; }
    }
}
