/*
 * Result row for a checklist form with its last update time and updater name. WorkOrderID is
 * nullable, so a form may come back without a work order.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetChecklistForm_Result
    {
        public int ID { get; set; }
        public string FormName { get; set; }
        public string FormDescription { get; set; }
        public System.DateTime LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public Nullable<long> WorkOrderID { get; set; }
        public string WorkOrderNo { get; set; }
        public string Status { get; set; }
    }
}
