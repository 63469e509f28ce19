/*
 * Result row where WMId, WMStatus and WMType give a record's ID, status and kind as text, next to
 * the work order and client fields. Every ID here is nullable.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetCompletedMaintenanceOrWorkOrderAssignment_Result
    {
        public Nullable<long> ID { get; set; }
        public Nullable<long> WorkOrderId { get; set; }
        public string WorkOrderNo { get; set; }
        public string ClientName { get; set; }
        public Nullable<long> WMId { get; set; }
        public string WMStatus { get; set; }
        public string WMType { get; set; }
    }
}
