/*
 * Links a work order to a checklist form and a specific version of that form. It records when the
 * link was submitted and whether it is the latest.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    public partial class ChecklistFormWorkOrderAssignment
    {
        public int ID { get; set; }
        /// <summary>
        /// This is required here, unlike the nullable work order IDs on ChecklistForm and
        /// ChecklistDocument.
        /// </summary>
        public long WorkOrderID { get; set; }
        public int ChecklistFormVersionID { get; set; }
        public int ChecklistFormID { get; set; }
        public Nullable<System.DateTime> SubmitedDate { get; set; }
        public bool IsLatest { get; set; }
    
        public virtual ChecklistFormVersion ChecklistFormVersion { get; set; }
        public virtual ChecklistForm ChecklistForm { get; set; }
        public virtual WorkOrder WorkOrder { get; set; }
    }
}
