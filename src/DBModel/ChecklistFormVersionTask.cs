/*
 * Holds one task line of a checklist form version: its text and a TaskOrder number for sorting
 * within that version.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System.ComponentModel.DataAnnotations;
    
    public partial class ChecklistFormVersionTask
    {
        public long ID { get; set; }
        public int ChecklistFormVersionID { get; set; }
        public string Task { get; set; }
        public int TaskOrder { get; set; }
    
        public virtual ChecklistFormVersion ChecklistFormVersion { get; set; }
    }
}
