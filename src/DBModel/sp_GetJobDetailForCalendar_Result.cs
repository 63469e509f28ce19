/*
 * Result row that pairs a job (64-bit ID, optional number, client, manager, name) with one of its
 * work orders and a color code string.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetJobDetailForCalendar_Result
    {
        public long JobID { get; set; }
        public Nullable<int> JobNumber { get; set; }
        public string ClientName { get; set; }
        public string ProjectManager { get; set; }
        public string JobName { get; set; }
        public long WorkOrdID { get; set; }
        public string WorkOrderNo { get; set; }
        public string ColorCode { get; set; }
    }
}
