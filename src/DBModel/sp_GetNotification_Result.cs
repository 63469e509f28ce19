/*
 * Result row with the same fields as Notification, plus the work order number, a 64-bit MasterId
 * and an integer DisplayOrder.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetNotification_Result
    {
        public int ID { get; set; }
        public string NotificationType { get; set; }
        public System.DateTime NotificationDate { get; set; }
        public int RecordID { get; set; }
        public bool IsView { get; set; }
        public string Description { get; set; }
        public Nullable<int> UserId { get; set; }
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// MasterId is a long, while RecordID above is an int.
        /// </summary>
        public long MasterId { get; set; }
        public int DisplayOrder { get; set; }
    }
}
