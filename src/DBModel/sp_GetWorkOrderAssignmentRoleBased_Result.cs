/*
 * Result row for a work order assignment listed by role. Its fields are the same as the dashboard
 * result: number, assignee ID and name, assigner, status and description.
 */
namespace SelreNor.WebAPI.DBModel
{
    public class sp_GetWorkOrderAssignmentRoleBased_Result
    {
        public int ID { get; set; }
        public string WorkOrderNo { get; set; }
        public int UserId { get; set; }
        public string AssignBy { get; set; }
        public string Username { get; set; }
        public string WorkOrderAssignmentStatus { get; set; }
        public string Description { get; set; }
    }
}
