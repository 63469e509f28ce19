/*
 * Read-only result row for one activity tracker entry. It joins in its category, user name,
 * manager name, work order number and file name. WorkorderID is nullable, so an entry need not
 * belong to a work order.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetActivityTrackerDocument_Result
    {
        public int ID { get; set; }
        public int ActivityCatID { get; set; }
        /// <summary>
        /// The property is spelled Desription, and any mapping or caller must use that exact name.
        /// </summary>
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
        public string FileName { get; set; }
    }
}
