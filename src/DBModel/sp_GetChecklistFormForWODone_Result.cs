/*
 * Result row for a checklist form tied to a work order assignment, with the form's status given as
 * text.
 */
namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetChecklistFormForWODone_Result
    {
        public int ID { get; set; }
        public string FormName { get; set; }
        public int CLFWOAssignmentID { get; set; }
        public string Status { get; set; }
    }
}
