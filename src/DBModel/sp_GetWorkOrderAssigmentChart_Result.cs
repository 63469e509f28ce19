/*
 * Result row for one chart point: an x-axis label with counts of completed and pending work
 * orders, both nullable.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetWorkOrderAssigmentChart_Result
    {
        public string XAxisData { get; set; }
        public Nullable<int> CompletedWorkOrder { get; set; }
        public Nullable<int> PendingWorkOrder { get; set; }
    }
}
