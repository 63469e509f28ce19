/*
 * Result row for a work order assignment shown on a dashboard. It pairs the assignee's UserId and
 * name with the assigner's name, a text status and a description.
 */
namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetAssignWorkOrderForDashboard_Result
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
