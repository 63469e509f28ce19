/*
 * Result row for a maintenance entry on a work order. It holds the type and part type as int
 * codes, the maintenance date, a text status, the user ID and a completion description.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetRoleBasedMaintenance_Result
    {
        public int ID { get; set; }
        public long WorkOrderId { get; set; }
        public string WorkOrderNo { get; set; }
        public int MaintenanceTypeId { get; set; }
        public int MaintenancePartTypeId { get; set; }
        public System.DateTime MaintenanceDate { get; set; }
        public string Status { get; set; }
        public int UserID { get; set; }
        public string CompleteDescription { get; set; }
    }
}
