/*
 * Reads and writes work orders, their per-user assignments and their attached documents through
 * one shared database context. It also feeds the dashboard, calendar, map and chart views from
 * stored procedures. Saving a new assignment or changing an assignment's status also writes an
 * activity-tracker row and, case by case, a notification record, a push message to the assignee's
 * devices, an HTML email built from a template file, or an SMS. Every save goes through
 * CustomSaveChanges("Admin"), and each public method catches its own exceptions, returning false,
 * null, an empty list or an empty string instead of throwing. Most readers copy only selected
 * columns into fresh objects, so columns that aren't listed keep their default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Configuration;
using System.Web.Configuration;
using SelreNor.WebAPI.Common;
using System.IO;
using SelreNor.WebAPI.DBModel;
using System.Data.Entity;
using SelreNor.WebAPI.Authentication;
using System.Threading.Tasks;

namespace SelreNor.WebAPI.Models
{
    /// <summary>
    /// Each instance owns its own context and helper models; nothing is static, so two instances
    /// never share tracked entities.
    /// </summary>
    public class WorkOrderCModel
    {
        /// <summary>
        /// The one context used by every query and save below, so all methods called on the same
        /// instance work against the same tracked entities.
        /// </summary>
        SelreNorDBEntities frontDB = new SelreNorDBEntities();
        /// <summary>
        /// Used only for SendEMail; the static helpers such as GetCurrentAESTDateTime and
        /// SendFCMNotification are called through Common.Common directly.
        /// </summary>
        Common.Common common = new Common.Common();
        /// <summary>
        /// Writes the activity-tracker rows that follow assignments, status changes, deletions,
        /// sends and document uploads.
        /// </summary>
        ActivityCModel activityCModel = new ActivityCModel();
        /// <summary>
        /// Supplies the SMS access token, the sender number and the SendSMS call used by
        /// sendEmailWorkOrderAssignment.
        /// </summary>
        OAuthAuthenticator oAuth = new OAuthAuthenticator();
        /// <summary>
        /// Stores the notification record created for each newly inserted assignment.
        /// </summary>
        NotificationCModel notificationCModel = new NotificationCModel();
        /// <summary>
        /// Looks up the assignee's registered devices for push messages.
        /// </summary>
        EmployeeDetailCModel employeeDetailCModel = new EmployeeDetailCModel();

        #region Create/Update/Delete

        /// <summary>
        /// Runs the maintenance stored procedure for the user. Any failure is logged and becomes an
        /// empty list, so a caller can't tell an error from a user with no rows.
        /// </summary>
        public List<sp_GetWorkOrderForMaintenance_Result> getWorkOrderForMaintenance(int userID)
        {
            List<sp_GetWorkOrderForMaintenance_Result> getWorkOrders = new List<sp_GetWorkOrderForMaintenance_Result>();
            try
            {
                // Only these four columns are copied into new result objects after AsEnumerable;
                // every other property of each result stays at its default.
                getWorkOrders = frontDB.sp_GetWorkOrderForMaintenance(userID).Select(wo => new { wo.ID, wo.JobBookId, wo.WorkOrderNo, wo.OldWorkOrderId }).AsEnumerable().Select(x => new sp_GetWorkOrderForMaintenance_Result()
                {
                    ID = x.ID,
                    JobBookId = x.JobBookId,
                    WorkOrderNo = x.WorkOrderNo,
                    OldWorkOrderId = x.OldWorkOrderId
                }).ToList();

                return getWorkOrders;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrderForMaintenance", ex);
                return new List<sp_GetWorkOrderForMaintenance_Result>();
            }
        }

        /// <summary>
        /// Same four-column copy as getWorkOrderForMaintenance, but over the assignment procedure;
        /// an error is logged and gives an empty list.
        /// </summary>
        public List<sp_GetAssignWorkOrderForMaintenance_Result> getAssignWorkOrderForMaintenance(int userID)
        {
            List<sp_GetAssignWorkOrderForMaintenance_Result> wOrderAssignt = new List<sp_GetAssignWorkOrderForMaintenance_Result>();
            try
            {
                wOrderAssignt = frontDB.sp_GetAssignWorkOrderForMaintenance(userID).Select(wo => new { wo.ID, wo.JobBookId, wo.WorkOrderNo, wo.OldWorkOrderId }).AsEnumerable().Select(x => new sp_GetAssignWorkOrderForMaintenance_Result()
                {
                    ID = x.ID,
                    JobBookId = x.JobBookId,
                    WorkOrderNo = x.WorkOrderNo,
                    OldWorkOrderId = x.OldWorkOrderId
                }).ToList();

                return wOrderAssignt;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrderForMaintenance", ex);
                return new List<sp_GetAssignWorkOrderForMaintenance_Result>();
            }
        }

        /// <summary>
        /// Marks one work order as assigned and returns true. First throws when no row has that ID,
        /// and the catch turns that into false without logging anything.
        /// </summary>
        public bool updateWorkOrderStatus(int workOrderid)
        {
            try
            {
                WorkOrder woList = frontDB.WorkOrders.First(ed => ed.ID == workOrderid);
                woList.IsAssigned = true;
                int res = frontDB.CustomSaveChanges("Admin");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an untracked copy of one work order holding fourteen listed columns, or null
        /// when the ID doesn't exist or the query fails. The copy isn't attached to frontDB, so
        /// changing it and saving writes nothing.
        /// </summary>
        public WorkOrder getWorkOrderForCalender(int workOrdID)
        {
            try
            {
                var woList = frontDB.WorkOrders.Where(wo => wo.ID == workOrdID).OrderBy(wo => wo.WorkOrderNo).Select(wo => new
                {
                    wo.ID,
                    wo.JobBookId,
                    wo.OldWorkOrderId,
                    wo.WorkOrderNo,
                    wo.DateDue,
                    wo.Description,
                    wo.Status,
                    wo.IsAssigned,
                    wo.IsRework,
                    wo.Material,
                    wo.WOSyncDate,
                    wo.WOUpdateDate,
                    wo.IsActive,
                    wo.ProjectManager
                }).AsEnumerable().Select(x => new WorkOrder()
                {
                    ID = x.ID,
                    JobBookId = x.JobBookId,
                    OldWorkOrderId = x.OldWorkOrderId,
                    WorkOrderNo = x.WorkOrderNo,
                    DateDue = x.DateDue,
                    Description = x.Description,
                    Status = x.Status,
                    IsAssigned = x.IsAssigned,
                    IsRework = x.IsRework,
                    Material = x.Material,
                    WOSyncDate = x.WOSyncDate,
                    WOUpdateDate = x.WOUpdateDate,
                    IsActive = x.IsActive,
                    ProjectManager = x.ProjectManager
                }).FirstOrDefault();

                return woList;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrdersByWorkOrdID", ex);
                return null;
            }
        }

        /// <summary>
        /// Finds the user's non-deleted assignment for the work order as an untracked copy. There
        /// is no ordering, so if several rows match, which one comes first is up to the database.
        /// Null means none was found or the query failed.
        /// </summary>
        public WorkOrderAssignment getWorkOrderAssignmentByWOID(int userId, int workOrderId)
        {
            try
            {
                var wOrderAssignt = frontDB.WorkOrderAssignments.Where(woa => woa.UserId == userId
                                                                    && woa.WorkOrderId == workOrderId
                                                                    && woa.IsDeleted == false)
                                                        .Select(woa => new
                                                        {
                                                            woa.ID,
                                                            woa.UserId,
                                                            woa.WorkOrderId,
                                                            woa.OldWorkOrderId,
                                                            woa.WorkOrderNo,
                                                            woa.Description,
                                                            woa.RateType,
                                                            woa.Rate,
                                                            woa.FromDate,
                                                            woa.ToDate,
                                                            woa.SendDateTime,
                                                            woa.WorkOrderAssignmentStatus,
                                                            woa.IsDeleted
                                                        }).AsEnumerable().Select(x => new WorkOrderAssignment()
                                                        {
                                                            ID = x.ID,
                                                            UserId = x.UserId,
                                                            WorkOrderId = x.WorkOrderId,
                                                            OldWorkOrderId = x.OldWorkOrderId,
                                                            WorkOrderNo = x.WorkOrderNo,
                                                            Description = x.Description,
                                                            RateType = x.RateType,
                                                            Rate = x.Rate,
                                                            FromDate = x.FromDate,
                                                            ToDate = x.ToDate,
                                                            SendDateTime = x.SendDateTime,
                                                            WorkOrderAssignmentStatus = x.WorkOrderAssignmentStatus,
                                                            IsDeleted = x.IsDeleted
                                                        }).FirstOrDefault();

                return wOrderAssignt;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("isWorkOrderAssignmentCheck", ex);
                return null;
            }
        }

        /// <summary>
        /// Upserts an assignment matched on UserId, WorkOrderId and OldWorkOrderId, among rows that
        /// are neither deleted nor Completed. A Completed or deleted assignment therefore never
        /// blocks a fresh one for the same user and order. Only the insert path writes a tracker
        /// row, records a notification and pushes to devices; the update path just overwrites the
        /// fields and saves.
        /// </summary>
        public string createWorkOrderAssignment(WorkOrderAssignment workOrdAsmt)
        {
            string resURI = string.Empty;
            try
            {
                WorkOrderAssignment workOrdAsmtList = frontDB.WorkOrderAssignments.Where(woa => woa.UserId == workOrdAsmt.UserId
                                                                                                && woa.WorkOrderId == workOrdAsmt.WorkOrderId
                                                                                                && woa.OldWorkOrderId == workOrdAsmt.OldWorkOrderId
                                                                                                && woa.IsDeleted == false
                                                                                                && woa.WorkOrderAssignmentStatus != "Completed")
                                                                                            .FirstOrDefault();

                // Example: user 7 already holds an Accepted row for order 12, so that row is
                // updated in place. If that row were Completed, a second row would be inserted
                // instead.
                if (workOrdAsmtList == null)
                {
                    WorkOrderAssignment wOrdAssignment = new WorkOrderAssignment();
                    wOrdAssignment.UserId = workOrdAsmt.UserId;
                    wOrdAssignment.WorkOrderId = workOrdAsmt.WorkOrderId;
                    wOrdAssignment.OldWorkOrderId = workOrdAsmt.OldWorkOrderId;
                    wOrdAssignment.WorkOrderNo = workOrdAsmt.WorkOrderNo;
                    wOrdAssignment.Description = workOrdAsmt.Description;
                    wOrdAssignment.RateType = workOrdAsmt.RateType;
                    wOrdAssignment.Rate = workOrdAsmt.Rate;
                    wOrdAssignment.FromDate = workOrdAsmt.FromDate;
                    wOrdAssignment.ToDate = workOrdAsmt.ToDate;
                    wOrdAssignment.WorkOrderAssignmentStatus = workOrdAsmt.WorkOrderAssignmentStatus;
                    wOrdAssignment.AssignBy = workOrdAsmt.AssignBy;
                    // Every timestamp this class writes comes from Common.GetCurrentAESTDateTime
                    // applied to the current UTC time.
                    wOrdAssignment.CreatedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);

                    // Kept so the notification below can point at the new row; its ID is read only
                    // after the save has run.
                    var workOrderAssignedData = frontDB.WorkOrderAssignments.Add(wOrdAssignment).Entity;


                    int res = frontDB.CustomSaveChanges("Admin");
                    resURI = "Ok";


                    //Add to ActivityTracker
                    ActivityTracker activTracker = new ActivityTracker();
                    // The tracker row records the assignee and the work order under the
                    // WorkorderAssigned category, with a fixed label in Desription.
                    activTracker.ActivityCatID = (int)Common.Common.ActivityCategories.WorkorderAssigned;
                    activTracker.Desription = "WorkOrderAssignment";
                    activTracker.UserID = workOrdAsmt.UserId;
                    activTracker.WorkorderID = workOrdAsmt.WorkOrderId;
                    activTracker.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    activityCModel.createActivityTracker(activTracker);

                    // The notification goes to the assignee and refers to the new assignment
                    // through RecordID, with the fixed type "WorkOrder".
                    Notification notification = new Notification();
                    notification.NotificationType = "WorkOrder";
                    notification.RecordID = workOrderAssignedData.ID;
                    notification.UserId = workOrdAsmt.UserId;
                    notification.Description = "WorkOrder Assignment";
                    notificationCModel.createNotification(notification);

                    //Push Notification
                    List<UserDevice> userDev = employeeDetailCModel.getUserDevice(workOrdAsmt.UserId);
                    if (userDev.Count > 0)
                    {
                        // The join matches each employee to itself, so the filter yields one row
                        // for the assignee and one for the assigner, the assigner's first.
                        var FCMMessage = ((from usr in frontDB.EmployeeDetails
                                           join emp in frontDB.EmployeeDetails on usr.ID equals emp.ID
                                           select new
                                           {
                                               usr,
                                               emp
                                           }).Where(h => h.usr.ID == workOrdAsmt.UserId || h.emp.ID == workOrdAsmt.AssignBy)
                                            .OrderBy(h => h.emp.ID != workOrdAsmt.AssignBy)
                                            .Select(x => new {
                                                uFirstname = x.usr.Firstname,
                                                uLastname = x.usr.Lastname,
                                                eFirstname = x.emp.Firstname,
                                                eLastname = x.emp.Lastname
                                            })).AsEnumerable()
                                            .Select(x => new AssignmentMessage()
                                            {
                                                ManagerName = x.eFirstname + " " + x.eLastname,
                                                UserName = x.uFirstname + " " + x.uLastname
                                            }).ToList();

                        if (FCMMessage != null)
                        {
                            foreach (UserDevice userDevID in userDev)
                            {
                                // Manager name comes from the first row and user name from the
                                // last; if AssignBy equals UserId only one row is returned.
                                string msgbody = FCMMessage[0].ManagerName + " assigned " + workOrdAsmt.WorkOrderNo + " Work Order to " + FCMMessage.Last().UserName;
                                // Each push carries the text, an image URL built from the
                                // EmailTemplateURL setting plus Logo.png, and the title "Work
                                // Order Assigned".
                                Common.Common.SendFCMNotification(userDevID.DeviceToken, msgbody, ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png", "Work Order Assigned");
                            }
                        }
                    }
                }
                else
                {
                    // Overwrites every editable field from the incoming object, including UserId,
                    // WorkOrderId and OldWorkOrderId, which already equal the matched values. An
                    // update produces no tracker row, notification or push.
                    workOrdAsmtList.UserId = workOrdAsmt.UserId;
                    workOrdAsmtList.WorkOrderId = workOrdAsmt.WorkOrderId;
                    workOrdAsmtList.OldWorkOrderId = workOrdAsmt.OldWorkOrderId;
                    workOrdAsmtList.WorkOrderNo = workOrdAsmt.WorkOrderNo;
                    workOrdAsmtList.Description = workOrdAsmt.Description;
                    workOrdAsmtList.RateType = workOrdAsmt.RateType;
                    workOrdAsmtList.Rate = workOrdAsmt.Rate;
                    workOrdAsmtList.FromDate = workOrdAsmt.FromDate;
                    workOrdAsmtList.ToDate = workOrdAsmt.ToDate;
                    workOrdAsmtList.WorkOrderAssignmentStatus = workOrdAsmt.WorkOrderAssignmentStatus;
                    workOrdAsmtList.AssignBy = workOrdAsmt.AssignBy;
                    // The update path stamps CreatedDate again, so after a reassignment it holds
                    // the time of the latest save rather than the first one; AssignBy may change
                    // here as well.
                    workOrdAsmtList.CreatedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    int res = frontDB.CustomSaveChanges("Admin");
                }
                // Both the insert and the update branch return "Ok"; resURI only matters in the
                // catch, where it is "Ok" if the failure happened after the new row was saved and
                // empty otherwise. The failure is logged either way.
                return "Ok";
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("createWorkOrderAssignment", ex);
                return resURI;
            }
        }

        /// <summary>
        /// Reports the IsDeleted flag of one assignment. A missing ID gives false, the same answer
        /// as a live row, and so does any exception.
        /// </summary>
        public bool isDeletedWorkOrderAssignment(int woAsgtId)
        {
            try
            {
                bool isDelteFlag = frontDB.WorkOrderAssignments.Where(woa => woa.ID == woAsgtId).Select(woa => woa.IsDeleted).FirstOrDefault();

                return isDelteFlag;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Soft-deletes: the row stays, with IsDeleted true and status "Deleted". That hides it
        /// from getWorkOrderAssignmentByWOID and from the match in createWorkOrderAssignment, but
        /// getWorkOrderAssignment and getWorkOrderAssignmentForUser still return it. An unknown ID
        /// still yields true; only an exception gives false.
        /// </summary>
        public bool deleteWorkOrderAssignment(int woAssID)
        {
            try
            {
                WorkOrderAssignment woaList = frontDB.WorkOrderAssignments.FirstOrDefault(ed => ed.ID == woAssID);

                if (woaList != null)
                {
                    woaList.IsDeleted = true;
                    woaList.WorkOrderAssignmentStatus = "Deleted";
                    int res = frontDB.CustomSaveChanges("Admin");

                    //Add to ActivityTracker
                    ActivityTracker activTracker = new ActivityTracker();
                    // The tracker row is written only after the soft delete is saved, under
                    // WorkorderUnassigned, with the assignment's user and work order.
                    activTracker.ActivityCatID = (int)Common.Common.ActivityCategories.WorkorderUnassigned;
                    activTracker.Desription = "WorkOrderAssignment Deleted";
                    activTracker.UserID = woaList.UserId;
                    activTracker.WorkorderID = woaList.WorkOrderId;
                    activTracker.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    activityCModel.createActivityTracker(activTracker);

                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Hard-deletes one document row, matching the parameter against the document's own ID.
        /// Only the database row is removed; nothing here touches a stored file. It returns true
        /// when no row matches and false only on an exception.
        /// </summary>
        public bool deleteWorkOrderDocuments(int woAssID)
        {
            try
            {
                WorkOrderDocument woaList = frontDB.WorkOrderDocuments.FirstOrDefault(wd => wd.ID == woAssID);

                if (woaList != null)
                {
                    frontDB.WorkOrderDocuments.Remove(woaList);
                    int res = frontDB.CustomSaveChanges("Admin");
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Changes an assignment's status, records the change and mails the assigner. empFrom is
        /// the assignee (UserId) and empTo is the assigner (AssignBy); both are looked up before
        /// the save. An unknown ID returns false without saving or logging.
        /// </summary>
        public bool updateWorkOrderAssignmentStatus(int workAstId, string status)
        {
            try
            {
                WorkOrderAssignment workAstList = frontDB.WorkOrderAssignments.Where(woa => woa.ID == workAstId).FirstOrDefault();
                if (workAstList != null)
                {
                    EmployeeDetail empFrom = frontDB.EmployeeDetails.FirstOrDefault(ed => ed.ID == workAstList.UserId);

                    EmployeeDetail empTo = frontDB.EmployeeDetails.FirstOrDefault(ed => ed.ID == workAstList.AssignBy);

                    workAstList.WorkOrderAssignmentStatus = status;
                    workAstList.ModifyDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    // CounterFlag is set to 1 on every status change; it is one of the columns the
                    // job-map reader returns.
                    workAstList.CounterFlag = 1;
                    // The save happens before the tracker row and the emails. An exception in a
                    // later step, such as a missing employee row or template file, returns false
                    // even though the new status is already stored.
                    int res = frontDB.CustomSaveChanges("Admin");

                    //Add to ActivityTracker
                    ActivityTracker activTracker = new ActivityTracker();
                    // Every status other than Accepted and Declined, including Completed, logs as
                    // completed.
                    if (status == "Accepted")
                    {
                        activTracker.ActivityCatID = (int)Common.Common.ActivityCategories.WorkOrderUserAccpted;
                    }
                    else if (status == "Declined")
                    {
                        activTracker.ActivityCatID = (int)Common.Common.ActivityCategories.WorkOrderUserRejected;
                    }
                    else
                    {
                        activTracker.ActivityCatID = (int)Common.Common.ActivityCategories.WorkOrderUserCompleted;
                    }

                    // Desription keeps the raw status text, so the tracker shows the exact value
                    // passed in even when it fell into the completed category.
                    activTracker.Desription = status;
                    activTracker.UserID = workAstList.UserId;
                    activTracker.WorkorderID = workAstList.WorkOrderId;
                    activTracker.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    activityCModel.createActivityTracker(activTracker);

                    // The completion mail goes to the assigner, with the assignee's address passed
                    // as the fourth SendEMail argument. $$WoDateTime$$ uses the current culture's
                    // default ToString format, while $$CDate$$ uses the fixed dd/MM/yyyy HH:mm
                    // pattern.
                    if (status == "Completed")
                    {
                        //EMAIL-JOB COMPLETION
                        StringReader reader = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "JobCompleted.html"));
                        string body = reader.ReadToEnd();
                        // HtmlEncode makes characters such as < and & in names and numbers show as
                        // text instead of being read as markup in the HTML body.
                        body = body.Replace("$$UserName$$", HttpUtility.HtmlEncode(empFrom.Firstname + " " + empFrom.Lastname));
                        body = body.Replace("$$ManagerName$$", HttpUtility.HtmlEncode(empTo.Firstname + " " + empTo.Lastname));
                        body = body.Replace("$$WoDateTime$$", Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString());
                        body = body.Replace("$$WorkOrderNo$$", HttpUtility.HtmlEncode(workAstList.WorkOrderNo));
                        // In a custom format '/' prints the culture's date separator. A culture
                        // using '-' would give dd-MM-yyyy HH:mm, which Replace turns back into
                        // slashes; any other separator is left unchanged.
                        body = body.Replace("$$CDate$$", Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("dd/MM/yyyy HH:mm").Replace("-", "/"));
                        body = body.Replace("$$caldario$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "caldario.png");
                        body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                        common.SendEMail(empTo.EmailAddress, "Job is Completed", body, empFrom.EmailAddress);
                    }

                    // Accepted and Declined both use the JobMTRejected.html template; only
                    // $$ARStatus$$ ("accepted" or "rejected") and the subject line differ.
                    if (status == "Accepted")
                    {
                        //EMAIL-JOBMTACCEPTED
                        StringReader readerAR = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "JobMTRejected.html"));
                        string body = readerAR.ReadToEnd();
                        body = body.Replace("$$UserName$$", HttpUtility.HtmlEncode(empFrom.Firstname + " " + empFrom.Lastname));
                        body = body.Replace("$$ManagerName$$", HttpUtility.HtmlEncode(empTo.Firstname + " " + empTo.Lastname));
                        body = body.Replace("$$WorkOrderNo$$", HttpUtility.HtmlEncode(workAstList.WorkOrderNo));
                        body = body.Replace("$$ARStatus$$", "accepted");
                        body = body.Replace("$$caldario$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "caldario.png");
                        body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                        common.SendEMail(empTo.EmailAddress, "Job Accepted", body, empFrom.EmailAddress);
                    }

                    if (status == "Declined")
                    {
                        //EMAIL-JOBMTDECLINED
                        StringReader readerDM = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "JobMTRejected.html"));
                        string body = readerDM.ReadToEnd();
                        body = body.Replace("$$UserName$$", HttpUtility.HtmlEncode(empFrom.Firstname + " " + empFrom.Lastname));
                        body = body.Replace("$$ManagerName$$", HttpUtility.HtmlEncode(empTo.Firstname + " " + empTo.Lastname));
                        body = body.Replace("$$WorkOrderNo$$", HttpUtility.HtmlEncode(workAstList.WorkOrderNo));
                        body = body.Replace("$$ARStatus$$", "rejected");
                        body = body.Replace("$$caldario$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "caldario.png");
                        body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                        common.SendEMail(empTo.EmailAddress, "Job Rejected", body, empFrom.EmailAddress);
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("updateWorkOrderAssignmentStatus", ex);
                return false;
            }
        }

        /// <summary>
        /// Lists every assignment of a work order with the assignee's full name. The inner join
        /// drops assignments whose UserId has no EmployeeDetails row. Deleted assignments are
        /// included, so callers must check IsDeleted, and no ordering is applied. A null first or
        /// last name concatenates as empty, leaving a stray space in UserName.
        /// </summary>
        public List<WorkOrderAssignment> getWorkOrderAssignment(int workOrderId)
        {
            try
            {
                var getwOrdAsmnt = ((from woa in frontDB.WorkOrderAssignments
                                     join usr in frontDB.EmployeeDetails on woa.UserId equals usr.ID
                                     select new
                                     {
                                         woa,
                                         usr
                                     })
                                         .Where(h => h.woa.WorkOrderId == workOrderId)
                                         .Select(h => new
                                         {
                                             h.woa.ID,
                                             h.woa.UserId,
                                             h.woa.WorkOrderId,
                                             h.woa.OldWorkOrderId,
                                             h.woa.WorkOrderNo,
                                             h.woa.Description,
                                             h.woa.RateType,
                                             h.woa.Rate,
                                             h.woa.FromDate,
                                             h.woa.ToDate,
                                             h.usr.Firstname,
                                             h.usr.Lastname,
                                             h.woa.SendDateTime,
                                             h.woa.WorkOrderAssignmentStatus,
                                             h.woa.IsDeleted
                                         }))
                                         .AsEnumerable()
                                         .Select(x => new WorkOrderAssignment()
                                         {
                                             ID = x.ID,
                                             UserId = x.UserId,
                                             WorkOrderId = x.WorkOrderId,
                                             OldWorkOrderId = x.OldWorkOrderId,
                                             WorkOrderNo = x.WorkOrderNo,
                                             Description = x.Description,
                                             RateType = x.RateType,
                                             Rate = x.Rate,
                                             FromDate = x.FromDate,
                                             ToDate = x.ToDate,
                                             UserName = x.Firstname + " " + x.Lastname,
                                             SendDateTime = x.SendDateTime,
                                             WorkOrderAssignmentStatus = x.WorkOrderAssignmentStatus,
                                             IsDeleted = x.IsDeleted
                                         }).ToList();

                return getwOrdAsmnt;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrderAssignment", ex);
                return new List<WorkOrderAssignment>();
            }
        }

        /// <summary>
        /// Lists all of a user's assignments, deleted ones included, ordered by WorkOrderNo, then
        /// marks which one has a timesheet in progress.
        /// </summary>
        public List<WorkOrderAssignment> getWorkOrderAssignmentForUser(int userID)
        {
            try
            {
                var getwOrdAsmnt = ((from woa in frontDB.WorkOrderAssignments
                                     join usr in frontDB.EmployeeDetails on woa.UserId equals usr.ID
                                     select new
                                     {
                                         woa,
                                         usr
                                     })
                                         .Where(h => h.woa.UserId == userID)
                                         .OrderBy(h => h.woa.WorkOrderNo))
                                         .Select(h => new
                                         {
                                             h.woa.ID,
                                             h.woa.UserId,
                                             h.woa.WorkOrderId,
                                             h.woa.OldWorkOrderId,
                                             h.woa.WorkOrderNo,
                                             h.woa.Description,
                                             h.woa.RateType,
                                             h.woa.Rate,
                                             h.woa.FromDate,
                                             h.woa.ToDate,
                                             h.usr.Firstname,
                                             h.usr.Lastname,
                                             h.woa.WorkOrderAssignmentStatus,
                                             h.woa.IsDeleted,
                                             h.woa.CreatedDate,
                                         }).AsEnumerable().Select(x => new WorkOrderAssignment()
                                         {
                                             ID = x.ID,
                                             UserId = x.UserId,
                                             WorkOrderId = x.WorkOrderId,
                                             OldWorkOrderId = x.OldWorkOrderId,
                                             WorkOrderNo = x.WorkOrderNo,
                                             Description = x.Description,
                                             RateType = x.RateType,
                                             Rate = x.Rate,
                                             FromDate = x.FromDate,
                                             ToDate = x.ToDate,
                                             UserName = x.Firstname + " " + x.Lastname,
                                             WorkOrderAssignmentStatus = x.WorkOrderAssignmentStatus,
                                             IsDeleted = x.IsDeleted,
                                             CreatedDate = x.CreatedDate
                                         }).ToList();

                /*********************Continue Btn's Show******************************************/

                if (getwOrdAsmnt.Count > 0)
                {
                    // An open timesheet is one with StartTime set and EndTime still null. Only the
                    // first one found decides IsContinue: the assignment whose ID equals its
                    // WorkOrderAssignmentID gets true and every other row gets false. Example:
                    // with an open timesheet for assignment 42, only the row with ID 42 is
                    // flagged.
                    var tSheetStart = frontDB.TimesheetDailies.Where(ts => ts.UserId == userID && ts.StartTime != null && ts.EndTime == null).ToList();
                    if (tSheetStart.Count > 0)
                    {
                        getwOrdAsmnt.ForEach(cc =>
                        {
                            // First() is called again for each row, but on the same materialised
                            // list it always returns the same element.
                            cc.IsContinue = cc.ID == tSheetStart.First().WorkOrderAssignmentID;
                        });
                    }
                    else
                    {
                        // With no open timesheet, every row is set to false explicitly, so no row
                        // keeps a stale value.
                        getwOrdAsmnt.ForEach(cc => cc.IsContinue = false);
                    }
                }

                return getwOrdAsmnt;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrderAssignment", ex);
                return new List<WorkOrderAssignment>();
            }
        }

        /// <summary>
        /// For each assignment in the list, sends the request by email (and by SMS when the
        /// IsSMSSend setting is true), then stamps SendDateTime and writes a tracker row. The
        /// result reflects only the last assignment, because isSend is overwritten on each pass: an
        /// earlier skip followed by a success returns true. An empty list returns false without
        /// doing any work.
        /// </summary>
        public async Task<bool> sendEmailWorkOrderAssignment(List<WorkOrderAssignment> workAsgtList)
        {
            TelstraToken telToken = null;
            bool isSend = false;
            try
            {
                if (workAsgtList.Count > 0)
                {
                    // Convert.ToBoolean turns a missing setting into false. Text other than true
                    // or false throws FormatException, which the catch reports as false before any
                    // message is sent.
                    bool isSendSMS = Convert.ToBoolean(ConfigurationManager.AppSettings["IsSMSSend"]);
                    if (isSendSMS)
                    {
                        // The SMS token is fetched once, before the loop, and reused for every
                        // recipient; it is the only awaited call in the method.
                        telToken = await oAuth.GetSMSAccessToken();
                    }
                    foreach (WorkOrderAssignment workAst in workAsgtList)
                    {
                        EmployeeDetail emp = frontDB.EmployeeDetails.FirstOrDefault(ed => ed.ID == workAst.UserId);
                        WorkOrder wOrd = frontDB.WorkOrders.FirstOrDefault(ed => ed.ID == workAst.WorkOrderId);

                        // Job details are found by matching OldJobId to the work order's
                        // JobBookId. Without a work order, no lookup runs and the address stays
                        // empty.
                        var jobDetail = wOrd != null ? frontDB.JobDetails.FirstOrDefault(ed => ed.OldJobId == wOrd.JobBookId) : null;
                        string woAddress = string.Empty;
                        if (jobDetail != null)
                        {
                            // Each non-empty part is appended with a trailing comma unless it
                            // already ends in one, and no spaces are added. Example: AddressLine1
                            // "A", AddressLine2 empty, Town "B," and PostalCode "C" build "A,",
                            // then "A,B,", then "A,B,C,", and the final trim gives "A,B,C".
                            if (!string.IsNullOrEmpty(jobDetail.AddressLine1))
                                woAddress = woAddress + (jobDetail.AddressLine1.EndsWith(",") ? jobDetail.AddressLine1 : jobDetail.AddressLine1 + ",");
                            if (!string.IsNullOrEmpty(jobDetail.AddressLine2))
                                woAddress = woAddress + (jobDetail.AddressLine2.EndsWith(",") ? jobDetail.AddressLine2 : jobDetail.AddressLine2 + ",");
                            if (!string.IsNullOrEmpty(jobDetail.AddressLine3))
                                woAddress = woAddress + (jobDetail.AddressLine3.EndsWith(",") ? jobDetail.AddressLine3 : jobDetail.AddressLine3 + ",");
                            if (!string.IsNullOrEmpty(jobDetail.Town))
                                woAddress = woAddress + (jobDetail.Town.EndsWith(",") ? jobDetail.Town : jobDetail.Town + ",");
                            if (!string.IsNullOrEmpty(jobDetail.State))
                                woAddress = woAddress + (jobDetail.State.EndsWith(",") ? jobDetail.State : jobDetail.State + ",");
                            if (!string.IsNullOrEmpty(jobDetail.PostalCode))
                                woAddress = woAddress + (jobDetail.PostalCode.EndsWith(",") ? jobDetail.PostalCode : jobDetail.PostalCode + ",");
                            if (!string.IsNullOrEmpty(woAddress))
                                woAddress = woAddress.TrimEnd(',');
                        }

                        // A missing employee or work order skips the whole assignment: no email,
                        // SMS, timestamp or tracker row, and isSend becomes false unless a later
                        // item succeeds.
                        if (emp != null && wOrd != null)
                        {
                            //EMAIL-WORKORDERASSIGNMENT
                            StringReader reader = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "WorkOrderAssignment.html"));
                            string AppBaseUrl = WebConfigurationManager.AppSettings["AppBaseUrl"];
                            string body = reader.ReadToEnd();
                            body = body.Replace("$$UserName$$", HttpUtility.HtmlEncode(emp.Firstname + " " + emp.Lastname));
                            body = body.Replace("$$WorkOrderNo$$", HttpUtility.HtmlEncode(wOrd.WorkOrderNo));
                            body = body.Replace("$$Description$$", HttpUtility.HtmlEncode(workAst.Description));
                            body = body.Replace("$$Address$$", HttpUtility.HtmlEncode(woAddress));
                            // The $$$Link$$ and $$ManagerPhoneNumber$$ placeholders are blanked
                            // out. The manager name is the work order's ProjectManager text, not
                            // an employee lookup.
                            body = body.Replace("$$$Link$$", "");
                            body = body.Replace("$$ManagerName$$", HttpUtility.HtmlEncode(wOrd.ProjectManager));
                            body = body.Replace("$$ManagerPhoneNumber$$", "");
                            // The start and end dates use the same slash-normalised dd/MM/yyyy
                            // HH:mm format as the status emails.
                            body = body.Replace("$$StartTime$$", workAst.FromDate.ToString("dd/MM/yyyy HH:mm").Replace("-", "/"));
                            body = body.Replace("$$EndTime$$", workAst.ToDate.ToString("dd/MM/yyyy HH:mm").Replace("-", "/"));
                            body = body.Replace("$$caldario$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "caldario.png");
                            body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                            // The subject starts with the work order number, and the fourth
                            // argument is an empty string, where the status mails pass the
                            // assignee's address.
                            common.SendEMail(emp.EmailAddress, wOrd.WorkOrderNo + " - Work Order Assignment Request", body, string.Empty);

                            if (isSendSMS)
                            {
                                // The SMS is skipped when the token has no access token, and the
                                // sender number is fetched again for each recipient.
                                if (!string.IsNullOrEmpty(telToken.AccessToken))
                                {
                                    var fromNumber = oAuth.GetProvisionNumber(telToken);
                                    oAuth.SendSMS(emp.PhoneNumber, fromNumber, string.Format("{0} Work order has been assigned to you.", wOrd.WorkOrderNo), telToken);
                                }
                            }

                            // The row stamped is the first assignment with the same work order and
                            // user; it isn't matched by ID or IsDeleted. With several such rows,
                            // it may not be the one in the list.
                            WorkOrderAssignment WOrdAssignment = frontDB.WorkOrderAssignments.FirstOrDefault(ed => ed.WorkOrderId == workAst.WorkOrderId && ed.UserId == workAst.UserId);
                            if (WOrdAssignment != null)
                            {
                                WOrdAssignment.SendDateTime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                                int res = frontDB.CustomSaveChanges("Admin");
                            }

                            //Add to ActivityTracker
                            ActivityTracker activTracker = new ActivityTracker();
                            // The WorkorderSended tracker row is written whether or not an SMS
                            // went out, with an empty description.
                            activTracker.ActivityCatID = (int)Common.Common.ActivityCategories.WorkorderSended;
                            activTracker.Desription = string.Empty;
                            activTracker.UserID = workAst.UserId;
                            activTracker.WorkorderID = workAst.WorkOrderId;
                            activTracker.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                            activityCModel.createActivityTracker(activTracker);

                            isSend = true;
                        }
                        else
                        {
                            isSend = false;
                        }
                    }
                }
                return isSend;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("sendEmailWorkOrderAssignment", ex);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Upserts a document row matched on WorkOrderId, OldWorkOrderId and FileName, so uploading
        /// the same file name again for the same order refreshes the existing row instead of adding
        /// a new one. Only a new row writes a DocumentUpload tracker entry. Any exception gives
        /// false without logging.
        /// </summary>
        public bool addWorkOrderDocuments(int workOrdID, int oldWorkOrdId, string fileName,string workOrderNo,int uploaderID)
        {
            try
            {
                WorkOrderDocument woDoc = frontDB.WorkOrderDocuments.Where(wod => wod.WorkOrderId == workOrdID && wod.OldWorkOrderId == oldWorkOrdId && wod.FileName == fileName).FirstOrDefault();
                if (woDoc == null)
                {
                    WorkOrderDocument woList = new WorkOrderDocument();
                    woList.WorkOrderId = workOrdID;
                    woList.OldWorkOrderId = oldWorkOrdId;
                    woList.FileName = fileName;
                    woList.UploadDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    woList.UploadBy = uploaderID;
                    woList.WorkOrderNo = workOrderNo;
                    var workOrderDocData = frontDB.WorkOrderDocuments.Add(woList);

                    int res = frontDB.CustomSaveChanges("Admin");

                    //Add to ActivityTracker
                    ActivityTracker activTracker = new ActivityTracker();
                    activTracker.ActivityCatID = (int)Common.Common.ActivityCategories.DocumentUpload;
                    activTracker.Desription = "WorkOrder Document";
                    activTracker.UserID = uploaderID;
                    activTracker.WorkorderID = workOrdID;
                    activTracker.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    activityCModel.createActivityTracker(activTracker);
                }
                else
                {
                    // The three matching fields are reassigned the values they were matched on.
                    // Only UploadDate and WorkOrderNo actually change, and UploadBy keeps the
                    // first uploader.
                    woDoc.WorkOrderId = workOrdID;
                    woDoc.OldWorkOrderId = oldWorkOrdId;
                    woDoc.FileName = fileName;
                    woDoc.UploadDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    woDoc.WorkOrderNo = workOrderNo;
                    int res = frontDB.CustomSaveChanges("Admin");
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Lists a work order's documents and builds each download path from the WorkOrderDocsURL
        /// setting, the work order number, a slash and the file name. Example: base "X/", number
        /// "WO1" and file "a.pdf" give "X/WO1/a.pdf". An empty or null FileName gives an empty
        /// FilePath.
        /// </summary>
        public List<WorkOrderDocument> getWorkOrderDocuments(int workOrderId)
        {
            try
            {
                var getwOrdDocuments = (frontDB.WorkOrderDocuments
                                        .Where(wod => wod.WorkOrderId == workOrderId)
                                                             .Select(wd => new
                                                             {
                                                                 wd.ID,
                                                                 wd.WorkOrderId,
                                                                 wd.OldWorkOrderId,
                                                                 wd.FileName,
                                                                 wd.UploadDate,
                                                                 wd.WorkOrderNo,
                                                                 wd.UploadBy
                                                             }).AsEnumerable().Select(x => new WorkOrderDocument()
                                                             {
                                                                 ID = x.ID,
                                                                 WorkOrderId = x.WorkOrderId,
                                                                 OldWorkOrderId = x.OldWorkOrderId,
                                                                 FileName = x.FileName,
                                                                 UploadDate = x.UploadDate,
                                                                 WorkOrderNo = x.WorkOrderNo,
                                                                 FilePath = (!string.IsNullOrEmpty(x.FileName)) != false ? (ConfigurationManager.AppSettings["WorkOrderDocsURL"] + x.WorkOrderNo + '/' + x.FileName) : string.Empty,
                                                                 UploadBy = x.UploadBy
                                                             })).ToList();
                return getwOrdDocuments;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrderDocuments", ex);
                return new List<WorkOrderDocument>();
            }
        }

        #region Chart

        /// <summary>
        /// Runs the job-map procedure for the user, then filters in memory. It keeps rows with the
        /// exact status when one is given, and rows created on FromDate's calendar day when
        /// FromDate differs from DateTime.MinValue, the value of an unset DateTime. A row with a
        /// null CreatedDate makes .Value throw during the date filter, and the catch turns that
        /// into an empty list.
        /// </summary>
        public List<sp_GetJobMapForDashboard_Result> getJobMapForDashboard(JobMapSearch jobSearch)
        {
            List<sp_GetJobMapForDashboard_Result> jobs;
            try
            {
                jobs = null;
                jobs = frontDB.sp_GetJobMapForDashboard(jobSearch.UserID).Select(job => new
                {
                    job.ID,
                    job.FromDate,
                    job.ToDate,
                    job.WorkOrderAssignmentStatus,
                    job.WorkOrderNo,
                    job.AddressLine,
                    job.CreatedDate,
                    job.ModifyDate,
                    job.CounterFlag

                }).AsEnumerable().Select(x => new sp_GetJobMapForDashboard_Result()
                {
                    ID = x.ID,
                    FromDate = x.FromDate,
                    ToDate = x.ToDate,
                    WorkOrderAssignmentStatus = x.WorkOrderAssignmentStatus,
                    WorkOrderNo = x.WorkOrderNo,
                    AddressLine = (!string.IsNullOrEmpty(x.AddressLine) ? x.AddressLine : "1 Sample Rd, Exampleville QLD 4000"),
                    CreatedDate = x.CreatedDate,
                    ModifyDate = x.ModifyDate,
                    CounterFlag = x.CounterFlag
                }).ToList();

                // Both filters are skipped on an empty list. When both apply, they narrow the list
                // to rows of that status created on that day.
                if (jobs.Count > 0)
                {
                    if (!string.IsNullOrEmpty(jobSearch.Status))
                    {
                        jobs = jobs.Where(job => job.WorkOrderAssignmentStatus == jobSearch.Status).ToList();
                    }

                    if (jobSearch.FromDate != DateTime.MinValue)
                    {
                        jobs = jobs.Where(job => job.CreatedDate.Value.Date == jobSearch.FromDate.Date).ToList();
                    }
                }
                return jobs;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getJobMapForDashboard", ex);
                return new List<sp_GetJobMapForDashboard_Result>();
            }
        }

        /// <summary>
        /// Copies seven columns from the dashboard procedure's rows for the user; the second ToList
        /// below only makes another copy of the list.
        /// </summary>
        public List<sp_GetAssignWorkOrderForDashboard_Result> getAssignWorkOrderForDashboard(int userID)
        {
            List<sp_GetAssignWorkOrderForDashboard_Result> workOrdsAssgItems;
            try
            {
                var wOrderAssignt = frontDB.sp_GetAssignWorkOrderForDashboard(userID).Select(wo => new
                {
                    wo.ID,
                    wo.WorkOrderNo,
                    wo.UserId,
                    wo.AssignBy,
                    wo.Username,
                    wo.WorkOrderAssignmentStatus,
                    wo.Description
                }).AsEnumerable().Select(x => new sp_GetAssignWorkOrderForDashboard_Result()
                {
                    ID = x.ID,
                    WorkOrderNo = x.WorkOrderNo,
                    UserId = x.UserId,
                    AssignBy = x.AssignBy,
                    Username = x.Username,
                    WorkOrderAssignmentStatus = x.WorkOrderAssignmentStatus,
                    Description = x.Description
                }).ToList();

                workOrdsAssgItems = wOrderAssignt.ToList();
                return workOrdsAssgItems;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getAssignWorkOrderForDashboard", ex);
                return new List<sp_GetAssignWorkOrderForDashboard_Result>();
            }
        }

        /// <summary>
        /// Same seven columns as the dashboard reader, taken from the role-based procedure; this
        /// method does no filtering of its own.
        /// </summary>
        public List<sp_GetWorkOrderAssignmentRoleBased_Result> getWorkOrderAssignmentRoleBased(int userID)
        {
            List<sp_GetWorkOrderAssignmentRoleBased_Result> workOrdsAssgItems;
            try
            {
                var wOrderAssignt = frontDB.sp_GetWorkOrderAssignmentRoleBased(userID).Select(wo => new
                {
                    wo.ID,
                    wo.WorkOrderNo,
                    wo.UserId,
                    wo.AssignBy,
                    wo.Username,
                    wo.WorkOrderAssignmentStatus,
                    wo.Description
                }).AsEnumerable().Select(x => new sp_GetWorkOrderAssignmentRoleBased_Result()
                {
                    ID = x.ID,
                    WorkOrderNo = x.WorkOrderNo,
                    UserId = x.UserId,
                    AssignBy = x.AssignBy,
                    Username = x.Username,
                    WorkOrderAssignmentStatus = x.WorkOrderAssignmentStatus,
                    Description = x.Description
                }).ToList();

                workOrdsAssgItems = wOrderAssignt.ToList();
                return workOrdsAssgItems;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrderAssignmentRoleBased", ex);
                return new List<sp_GetWorkOrderAssignmentRoleBased_Result>();
            }
        }

        /// <summary>
        /// Adds WorkOrderId, FromDate and ToDate to the dashboard columns, so callers get each
        /// assignment's date range along with its status and names.
        /// </summary>
        public List<sp_GetWorkOrderAssignmentForCalendar_Result> getWorkOrderAssignmentForCalendar(int userID)
        {
            List<sp_GetWorkOrderAssignmentForCalendar_Result> workOrdsAssgItems;
            try
            {
                var wOrderAssignt = frontDB.sp_GetWorkOrderAssignmentForCalendar(userID).Select(woa => new
                {
                    woa.ID,
                    woa.WorkOrderId,
                    woa.WorkOrderNo,
                    woa.FromDate,
                    woa.ToDate,
                    woa.UserId,
                    woa.AssignBy,
                    woa.Username,
                    woa.WorkOrderAssignmentStatus,
                    woa.Description
                }).AsEnumerable().Select(x => new sp_GetWorkOrderAssignmentForCalendar_Result()
                {
                    ID = x.ID,
                    WorkOrderId = x.WorkOrderId,
                    WorkOrderNo = x.WorkOrderNo,
                    FromDate = x.FromDate,
                    ToDate = x.ToDate,
                    UserId = x.UserId,
                    AssignBy = x.AssignBy,
                    Username = x.Username,
                    WorkOrderAssignmentStatus = x.WorkOrderAssignmentStatus,
                    Description = x.Description
                }).ToList();

                workOrdsAssgItems = wOrderAssignt.ToList();
                return workOrdsAssgItems;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrderAssignmentRoleBased", ex);
                return new List<sp_GetWorkOrderAssignmentForCalendar_Result>();
            }
        }

        /// <summary>
        /// Passes the filter's date range, user, division and chart type straight to the chart
        /// procedure. It returns the procedure's rows of XAxisData with completed and pending
        /// counts; no grouping happens here.
        /// </summary>
        public List<sp_GetWorkOrderAssigmentChart_Result> getWorkOrderAssigmentChart(ChartFilter chartFilter)
        {
            List<sp_GetWorkOrderAssigmentChart_Result> workOrdsAssgItems;
            try
            {
                var wOrderAssignt = frontDB.sp_GetWorkOrderAssigmentChart(chartFilter.FromDate, chartFilter.ToDate, chartFilter.UserID, chartFilter.DivisionID, chartFilter.ChartType).Select(wo => new
                {
                    wo.XAxisData,
                    wo.CompletedWorkOrder,
                    wo.PendingWorkOrder
                }).AsEnumerable().Select(x => new sp_GetWorkOrderAssigmentChart_Result()
                {
                    XAxisData = x.XAxisData,
                    CompletedWorkOrder = x.CompletedWorkOrder,
                    PendingWorkOrder = x.PendingWorkOrder
                }).ToList();

                workOrdsAssgItems = wOrderAssignt.ToList();
                return workOrdsAssgItems;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrderAssigmentChart", ex);
                return new List<sp_GetWorkOrderAssigmentChart_Result>();
            }
        }
        #endregion

        /// <summary>
        /// Lists a job's work orders with optional search, sort and paging. After AsEnumerable the
        /// sequence is deferred, so the database is read at the final ToList, and every filter,
        /// sort and page step runs on the fetched rows, still inside the try.
        /// </summary>
        public List<WorkOrder> getWorkOrdersByJobId(int userID, int jobId, WorkOrderFilter woFilter)
        {
            List<WorkOrder> workOrdsItems;
            try
            {
                var woList = frontDB.WorkOrders.Where(wo => wo.JobBookId == jobId).Select(wo => new
                {
                    wo.ID,
                    wo.JobBookId,
                    wo.OldWorkOrderId,
                    wo.WorkOrderNo,
                    wo.DateDue,
                    wo.Description,
                    wo.Status,
                    wo.IsAssigned,
                    wo.IsRework,
                    wo.Material,
                    wo.WOSyncDate,
                    wo.WOUpdateDate,
                    wo.IsActive,
                    wo.ProjectManager,
                    wo.JobNumber,
                    wo.ProjectManagerID
                }).AsEnumerable().Select(x => new WorkOrder()
                {
                    ID = x.ID,
                    JobBookId = x.JobBookId,
                    OldWorkOrderId = x.OldWorkOrderId,
                    WorkOrderNo = x.WorkOrderNo,
                    DateDue = x.DateDue,
                    Description = x.Description,
                    Status = x.Status,
                    IsAssigned = x.IsAssigned,
                    IsRework = x.IsRework,
                    Material = x.Material,
                    WOSyncDate = x.WOSyncDate,
                    WOUpdateDate = x.WOUpdateDate,
                    IsActive = x.IsActive,
                    ProjectManager = x.ProjectManager,
                    JobNumber = x.JobNumber,
                    ProjectManagerID = x.ProjectManagerID
                });

                #region Searching
                // The WorkOrderNo search is a case-sensitive substring match. An empty string
                // isn't null and matches every row. A row whose WorkOrderNo is null throws on
                // Contains, which sends the call to the empty-list catch.
                if (woFilter.WorkOrderNo != null)
                {
                    woList = woList.Where(wo => wo.WorkOrderNo.Contains(woFilter.WorkOrderNo));
                }
                // A ProjectManagerID of zero or less means no manager filter.
                if (woFilter.ProjectManagerID > 0)
                {
                    woList = woList.Where(wo => wo.ProjectManagerID == woFilter.ProjectManagerID);
                }
                #endregion

                #region Ordering(Sorting)
                if (!string.IsNullOrEmpty(woFilter.OrderBy))
                {
                    // Any OrderDir other than exactly "asc" sorts descending. An OrderBy value
                    // outside the five known keys leaves the fetch order unchanged.
                    if (woFilter.OrderDir == "asc")
                    {
                        if (woFilter.OrderBy == "workOrderNo")
                        {
                            woList = woList.OrderBy(p => p.WorkOrderNo);
                        }
                        else if (woFilter.OrderBy == "dateDue")
                        {
                            woList = woList.OrderBy(p => p.DateDue);
                        }
                        else if (woFilter.OrderBy == "projectManager")
                        {
                            woList = woList.OrderBy(p => p.ProjectManager);
                        }
                        else if (woFilter.OrderBy == "description")
                        {
                            woList = woList.OrderBy(p => p.Description);
                        }
                        else if (woFilter.OrderBy == "status")
                        {
                            woList = woList.OrderBy(p => p.Status);
                        }
                    }
                    else
                    {
                        if (woFilter.OrderBy == "workOrderNo")
                        {
                            woList = woList.OrderByDescending(p => p.WorkOrderNo);
                        }
                        else if (woFilter.OrderBy == "dateDue")
                        {
                            woList = woList.OrderByDescending(p => p.DateDue);
                        }
                        else if (woFilter.OrderBy == "projectManager")
                        {
                            woList = woList.OrderByDescending(p => p.ProjectManager);
                        }
                        else if (woFilter.OrderBy == "description")
                        {
                            woList = woList.OrderByDescending(p => p.Description);
                        }
                        else if (woFilter.OrderBy == "status")
                        {
                            woList = woList.OrderByDescending(p => p.Status);
                        }
                    }
                }
                #endregion

                #region Paging
                // Paging applies only for a positive Page, and PageSize defaults to 20 when null.
                // Example: Page 3 with PageSize 10 skips 20 rows and takes 10, giving rows 21 to
                // 30. A PageSize of 0 gives an empty page.
                if (woFilter.Page != null && woFilter.Page > 0)
                {
                    int pageNumber = (woFilter.Page.HasValue ? woFilter.Page.Value : 1);
                    int pageSize = (woFilter.PageSize.HasValue ? woFilter.PageSize.Value : 20);

                    woList = woList.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
                #endregion

                workOrdsItems = woList.ToList();
                return workOrdsItems;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrdersByJobID", ex);
                return new List<WorkOrder>();
            }
        }

        /// <summary>
        /// Returns all of a job's work orders ordered by WorkOrderNo, with no search or paging.
        /// Unlike getWorkOrdersByJobId, it doesn't copy JobNumber.
        /// </summary>
        public List<WorkOrder> getWorkOrderDrop(int userID, int jobId)
        {
            List<WorkOrder> workOrdsItems;
            try
            {
                var woList = frontDB.WorkOrders.Where(wo => wo.JobBookId == jobId).OrderBy(wo => wo.WorkOrderNo).Select(wo => new
                {
                    wo.ID,
                    wo.JobBookId,
                    wo.OldWorkOrderId,
                    wo.WorkOrderNo,
                    wo.DateDue,
                    wo.Description,
                    wo.Status,
                    wo.IsAssigned,
                    wo.IsRework,
                    wo.Material,
                    wo.WOSyncDate,
                    wo.WOUpdateDate,
                    wo.IsActive,
                    wo.ProjectManager,
                    wo.ProjectManagerID
                }).AsEnumerable().Select(x => new WorkOrder()
                {
                    ID = x.ID,
                    JobBookId = x.JobBookId,
                    OldWorkOrderId = x.OldWorkOrderId,
                    WorkOrderNo = x.WorkOrderNo,
                    DateDue = x.DateDue,
                    Description = x.Description,
                    Status = x.Status,
                    IsAssigned = x.IsAssigned,
                    IsRework = x.IsRework,
                    Material = x.Material,
                    WOSyncDate = x.WOSyncDate,
                    WOUpdateDate = x.WOUpdateDate,
                    IsActive = x.IsActive,
                    ProjectManager = x.ProjectManager,
                    ProjectManagerID = x.ProjectManagerID
                }).ToList();
                workOrdsItems = woList.ToList();

                return workOrdsItems;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrdersByJobID", ex);
                return new List<WorkOrder>();
            }
        }

        /// <summary>
        /// Returns the ProjectManagerID and name pairs that the procedure yields for a job book ID;
        /// this method does no de-duplication or sorting of its own.
        /// </summary>
        public List<sp_GetWorkOrderProjectManager_Result> getWorkOrderProjectManager(int jobBookId)
        {
            List<sp_GetWorkOrderProjectManager_Result> workOrdsProjectManagers;
            try
            {
                var wORMng = frontDB.sp_GetWorkOrderProjectManager(jobBookId).Select(wo => new
                {
                    wo.ProjectManagerID,
                    wo.ProjectManager
                }).AsEnumerable().Select(x => new sp_GetWorkOrderProjectManager_Result()
                {
                    ProjectManagerID = x.ProjectManagerID,
                    ProjectManager = x.ProjectManager
                }).ToList();

                workOrdsProjectManagers = wORMng.ToList();
                return workOrdsProjectManagers;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrderProjectManager", ex);
                return new List<sp_GetWorkOrderProjectManager_Result>();
            }
        }
    }
}
