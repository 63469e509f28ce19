/*
 * Result row naming a work order by its 64-bit ID and number, with its job book ID and an older
 * int work order ID.
 */
namespace SelreNor.WebAPI.DBModel
{
  public class  sp_GetAssignWorkOrderForMaintenance_Result
    {
        public long ID { get; set; }
        public int JobBookId { get; set; }
        public string WorkOrderNo { get; set; }
        public int OldWorkOrderId { get; set; }
    }
}
