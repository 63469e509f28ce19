using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SelreNor.WebAPI.Common;
using SelreNor.WebAPI.DBModel;

namespace SelreNor.WebAPI.Models
{
    /// <summary>
    /// Reads and writes notifications through its own context instance, created with the object, so
    /// changes are saved only by this object's save calls.
    /// </summary>
    public class NotificationCModel
    {

        private SelreNorDBEntities frontDB = new SelreNorDBEntities();
        private Common.Common common = new Common.Common();

        /// <summary>
        /// createNotification(Notification notification) :
        /// used for create new notification
        /// </summary>
        /// <param name="notification"> modal class object which has all property for new notifiction</param>
        /// <returns>return true if new notification created successfuly</returns>
        public bool createNotification(Notification notification)
        {
            try
            {
                // A fresh entity is built and only selected fields are copied, so any ID or IsView
                // value on the incoming object is not carried over.
                Notification _notification = new Notification();
                _notification.NotificationType = notification.NotificationType;
                // The date is always set here from the current UTC time converted by
                // GetCurrentAESTDateTime, so any date sent by the caller is ignored.
                _notification.NotificationDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                _notification.RecordID = notification.RecordID;
                _notification.UserId = notification.UserId;
                _notification.Description = notification.Description;
                var dd = frontDB.Notifications.Add(_notification);
                // Saved through CustomSaveChanges with "Admin" as the argument whoever the real
                // caller is.
                var result = frontDB.CustomSaveChanges("Admin");

                return true;
            }
            catch (Exception e)
            {
                // Every failure, including a failed save, returns false with no logging, unlike
                // the read methods in this class.
                return false;
            }
        }

        /// <summary>
        /// updateNotification(int notifyID, int userID) :
        /// used for mark notify is seen (IsView = true) for login user
        /// </summary>
        /// <param name="notifyID">notiffication id which user want to visit if any new notification</param>
        /// <param name="userID">userid for login in user for get his notification</param>
        /// <returns>return true if success and false if fail due to some time</returns>
        public bool updateNotification(int notifyID, int userID)
        {
            try
            {
                // A positive notifyID marks that one notification and ignores userID; zero or a
                // negative value marks all of the user's unread notifications instead.
                if (notifyID > 0)
                {
                    // When no notification has this ID, FirstOrDefault gives null, the next line
                    // throws, and the catch returns false.
                    Notification _notify = frontDB.Notifications.Where(nt => nt.ID == notifyID).FirstOrDefault();
                    _notify.IsView = true;
                    var x = frontDB.CustomSaveChanges("Admin");
                }
                else
                {
                    // Only unread rows are loaded, so when the user has none the save has nothing
                    // to write and the method still returns true.
                    List<Notification> _notifyAll = frontDB.Notifications.Where(nt => nt.UserId == userID && nt.IsView == false).ToList();
                    foreach (var notification in _notifyAll)
                    {
                        notification.IsView = true;
                    }
                    var x = frontDB.CustomSaveChanges("Admin");
                }

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// getNotification(int userID) :
        /// used for getting notification list for login user
        /// </summary>
        /// <param name="userID">userid is of login user</param>
        /// <returns>Return a list of notifications for login user</returns>
        public List<sp_GetNotification_Result> getNotification(int userID)
        {
            try
            {
                // The first Select runs as part of the stored procedure result query; the rows are
                // then copied into new result objects in memory.
                var _notify = frontDB.sp_GetNotification(userID).Select(notify => new { notify.ID, notify.NotificationType, notify.NotificationDate, notify.RecordID, notify.IsView, notify.Description, notify.WorkOrderNo, notify.UserId, notify.MasterId, notify.DisplayOrder }).AsEnumerable()
                                       .Select(x => new sp_GetNotification_Result
                                       {
                                           ID = x.ID,
                                           NotificationType = x.NotificationType,
                                           NotificationDate = x.NotificationDate,
                                           RecordID = x.RecordID,
                                           IsView = x.IsView,
                                           Description = x.Description,
                                           WorkOrderNo = x.WorkOrderNo,
                                           UserId = x.UserId,
                                           MasterId = x.MasterId,
                                           DisplayOrder = x.DisplayOrder
                                       }).ToList();
                return _notify;
            }
            catch (Exception e)
            {
                // On failure the error is logged and an empty list is returned, so callers cannot
                // tell an error from a user with no notifications.
                LogHandling.ErrorLog("getNotification", e);
                List<sp_GetNotification_Result> _notifyList = new List<sp_GetNotification_Result>();
                return _notifyList;
            }
        }
    }
}
