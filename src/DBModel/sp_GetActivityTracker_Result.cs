/*
 * Holds one activity tracker row with its category, user, manager and work order number, plus a
 * list of related documents.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;

    public partial class sp_GetActivityTracker_Result
    {
        /// <summary>
        /// The class does not fill this list, so it stays null until a caller sets it.
        /// </summary>
        public List<sp_GetActivityTrackerDocument_Result> GetActivityTrackerDocument { get; set; }
        public int ID { get; set; }
        public int ActivityCatID { get; set; }
        public string Desription { get; set; }
        public Nullable<long> WorkorderID { get; set; }
        public int UserID { get; set; }
        public System.DateTime TrackDatetime { get; set; }
        public int CategoryID { get; set; }
        public string DescriptionFormat { get; set; }
        public string CategoryTitle { get; set; }
        public string UserName { get; set; }
        public string ManagerName { get; set; }
        public string WorkOrderNo { get; set; }
    }
}
