/*
 * Result row of a work order with its 64-bit ID, number, job book ID and older int work order ID.
 */
namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetWorkOrderForMaintenance_Result
    {
        public long ID { get; set; }
        public int JobBookId { get; set; }
        public string WorkOrderNo { get; set; }
        public int OldWorkOrderId { get; set; }
    }
}
