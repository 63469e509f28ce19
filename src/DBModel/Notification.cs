/*
 * Plain data class for a notification: its type, its date, the integer RecordID it refers to and
 * an IsView flag.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class Notification
    {
        public int ID { get; set; }
        public string NotificationType { get; set; }
        public System.DateTime NotificationDate { get; set; }
        public int RecordID { get; set; }
        public bool IsView { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// UserId is nullable, so a notification may carry no user.
        /// </summary>
        public Nullable<int> UserId { get; set; }
    }
}
