/*
 * Records one tracked activity: who did it, when, in which category and on which work order if
 * any. It keeps both the key fields and the linked ActivityCategory, WorkOrder and EmployeeDetail
 * objects.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    public partial class ActivityTracker
    {
        public string Username { get; set; }
        public string WoNumber { get; set; }
        public string CategoryDesription { get; set; }
        public string CategoryTitle { get; set; }
        public int CategoryID { get; set; }
        public int ID { get; set; }
        public int ActivityCatID { get; set; }
        public string Desription { get; set; }
        /// <summary>
        /// This field is nullable, so an activity can be stored with no work order attached.
        /// </summary>
        public Nullable<long> WorkorderID { get; set; }
        public int UserID { get; set; }
        public System.DateTime TrackDatetime { get; set; }
    
        public virtual ActivityCategory ActivityCategory { get; set; }
        public virtual WorkOrder WorkOrder { get; set; }
        public virtual EmployeeDetail EmployeeDetail { get; set; }
    }
}
