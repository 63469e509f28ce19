/*
 * Reads and writes maintenance records, maintenance types and part types, maintenance documents,
 * task documents and staff assignments through one shared database context. It also produces the
 * emails, SMS messages, push messages, notifications and activity-tracker rows that follow
 * creation, assignment and status changes. Every write goes through CustomSaveChanges("Admin") on
 * that context. Nearly every method catches all exceptions and turns them into a false, -1,
 * empty-string or empty-list result, and only some of them log the error. The public write methods
 * never call one another; the only internal calls are the three read methods that delegate to
 * another read method of this class.
 */
using SelreNor.WebAPI.Authentication;
using SelreNor.WebAPI.DBModel;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;

namespace SelreNor.WebAPI.Models
{
    /// <summary>
    /// Keeps its context and helper models as instance fields. Entities loaded by one call
    /// therefore stay tracked and visible to later calls on the same instance.
    /// </summary>
    public class MaintenanceCModel
    {
        /// <summary>
        /// Every method reads and saves through this single context instance. Nothing here creates
        /// a fresh one per call.
        /// </summary>
        SelreNorDBEntities frontDB = new SelreNorDBEntities();
        /// <summary>
        /// Writes the activity-tracker rows that follow creation, status changes, assignment and
        /// mail sending.
        /// </summary>
        ActivityCModel activityCModel = new ActivityCModel();
        /// <summary>
        /// Only sendEmailMaintenanceAssignment uses this field: it fetches the SMS access token and
        /// the sender number, then sends the texts.
        /// </summary>
        OAuthAuthenticator oAuth = new OAuthAuthenticator();
        /// <summary>
        /// This instance is used only for SendEMail. The static helpers are called through the type
        /// Common.Common instead.
        /// </summary>
        Common.Common common = new Common.Common();
        /// <summary>
        /// Creates the Notification rows after a new maintenance or a new assignment is inserted.
        /// </summary>
        NotificationCModel notificationCModel = new NotificationCModel();
        /// <summary>
        /// Supplies the device list that createMaintenanceAssignment uses for push messages.
        /// </summary>
        EmployeeDetailCModel employeeDetailCModel = new EmployeeDetailCModel();

        /// <summary>
        /// Saves a maintenance. An ID above zero updates that row and returns 0; otherwise a new
        /// row is inserted and its new ID is returned. A result of -1 means an exception was
        /// caught, including the one First throws when the ID to edit does not exist. Example: a
        /// call with ID 0 whose row is stored as 57 returns 57, and a later call with ID 57 returns
        /// 0.
        /// </summary>
        public int createMaintenance(Maintenance mtnce)
        {
            int retValue;

            try
            {
                // The edit path copies the input over the stored row field by field. Null values
                // in the input therefore overwrite stored ones, with UserID as the only exception.
                if (mtnce.ID > 0)
                {
                    Maintenance editMtnce = frontDB.Maintenances.First(ed => ed.ID == mtnce.ID);
                    editMtnce.ID = mtnce.ID;
                    editMtnce.WorkOrderId = mtnce.WorkOrderId;
                    editMtnce.WorkOrderNo = mtnce.WorkOrderNo;
                    editMtnce.MaintenanceTypeId = mtnce.MaintenanceTypeId;
                    editMtnce.MaintenancePartTypeId = mtnce.MaintenancePartTypeId;
                    // MaintenanceDate is restamped with the current time on every edit, so it
                    // holds the time of the last save. getMaintenanceDetails sorts newest first by
                    // this value.
                    editMtnce.MaintenanceDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    editMtnce.Status = mtnce.Status;
                    // A UserID of zero or less keeps the stored user. An edit sent without a user
                    // therefore does not change who the record's UserID points to, the value the
                    // RaisedBy filter compares.
                    editMtnce.UserID = mtnce.UserID > 0 ? mtnce.UserID : editMtnce.UserID;
                    editMtnce.Description = mtnce.Description;
                    editMtnce.MLatitude = mtnce.MLatitude;
                    editMtnce.MLongitude = mtnce.MLongitude;
                    editMtnce.CompleteDescription = mtnce.CompleteDescription;
                    // ApprovedBy is written only on this edit path; the insert below leaves it
                    // unset.
                    editMtnce.ApprovedBy = mtnce.ApprovedBy;
                    // The save result is not checked. The edit path ends here, so edits produce no
                    // notification and no activity row.
                    int result = frontDB.CustomSaveChanges("Admin");
                    retValue = 0;
                }
                else
                {
                    // A new entity is built from the input rather than adding the input itself.
                    // Any ID or ApprovedBy the caller supplied is ignored on insert.
                    var maintenance = new Maintenance()
                    {
                        WorkOrderId = mtnce.WorkOrderId,
                        WorkOrderNo = mtnce.WorkOrderNo,
                        MaintenanceTypeId = mtnce.MaintenanceTypeId,
                        MaintenancePartTypeId = mtnce.MaintenancePartTypeId,
                        MaintenanceDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow),
                        Status = mtnce.Status,
                        UserID = mtnce.UserID,
                        Description = mtnce.Description,
                        MLatitude = mtnce.MLatitude,
                        MLongitude = mtnce.MLongitude,
                        CompleteDescription = mtnce.CompleteDescription,
                    };

                    // Entity is the instance the context tracks. Its ID is filled in by the save
                    // on the next line, and mtDone.ID is read only after that save.
                    var mtDone = frontDB.Maintenances.Add(maintenance).Entity;
                    var result = frontDB.CustomSaveChanges("Admin");

                    // The notification and tracker rows are written after the maintenance is
                    // saved. An exception in either still returns -1, although the maintenance row
                    // already exists.
                    var notification = new Notification
                    {
                        NotificationType = "Maintenance",
                        RecordID = mtDone.ID,
                        UserId = mtnce.UserID,
                        Description = "Maintenance Created"
                    };

                    notificationCModel.createNotification(notification);

                    var actTrack = new ActivityTracker();
                    actTrack.ActivityCatID = (int)Common.Common.ActivityCategories.MaintenanceActSubmitted;
                    actTrack.Desription = "Maintenance Activity Submitted";
                    actTrack.UserID = mtnce.UserID;
                    actTrack.WorkorderID = mtnce.WorkOrderId;
                    actTrack.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    // The tracker row takes the user and work order from the input and a fixed
                    // description.
                    activityCModel.createActivityTracker(actTrack);

                    retValue = mtDone.ID;
                }
            }
            catch (Exception)
            {
                // Any failure maps to -1 without a log entry, whether it comes from the lookup,
                // the save or the follow-up writes.
                retValue = -1;
            }

            return retValue;
        }

        /// <summary>
        /// Sets an assignment's status from the app. Returns true when the assignment exists; false
        /// covers both an unknown ID and any exception. The assignee, the assigner (AssignBy) and
        /// the work order are loaded before the save because the emails below need their names,
        /// addresses and numbers.
        /// </summary>
        public bool UpdateMaintenanceStatusforApp(int mtAstID, string status)
        {
            try
            {
                // FirstOrDefault yields null for an unknown ID, which skips every step and returns
                // false.
                MaintenanceAssignment mtList = frontDB.MaintenanceAssignments.Where(ma => ma.ID == mtAstID).FirstOrDefault();

                if (mtList != null)
                {
                    // None of these three lookups is checked for null. If a row is missing when an
                    // email branch runs, the exception lands in the catch and false is returned,
                    // even though the new status was already saved.
                    EmployeeDetail empDetail = frontDB.EmployeeDetails.FirstOrDefault(ed => ed.ID == mtList.UserId);

                    EmployeeDetail mgrDetail = frontDB.EmployeeDetails.FirstOrDefault(ed => ed.ID == mtList.AssignBy);

                    WorkOrder WoDetail = frontDB.WorkOrders.FirstOrDefault(ed => ed.ID == mtList.WorkOrderId);

                    mtList.MaintenanceStatus = status;
                    mtList.ModifyDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    // CounterFlag is set to 1 on every status change, and getMaintenanceAssignment
                    // returns it with the row.
                    mtList.CounterFlag = 1;

                    // The status is saved before the tracker row and the email, so a failure in
                    // either of those does not undo it.
                    var result = frontDB.CustomSaveChanges("Admin");

                    var actTrack = new ActivityTracker();

                    // Only "Accepted" and "Declined" choose a category. For any other status,
                    // "Completed" included, ActivityCatID is left unset, but the tracker row is
                    // still written with the status text as its description.
                    if (status == "Accepted")
                    {
                        actTrack.ActivityCatID = (int)Common.Common.ActivityCategories.MaintenanceUsrAccpted;
                    }
                    else if (status == "Declined")
                    {
                        actTrack.ActivityCatID = (int)Common.Common.ActivityCategories.MaintenanceUsrRejected;
                    }

                    actTrack.Desription = status;
                    actTrack.UserID = mtList.UserId;
                    actTrack.WorkorderID = mtList.WorkOrderId;
                    actTrack.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    activityCModel.createActivityTracker(actTrack);

                    // The three status checks below are separate ifs, but a status string can
                    // match at most one. "Completed" sends JobCompleted.html to the assigner's
                    // address and passes the assignee's address as the last SendEMail argument.
                    if (status == "Completed")
                    {
                        StringReader rdr = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "JobCompleted.html"));
                        string body = rdr.ReadToEnd();
                        body = body.Replace("$$UserName$$", HttpUtility.HtmlEncode(empDetail.Firstname + " " + empDetail.Lastname));
                        body = body.Replace("$$ManagerName$$", HttpUtility.HtmlEncode(mgrDetail.Firstname + " " + mgrDetail.Lastname));
                        // $$WoDateTime$$ uses the culture's default ToString of the current time,
                        // while $$CDate$$ below uses a fixed pattern.
                        body = body.Replace("$$WoDateTime$$", Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString());
                        // The mail reference is "MT" plus the maintenance ID, a space, then the
                        // work order number. For example, maintenance 42 on work order W7 gives
                        // "MT42 W7". Names and this reference are HTML-encoded; the dates and
                        // image URLs are inserted as they are.
                        body = body.Replace("$$WorkOrderNo$$", HttpUtility.HtmlEncode("MT" + mtList.MaintenanceID.ToString() + " " + WoDetail.WorkOrderNo));
                        // In a custom format, "/" stands for the culture's date separator. The
                        // Replace turns a "-" separator back into "/", so the text reads
                        // dd/MM/yyyy HH:mm in any culture using either separator.
                        body = body.Replace("$$CDate$$", Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("dd/MM/yyyy HH:mm").Replace("-", "/"));
                        body = body.Replace("$$caldario$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "caldario.png");
                        body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                        common.SendEMail(mgrDetail.EmailAddress, "Maintenance is Completed", body, empDetail.EmailAddress);
                    }

                    // Accepted and Declined both use the template JobMTRejected.html. They differ
                    // only in the word put into $$ARStatus$$ and in the subject.
                    if (status == "Accepted")
                    {
                        // The template path is the mapped EmailTemplate folder with the file name
                        // appended directly. The setting must therefore end with a path separator.
                        StringReader rdr = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "JobMTRejected.html"));
                        string body = rdr.ReadToEnd();
                        body = body.Replace("$$UserName$$", HttpUtility.HtmlEncode(empDetail.Firstname + " " + empDetail.Lastname));
                        body = body.Replace("$$ManagerName$$", HttpUtility.HtmlEncode(mgrDetail.Firstname + " " + mgrDetail.Lastname));
                        body = body.Replace("$$WorkOrderNo$$", HttpUtility.HtmlEncode("MT" + mtList.MaintenanceID.ToString() + " " + WoDetail.WorkOrderNo));
                        body = body.Replace("$$ARStatus$$", "accepted");
                        body = body.Replace("$$caldario$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "caldario.png");
                        body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                        common.SendEMail(mgrDetail.EmailAddress, "Maintenance Accepted", body, empDetail.EmailAddress);
                    }


                    if (status == "Declined")
                    {
                        StringReader rdr = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "JobMTRejected.html"));
                        string body = rdr.ReadToEnd();
                        body = body.Replace("$$UserName$$", HttpUtility.HtmlEncode(empDetail.Firstname + " " + empDetail.Lastname));
                        body = body.Replace("$$ManagerName$$", HttpUtility.HtmlEncode(mgrDetail.Firstname + " " + mgrDetail.Lastname));
                        body = body.Replace("$$WorkOrderNo$$", HttpUtility.HtmlEncode("MT" + mtList.MaintenanceID.ToString() + " " + WoDetail.WorkOrderNo));
                        body = body.Replace("$$ARStatus$$", "rejected");
                        body = body.Replace("$$caldario$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "caldario.png");
                        body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                        common.SendEMail(mgrDetail.EmailAddress, "Maintenance Rejected", body, empDetail.EmailAddress);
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
        /// Returns the IsDeleted flag of the assignment with this ID. An unknown ID gives false,
        /// because FirstOrDefault on a bool projection returns false; that is the same answer as
        /// for a live assignment. Any exception also gives false.
        /// </summary>
        public bool isDeletedMaintenanceAssignment(int mtAsgtId)
        {
            try
            {
                var deletedStatus = frontDB.MaintenanceAssignments.Where(mt => mt.ID == mtAsgtId).Select(mt => mt.IsDeleted).FirstOrDefault();

                return deletedStatus;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets a maintenance's status and records an activity row. The stored completion note is
        /// kept when the new one is null or empty. First throws for an unknown ID, which returns
        /// false. A failure of the tracker write after the save also returns false.
        /// </summary>
        public bool updateMaintenanceStatus(Maintenance mtenance)
        {
            try
            {
                var mntList = frontDB.Maintenances.First(ed => ed.ID == mtenance.ID);
                mntList.Status = mtenance.Status;

                // An empty CompleteDescription cannot clear the stored note through this method.
                // createMaintenance's edit path does overwrite it.
                if (!string.IsNullOrEmpty(mtenance.CompleteDescription))
                {
                    mntList.CompleteDescription = mtenance.CompleteDescription;
                }

                var result = frontDB.CustomSaveChanges("Admin");

                var actTrack = new ActivityTracker();

                // "Approved" gets the approved category. Every other status, whatever its text, is
                // tracked under the rejected category.
                if (mtenance.Status == "Approved")
                {
                    actTrack.ActivityCatID = (int)Common.Common.ActivityCategories.MaintenanceActApproved;
                }
                else
                {
                    actTrack.ActivityCatID = (int)Common.Common.ActivityCategories.MaintenanceActRejected;
                }

                actTrack.Desription = "Maintenance Activity Submitted";
                // The user and work order for the tracker row come from the stored maintenance,
                // not from the input. The input only needs ID, Status and, optionally,
                // CompleteDescription.
                actTrack.UserID = mntList.UserID;
                actTrack.WorkorderID = mntList.WorkOrderId;
                actTrack.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                activityCModel.createActivityTracker(actTrack);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the title is free to use. That means no maintenance type has this
        /// title, or, when editing (mtID above zero), no type other than the edited one has it.
        /// Example: saving type 3 under its own current title passes, because type 3 itself is
        /// excluded. An exception also returns true.
        /// </summary>
        public bool maintenanceTypeExist(string mTypeName, int mtID)
        {
            try
            {
                MaintenanceType chkMtType = null;

                if (mtID > 0)
                {
                    chkMtType = frontDB.MaintenanceTypes.Where(mtp => mtp.Title == mTypeName && mtp.ID != mtID).FirstOrDefault();
                }
                else
                {
                    chkMtType = frontDB.MaintenanceTypes.Where(mtp => mtp.Title == mTypeName).FirstOrDefault();
                }

                if (chkMtType != null)
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Updates the type when ID is above zero, otherwise inserts a new one. Returns true unless
        /// an exception was logged. For an unknown ID, FirstOrDefault returns null, the first
        /// property assignment throws, and the catch returns false. Title uniqueness is checked
        /// only by maintenanceTypeExist, not here.
        /// </summary>
        public bool createMaintenanceType(MaintenanceType mType)
        {
            try
            {
                if (mType.ID > 0)
                {
                    MaintenanceType editmtType = frontDB.MaintenanceTypes.FirstOrDefault(ed => ed.ID == mType.ID);
                    editmtType.Title = mType.Title;
                    editmtType.Description = mType.Description;
                    editmtType.IsActive = mType.IsActive;

                    int result = frontDB.CustomSaveChanges("Admin");

                    return true;
                }

                // On insert only Title, Description and IsActive are taken from the input; the
                // database supplies the ID.
                var mtType = new MaintenanceType()
                {
                    Title = mType.Title,
                    Description = mType.Description,
                    IsActive = mType.IsActive,
                };

                // The added entity is not read again. Success is signalled only by reaching the
                // return after the catch.
                var mtTypeDone = frontDB.MaintenanceTypes.Add(mtType);
                frontDB.CustomSaveChanges("Admin");

            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("CreateMaintenanceType", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same rule as maintenanceTypeExist to part types: true means the title is
        /// free, and an exception also yields true.
        /// </summary>
        public bool maintenancePartTypeExist(string mpTypeName, int mptID)
        {
            try
            {
                MaintenancePartType chkMpType = null;

                if (mptID > 0)
                {
                    chkMpType = frontDB.MaintenancePartTypes.Where(mtp => mtp.Title == mpTypeName && mtp.ID != mptID).FirstOrDefault();
                }
                else
                {
                    chkMpType = frontDB.MaintenancePartTypes.Where(mtp => mtp.Title == mpTypeName).FirstOrDefault();
                }

                if (chkMpType != null)
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Uses the same update-or-insert scheme as createMaintenanceType, for part types. An
        /// unknown ID throws inside the try and returns false.
        /// </summary>
        public bool createMaintenancePartType(MaintenancePartType mPType)
        {
            try
            {
                if (mPType.ID > 0)
                {
                    MaintenancePartType editmpType = frontDB.MaintenancePartTypes.FirstOrDefault(ed => ed.ID == mPType.ID);
                    editmpType.Title = mPType.Title;
                    editmpType.Description = mPType.Description;
                    editmpType.IsActive = mPType.IsActive;

                    int result = frontDB.CustomSaveChanges("Admin");
                    return true;
                }

                var mpType = new MaintenancePartType()
                {
                    Title = mPType.Title,
                    Description = mPType.Description,
                    IsActive = mPType.IsActive,
                };

                var mpTypeDone = frontDB.MaintenancePartTypes.Add(mpType);
                frontDB.CustomSaveChanges("Admin");

            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("CreateMaintenanceType", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Soft delete: the type stays in the table with IsActive set to false. Maintenances that
        /// reference it keep a valid ID, and getMaintenanceType still lists it after the active
        /// ones. An unknown ID throws on the null entity and returns false.
        /// </summary>
        public bool deleteMaintenanceType(int mTypeID)
        {
            try
            {
                MaintenanceType editmtType = frontDB.MaintenanceTypes.FirstOrDefault(ed => ed.ID == mTypeID);
                editmtType.IsActive = false;

                int result = frontDB.CustomSaveChanges("Admin");
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("CreateMaintenanceType", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Soft delete for a part type, with the same behaviour as deleteMaintenanceType, including
        /// false for an unknown ID.
        /// </summary>
        public bool deleteMaintenancePartType(int mPTypeID)
        {
            try
            {
                MaintenancePartType editmpType = frontDB.MaintenancePartTypes.FirstOrDefault(ed => ed.ID == mPTypeID);
                editmpType.IsActive = false;

                int result = frontDB.CustomSaveChanges("Admin");
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("CreateMaintenanceType", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns every maintenance type, active and inactive. The query reads only four columns.
        /// The entities are built in memory after AsEnumerable, and the ordering also runs there:
        /// active types first, then titles ascending. Example: active "Pump", inactive "Belt" and
        /// active "Arm" come back as Arm, Pump, Belt.
        /// </summary>
        public List<MaintenanceType> getMaintenanceType()
        {
            try
            {
                return
                       frontDB.MaintenanceTypes.Select(mt =>
                      new
                      {
                          mt.ID,
                          mt.Title,
                          mt.Description,
                          mt.IsActive
                      }).AsEnumerable().Select(x =>
                      new MaintenanceType()
                      {
                          ID = x.ID,
                          Title = x.Title,
                          Description = x.Description,
                          IsActive = x.IsActive
                      }).OrderByDescending(a => a.IsActive).ThenBy(a => a.Title).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrdersByJobId", ex);
                return new List<MaintenanceType>();
            }
        }

        /// <summary>
        /// Returns every part type, built and ordered exactly as getMaintenanceType does: active
        /// first, then by title.
        /// </summary>
        public List<MaintenancePartType> getMaintenancePartType()
        {
            try
            {
                return
                       frontDB.MaintenancePartTypes.Select(mt =>
                                               new
                                               {
                                                   mt.ID,
                                                   mt.Title,
                                                   mt.Description,
                                                   mt.IsActive
                                               }).AsEnumerable().Select(x =>
                                               new MaintenancePartType()
                                               {
                                                   ID = x.ID,
                                                   Title = x.Title,
                                                   Description = x.Description,
                                                   IsActive = x.IsActive
                                               }).OrderByDescending(a => a.IsActive).ThenBy(a => a.Title).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrdersByJobId", ex);
                return new List<MaintenancePartType>();
            }
        }

        /// <summary>
        /// Lists maintenances with their type title, part-type title, raiser's name and work-order
        /// client. Each join is written as join-into plus DefaultIfEmpty, which makes it a left
        /// join. A maintenance whose type, part type, user or work order row is missing still
        /// appears, with null in those columns.
        /// </summary>
        public List<Maintenance> getMaintenanceDetails(MaintenanceFilter filter)
        {
            try
            {
                // A null filter, or a filter field left empty or zero, does not restrict the list.
                var mtList = from mt in frontDB.Maintenances
                             join mtp in frontDB.MaintenanceTypes on mt.MaintenanceTypeId equals mtp.ID into mtpj
                             from mtp in mtpj.DefaultIfEmpty()
                             join mpt in frontDB.MaintenancePartTypes on mt.MaintenancePartTypeId equals mpt.ID into mptj
                             from mpt in mptj.DefaultIfEmpty()
                             join usr in frontDB.EmployeeDetails on mt.UserID equals usr.ID into usrj
                             from usr in usrj.DefaultIfEmpty()
                             join wo in frontDB.WorkOrders on mt.WorkOrderId equals wo.ID into woj
                             from wo in woj.DefaultIfEmpty()
                             select new
                             {
                                 // The projection carries ClientName and the type IDs, so the
                                 // filters below can be applied inside the database query.
                                 // ClientName is not copied into the returned objects.
                                 mt.ID,
                                 mt.WorkOrderId,
                                 mt.WorkOrderNo,
                                 mt.MaintenanceTypeId,
                                 mt.MaintenancePartTypeId,
                                 mt.MaintenanceDate,
                                 mt.Status,
                                 mt.UserID,
                                 usr.Firstname,
                                 usr.Lastname,
                                 mt.Description,
                                 MTypeTitle = mtp.Title,
                                 MPartTypeTitle = mpt.Title,
                                 mt.MLatitude,
                                 mt.MLongitude,
                                 mt.CompleteDescription,
                                 mt.AssignmentDate,
                                 mt.CompletedDate,
                                 mt.ApprovedBy,
                                 wo.ClientName
                             };

                // Each Where extends the same IQueryable, so all chosen filters combine with AND
                // and run as one SQL query when the list is materialised. A ClientName filter
                // drops maintenances without a work order, since their client name is null.
                if (filter != null)
                {
                    if (!string.IsNullOrEmpty(filter.ClientName))
                    {
                        mtList = mtList.Where(mt => mt.ClientName == filter.ClientName);
                    }
                    if (filter.MTypeID > 0)
                    {
                        mtList = mtList.Where(mt => mt.MaintenanceTypeId == filter.MTypeID);
                    }
                    if (filter.MPartTypeID > 0)
                    {
                        mtList = mtList.Where(mt => mt.MaintenancePartTypeId == filter.MPartTypeID);
                    }
                    if (filter.RaisedBy > 0)
                    {
                        mtList = mtList.Where(mt => mt.UserID == filter.RaisedBy);
                    }
                    if (!string.IsNullOrEmpty(filter.Status))
                    {
                        mtList = mtList.Where(mt => mt.Status == filter.Status);
                    }
                }

                // Sorting by MaintenanceDate, newest first, happens in the query. AsEnumerable
                // then builds the Maintenance objects in memory, where Username joins first and
                // last name; a row with no matching employee gets a single space.
                return mtList.OrderByDescending(mt => mt.MaintenanceDate).AsEnumerable().Select(x =>
                      new Maintenance()
                      {
                          ID = x.ID,
                          WorkOrderId = x.WorkOrderId,
                          WorkOrderNo = x.WorkOrderNo,
                          MaintenanceTypeId = x.MaintenanceTypeId,
                          MaintenancePartTypeId = x.MaintenancePartTypeId,
                          MaintenanceDate = x.MaintenanceDate,
                          Status = x.Status,
                          UserID = x.UserID,
                          Username = x.Firstname + " " + x.Lastname,
                          Description = x.Description,
                          MTypeTitle = x.MTypeTitle,
                          MPartTypeTitle = x.MPartTypeTitle,
                          MLatitude = x.MLatitude,
                          MLongitude = x.MLongitude,
                          CompleteDescription = x.CompleteDescription,
                          AssignmentDate = x.AssignmentDate,
                          CompletedDate = x.CompletedDate,
                          ApprovedBy = x.ApprovedBy
                      }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getMaintenanceDetails", ex);
                return new List<Maintenance>();
            }
        }

        /// <summary>
        /// Inserts a document row for a maintenance, with UploadDate set to the current server time
        /// instead of any value in the input. Returns false on any exception, which is not logged.
        /// </summary>
        public bool createMaintenanceDocument(MaintenanceDocument mtDocs)
        {

            try
            {
                var upDocs = new MaintenanceDocument()
                {
                    MaintenanceID = mtDocs.MaintenanceID,
                    FileName = mtDocs.FileName,
                    UserId = mtDocs.UserId,
                    UploadDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow),
                    Description = mtDocs.Description,
                    WorkOrderNo = mtDocs.WorkOrderNo,
                };

                var upDocsDone = frontDB.MaintenanceDocuments.Add(upDocs);
                var result = frontDB.CustomSaveChanges("Admin");
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites every field of an existing document row and restamps UploadDate. First throws
        /// for an unknown ID, which gives false without logging.
        /// </summary>
        public bool updateMaintenanceDocument(MaintenanceDocument mtDocs)
        {
            try
            {
                var editupDocs = frontDB.MaintenanceDocuments.First(ed => ed.ID == mtDocs.ID);
                editupDocs.MaintenanceID = mtDocs.MaintenanceID;
                editupDocs.FileName = mtDocs.FileName;
                editupDocs.UserId = mtDocs.UserId;
                editupDocs.UploadDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                editupDocs.Description = mtDocs.Description;
                editupDocs.WorkOrderNo = mtDocs.WorkOrderNo;

                var result = frontDB.CustomSaveChanges("Admin");
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists a maintenance's documents with the uploader's name. This is an inner join, so
        /// documents whose UserId has no employee row are left out.
        /// </summary>
        public List<MaintenanceDocument> getMaintenanceDocument(int mtanceID)
        {
            try
            {
                return
                       (from mtd in frontDB.MaintenanceDocuments
                        join usr in frontDB.EmployeeDetails
                        on mtd.UserId equals usr.ID
                        where mtd.MaintenanceID == mtanceID
                        select new
                        {
                            // FilePath is the MaintenanceDocsURL setting, the work order number, a
                            // slash and the file name. With work order W7 and file a.pdf, it is
                            // the setting followed by "W7/a.pdf". An empty file name gives an
                            // empty path.
                            mtd.ID,
                            mtd.MaintenanceID,
                            mtd.FileName,
                            usr.Firstname,
                            usr.Lastname,
                            mtd.UploadDate,
                            mtd.Description,
                            mtd.WorkOrderNo
                        }).AsEnumerable().Select(x =>
                      new MaintenanceDocument()
                      {
                          ID = x.ID,
                          MaintenanceID = x.MaintenanceID,
                          FileName = x.FileName,
                          Username = x.Firstname + " " + x.Lastname,
                          UploadDate = x.UploadDate,
                          Description = x.Description,
                          FilePath = !string.IsNullOrEmpty(x.FileName) ? ConfigurationManager.AppSettings["MaintenanceDocsURL"] + x.WorkOrderNo + "/" + x.FileName : string.Empty,
                          WorkOrderNo = x.WorkOrderNo
                      }).ToList();

            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getMaintenanceDocument", ex);
                return new List<MaintenanceDocument>();
            }
        }

        public List<MaintenanceDocument> getMaintenanceDocumentByAssignID(int mtAssignID)
        {
            // The documents of the maintenance the assignment belongs to.
            int mtanceID = frontDB.MaintenanceAssignments.Where(mta => mta.ID == mtAssignID).Select(mta => mta.MaintenanceID).FirstOrDefault();
            // An unknown assignment ID yields 0 from FirstOrDefault, so documents with
            // MaintenanceID 0 are requested. There is no try block here, so an exception from the
            // lookup reaches the caller; getMaintenanceDocument itself still catches its own.
            return getMaintenanceDocument(mtanceID);
        }

        /// <summary>
        /// Hard delete of one document row. An ID that matches nothing still returns true, so only
        /// an exception gives false.
        /// </summary>
        public bool removeMaintenanceDocument(int mdID)
        {
            bool retValue = false;

            try
            {
                var workorderDORemove = frontDB.MaintenanceDocuments.FirstOrDefault(ed => ed.ID == mdID);

                if (workorderDORemove != null)
                {
                    frontDB.MaintenanceDocuments.Remove(workorderDORemove);
                    var result = frontDB.CustomSaveChanges("Admin");
                }

                retValue = true;
            }
            catch (Exception ex)
            {
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Creates or refreshes an assignment. Only a newly inserted assignment writes the activity
        /// row and notification and pushes a message to the assignee's devices. An existing open
        /// assignment is updated in place instead.
        /// </summary>
        public string createMaintenanceAssignment(MaintenanceAssignment mAsmt)
        {
            string retValue = string.Empty;

            try
            {
                // The match key is user, work order and maintenance together. A completed or
                // soft-deleted assignment for the same three does not count, so assigning again
                // after completion inserts a new row.
                var checkAsg = frontDB.MaintenanceAssignments.Where(moa => moa.UserId == mAsmt.UserId && moa.WorkOrderId == mAsmt.WorkOrderId && moa.MaintenanceID == mAsmt.MaintenanceID && moa.IsDeleted == false && moa.MaintenanceStatus != "Completed").FirstOrDefault();

                if (checkAsg == null)
                {

                    var mtAsmt = new MaintenanceAssignment()
                    {
                        UserId = mAsmt.UserId,
                        WorkOrderId = mAsmt.WorkOrderId,
                        Description = mAsmt.Description,
                        RateType = mAsmt.RateType,
                        Rate = mAsmt.Rate,
                        FromDate = mAsmt.FromDate,
                        ToDate = mAsmt.ToDate,
                        MaintenanceStatus = mAsmt.MaintenanceStatus,
                        AssignBy = mAsmt.AssignBy,
                        MaintenanceID = mAsmt.MaintenanceID,
                        CreatedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow),
                    };

                    // Entity is the tracked instance. Its ID, needed for the notification's
                    // RecordID, is available once the save has run.
                    var mAsmtList = frontDB.MaintenanceAssignments.Add(mtAsmt).Entity;
                    var result = frontDB.CustomSaveChanges("Admin");

                    var actTrack = new ActivityTracker();
                    actTrack.ActivityCatID = (int)Common.Common.ActivityCategories.MaintenanceActAssigned;
                    actTrack.Desription = "Maintenance Activity Submitted";
                    actTrack.UserID = mAsmt.UserId;
                    actTrack.WorkorderID = mAsmt.WorkOrderId;
                    actTrack.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    activityCModel.createActivityTracker(actTrack);

                    var notiObj = new Notification
                    {
                        NotificationType = "Maintenance",
                        RecordID = mAsmtList.ID,
                        UserId = mAsmt.UserId,
                        Description = "Maintenance Assignment"
                    };

                    notificationCModel.createNotification(notiObj);


                    //send message
                    var getUserDevice = employeeDetailCModel.getUserDevice(mAsmt.UserId);
                    // The work order is not checked for null. If it is missing and the user has a
                    // device, building the message throws and the method returns the empty string,
                    // with the assignment already saved.
                    WorkOrder WoDetail = frontDB.WorkOrders.Where(wd => wd.ID == mAsmt.WorkOrderId).FirstOrDefault();
                    if (getUserDevice.Count > 0)
                    {
                        // Joining EmployeeDetails to itself on the same ID keeps one row per
                        // employee, here the assignee and the assigner. The orderby key is false
                        // for the assigner, and false sorts before true, so the assigner's row
                        // comes first. Example: assignee 5 and assigner 9 give rows 9, then 5.
                        var userDetail = (from usr in frontDB.EmployeeDetails
                                          join emp in frontDB.EmployeeDetails on usr.ID equals emp.ID
                                          where usr.ID == mAsmt.UserId || emp.ID == mAsmt.AssignBy
                                          orderby emp.ID != mAsmt.AssignBy
                                          select new
                                          {
                                              uFirstname = usr.Firstname,
                                              uLastname = usr.Lastname,
                                              eFirstname = emp.Firstname,
                                              eLastname = emp.Lastname
                                          }).AsEnumerable().Select(x =>
                                                new AssignmentMessage()
                                                {
                                                    ManagerName = x.eFirstname + " " + x.eLastname,
                                                    UserName = x.uFirstname + " " + x.uLastname
                                                }).ToList();

                        if (userDetail != null)
                        {
                            foreach (UserDevice ud in getUserDevice)
                            {
                                // The message takes the manager name from the first row, the
                                // assigner's, and the staff name from the last row of userDetail,
                                // the only one when a user assigns themselves.
                                string msgbody = userDetail[0].ManagerName + " assigned " + WoDetail.WorkOrderNo + " Maintenance to " + userDetail.Last().UserName;
                                // One FCM push is sent per registered device, each with the same
                                // text, the logo URL as image and a fixed title.
                                Common.Common.SendFCMNotification(ud.DeviceToken, msgbody, ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png", "Maintenance Assigned");
                            }
                        }
                    }
                }
                else
                {
                    // On the refresh path every field is overwritten from the input and
                    // CreatedDate is restamped. No tracker row, notification or push is produced.
                    checkAsg.UserId = mAsmt.UserId;
                    checkAsg.WorkOrderId = mAsmt.WorkOrderId;
                    checkAsg.Description = mAsmt.Description;
                    checkAsg.RateType = mAsmt.RateType;
                    checkAsg.Rate = mAsmt.Rate;
                    checkAsg.FromDate = mAsmt.FromDate;
                    checkAsg.ToDate = mAsmt.ToDate;
                    checkAsg.MaintenanceStatus = mAsmt.MaintenanceStatus;
                    checkAsg.AssignBy = mAsmt.AssignBy;
                    checkAsg.MaintenanceID = mAsmt.MaintenanceID;
                    checkAsg.CreatedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);

                    var result = frontDB.CustomSaveChanges("Admin");

                }

                // "Ok" is returned only when every step above ran without throwing; any exception
                // is logged and leaves the empty string, which callers can read as failure.
                retValue = "Ok";
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("createMaintenanceAssignment", ex);
            }

            return retValue;
        }

        /// <summary>
        /// Lists every assignment of a maintenance with the assignee's name, soft-deleted ones
        /// included, so callers must check IsDeleted themselves. The inner join leaves out
        /// assignments whose user has no employee row. Errors are logged and give an empty list,
        /// which callers cannot tell apart from having no assignments.
        /// </summary>
        public List<MaintenanceAssignment> getMaintenanceAssignment(int maintenanceID)
        {
            try
            {
                return
                       (from moa in frontDB.MaintenanceAssignments
                        join usr in frontDB.EmployeeDetails
                        on moa.UserId equals usr.ID
                        where moa.MaintenanceID == maintenanceID
                        select new
                        {
                            moa.ID,
                            moa.UserId,
                            moa.WorkOrderId,
                            moa.Description,
                            moa.RateType,
                            moa.Rate,
                            moa.FromDate,
                            moa.ToDate,
                            usr.Firstname,
                            usr.Lastname,
                            moa.SendDateTime,
                            moa.MaintenanceStatus,
                            moa.IsDeleted,
                            moa.MaintenanceID,
                            moa.CreatedDate,
                            moa.ModifyDate,
                            moa.CounterFlag
                        }).AsEnumerable().Select(x =>
                      new MaintenanceAssignment()
                      {
                          ID = x.ID,
                          UserId = x.UserId,
                          WorkOrderId = x.WorkOrderId,
                          Description = x.Description,
                          RateType = x.RateType,
                          Rate = x.Rate,
                          FromDate = x.FromDate,
                          ToDate = x.ToDate,
                          UserName = x.Firstname + " " + x.Lastname,
                          SendDateTime = x.SendDateTime,
                          MaintenanceStatus = x.MaintenanceStatus,
                          IsDeleted = x.IsDeleted,
                          MaintenanceID = x.MaintenanceID,
                          CreatedDate = x.CreatedDate,
                          ModifyDate = x.ModifyDate,
                          CounterFlag = x.CounterFlag
                      }).ToList();

            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getMaintenanceAssignment", ex);
                return new List<MaintenanceAssignment>();
            }
        }

        /// <summary>
        /// Returns the user's assignments that are not soft-deleted.
        /// </summary>
        public List<MaintenanceAssignment> getMaintenanceAssignmentForUser(int userID)
        {
            try
            {
                // Read as getMaintenanceAssignment reads them, maintenance by maintenance.
                var maintenanceIDs = frontDB.MaintenanceAssignments.Where(moa => moa.UserId == userID && moa.IsDeleted == false).Select(moa => moa.MaintenanceID).Distinct().ToList();
                // getMaintenanceAssignment returns every user's assignments for each maintenance,
                // so this Where narrows back to this user's live rows. It costs one query per
                // distinct maintenance. If an inner call fails, it returns an empty list, and
                // those rows are silently missing instead of failing this method.
                return maintenanceIDs.SelectMany(id => getMaintenanceAssignment(id)).Where(moa => moa.UserId == userID && moa.IsDeleted == false).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getMaintenanceAssignmentForUser", ex);
                return new List<MaintenanceAssignment>();
            }
        }

        /// <summary>
        /// Calls the stored procedure and copies ID, UserName and RoleId into new result objects.
        /// Any other member of the result type is left at its default.
        /// </summary>
        public List<sp_GetAssignWOUserForMaintenance_Result> getAssignWOUserForMaintenance(int userID)
        {
            try
            {
                return
                       frontDB.sp_GetAssignWOUserForMaintenance(userID).Select(emp =>
                                               new
                                               {
                                                   emp.ID,
                                                   emp.UserName,
                                                   emp.RoleId
                                               }).AsEnumerable().Select(x =>
                                               new sp_GetAssignWOUserForMaintenance_Result()
                                               {
                                                   ID = x.ID,
                                                   UserName = x.UserName,
                                                   RoleId = x.RoleId
                                               }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getAssignWOUserForMaintenance", ex);
                return new List<sp_GetAssignWOUserForMaintenance_Result>();
            }
        }


        /// <summary>
        /// Soft delete: IsDeleted is set and the row stays, so getMaintenanceAssignment still
        /// returns it with the flag. An unknown ID changes nothing and still returns true.
        /// </summary>
        public bool deleteMaintenanceAssignment(int mtAssID)
        {
            bool retValue = false;

            try
            {
                var mtAssignmnentRemove = frontDB.MaintenanceAssignments.FirstOrDefault(ed => ed.ID == mtAssID);

                if (mtAssignmnentRemove != null)
                {
                    mtAssignmnentRemove.IsDeleted = true;
                    var result = frontDB.CustomSaveChanges("Admin");
                }

                retValue = true;
            }
            catch (Exception ex)
            {
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Reads the IsDeleted flag of the assignment with this ID, the same value
        /// isDeletedMaintenanceAssignment returns. An unknown ID or an exception gives false.
        /// </summary>
        public bool isMaintenanceAssignment(int mtID)
        {
            try
            {
                var isAssigned = frontDB.MaintenanceAssignments.Where(moa => moa.ID == mtID).Select(moa => moa.IsDeleted).FirstOrDefault();

                return isAssigned;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Emails each assignee in the list and, when the IsSMSSend setting is true, also sends an
        /// SMS. Each assignment that was mailed then gets a SendDateTime stamp and an activity row.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> sendEmailMaintenanceAssignment(List<MaintenanceAssignment> mtAsgtList)
        {
            // Returns whether the last processed assignment was sent; any exception is logged and
            // returns false.
            TelstraToken telToken = null;
            bool isSend = false;

            try
            {
                // An empty list skips everything and returns false.
                if (mtAsgtList.Count > 0)
                {
                    // Convert.ToBoolean returns false for a missing setting and throws for text
                    // other than true or false. A throw ends in the catch, and the method returns
                    // false before any mail is sent.
                    bool isSendSMS = Convert.ToBoolean(ConfigurationManager.AppSettings["IsSMSSend"]);
                    if (isSendSMS)
                    {
                        // The token is fetched once, before the loop, and reused for every SMS.
                        // When SMS is off, telToken stays null and is never touched.
                        telToken = await oAuth.GetSMSAccessToken();
                    }

                    foreach (MaintenanceAssignment mtAst in mtAsgtList)
                    {
                        var emp = frontDB.EmployeeDetails.FirstOrDefault(ed => ed.ID == mtAst.UserId);
                        WorkOrder wOrd = frontDB.WorkOrders.FirstOrDefault(ed => ed.ID == mtAst.WorkOrderId);
                        // The job is matched by its OldJobId against the work order's JobBookId.
                        // The lookup is skipped when the work order is missing, so no address is
                        // built then.
                        JobDetail jobDetail = wOrd != null ? frontDB.JobDetails.FirstOrDefault(ed => ed.OldJobId == wOrd.JobBookId) : null;

                        string woAddress = string.Empty;
                        // Each non-empty address part gets exactly one trailing comma, then the
                        // final comma is trimmed. Example: parts "A", "B," and "C" give "A,B,C",
                        // with no space after the commas. No job, or a job with all parts empty,
                        // leaves the address empty.
                        if (jobDetail != null)
                        {
                            if (!string.IsNullOrEmpty(jobDetail.AddressLine1)) woAddress += jobDetail.AddressLine1.EndsWith(",") ? jobDetail.AddressLine1 : jobDetail.AddressLine1 + ",";
                            if (!string.IsNullOrEmpty(jobDetail.AddressLine2)) woAddress += jobDetail.AddressLine2.EndsWith(",") ? jobDetail.AddressLine2 : jobDetail.AddressLine2 + ",";
                            if (!string.IsNullOrEmpty(jobDetail.AddressLine3)) woAddress += jobDetail.AddressLine3.EndsWith(",") ? jobDetail.AddressLine3 : jobDetail.AddressLine3 + ",";
                            if (!string.IsNullOrEmpty(jobDetail.Town)) woAddress += jobDetail.Town.EndsWith(",") ? jobDetail.Town : jobDetail.Town + ",";
                            if (!string.IsNullOrEmpty(jobDetail.State)) woAddress += jobDetail.State.EndsWith(",") ? jobDetail.State : jobDetail.State + ",";
                            if (!string.IsNullOrEmpty(jobDetail.PostalCode)) woAddress += jobDetail.PostalCode.EndsWith(",") ? jobDetail.PostalCode : jobDetail.PostalCode + ",";
                            if (!string.IsNullOrEmpty(woAddress)) woAddress = woAddress.TrimEnd(',');
                        }

                        // Assignments whose employee or work order is missing are skipped
                        // entirely: no mail, no SMS, no SendDateTime and no tracker row.
                        if (emp != null && wOrd != null)
                        {
                            StringReader reader = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "MaintenanceAssignment.html"));
                            var baseUrl = System.Web.Configuration.WebConfigurationManager.AppSettings["AppBaseUrl"];
                            string body = reader.ReadToEnd();
                            body = body.Replace("$$UserName$$", HttpUtility.HtmlEncode(emp.Firstname + " " + emp.Lastname));
                            body = body.Replace("$$WorkOrderNo$$", HttpUtility.HtmlEncode(wOrd.WorkOrderNo));
                            body = body.Replace("$$Description$$", HttpUtility.HtmlEncode(mtAst.Description));
                            body = body.Replace("$$Address$$", HttpUtility.HtmlEncode(woAddress));
                            // The link and manager-phone placeholders are blanked. The manager
                            // name is the work order's ProjectManager text, not an employee
                            // record.
                            body = body.Replace("$$Link$$", "");
                            body = body.Replace("$$ManagerName$$", HttpUtility.HtmlEncode(wOrd.ProjectManager));
                            body = body.Replace("$$ManagerPhoneNumber$$", "");
                            // FromDate and ToDate are formatted with the same fixed pattern and
                            // separator Replace used in the status emails.
                            body = body.Replace("$$StartTime$$", mtAst.FromDate.ToString("dd/MM/yyyy HH:mm").Replace("-", "/"));
                            body = body.Replace("$$EndTime$$", mtAst.ToDate.ToString("dd/MM/yyyy HH:mm").Replace("-", "/"));
                            body = body.Replace("$$caldario$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "caldario.png");
                            body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                            common.SendEMail(emp.EmailAddress, wOrd.WorkOrderNo + " - Maintenance Assignment Request", body, string.Empty);

                            if (isSendSMS)
                            {
                                // An SMS goes out only when the token holds a non-empty access
                                // token. The sender number is requested again for every assignee.
                                if (!string.IsNullOrEmpty(telToken.AccessToken))
                                {
                                    string fromNumber = oAuth.GetProvisionNumber(telToken);
                                    oAuth.SendSMS(emp.PhoneNumber, fromNumber, string.Format("{0} Maintenance has been assigned to you.", wOrd.WorkOrderNo), telToken);
                                }
                            }

                            // The row stamped is found by work order and user rather than by
                            // mtAst.ID, taking the first match. It is saved immediately, so there
                            // is one save per mailed assignment.
                            MaintenanceAssignment mtAssignment = frontDB.MaintenanceAssignments.FirstOrDefault(ed => ed.WorkOrderId == mtAst.WorkOrderId && ed.UserId == mtAst.UserId);
                            if (mtAssignment != null)
                            {
                                mtAssignment.SendDateTime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                                var result = frontDB.CustomSaveChanges("Admin");
                            }

                            //For Activity Tracker
                            var actTrack = new ActivityTracker();
                            // Sending is tracked under the WorkorderSended category with an empty
                            // description.
                            actTrack.ActivityCatID = (int)Common.Common.ActivityCategories.WorkorderSended;
                            actTrack.Desription = "";
                            actTrack.UserID = mtAst.UserId;
                            actTrack.WorkorderID = mtAst.WorkOrderId;
                            actTrack.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                            activityCModel.createActivityTracker(actTrack);

                            // The flag is overwritten on each iteration, so only the outcome of
                            // the last list item reaches the caller.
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
                LogHandling.ErrorLog("sendEmailMaintenanceAssignment", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the procedure's rows whose WMStatus equals "Completed", copying seven columns
        /// into new result objects.
        /// </summary>
        public List<sp_GetCompletedMaintenanceOrWorkOrderAssignment_Result> getCompletedMaintenanceOrWorkOrderAssignment(int userID)
        {
            try
            {
                return
                       frontDB.sp_GetCompletedMaintenanceOrWorkOrderAssignment(userID)
                       .Where(wo => wo.WMStatus == "Completed")
                       .Select(wo =>
                                               new
                                               {
                                                   wo.ID,
                                                   wo.WorkOrderId,
                                                   wo.WorkOrderNo,
                                                   wo.ClientName,
                                                   wo.WMId,
                                                   wo.WMStatus,
                                                   wo.WMType
                                               }).AsEnumerable().Select(x =>
                                               new sp_GetCompletedMaintenanceOrWorkOrderAssignment_Result()
                                               {
                                                   ID = x.ID,
                                                   WorkOrderId = x.WorkOrderId,
                                                   WorkOrderNo = x.WorkOrderNo,
                                                   ClientName = x.ClientName,
                                                   WMId = x.WMId,
                                                   WMStatus = x.WMStatus,
                                                   WMType = x.WMType
                                               }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getCompletedMaintenanceOrWorkOrderAssignment", ex);
                return new List<sp_GetCompletedMaintenanceOrWorkOrderAssignment_Result>();
            }
        }

        public List<sp_GetMaintenanceMapForDashboard_Result> getMaintenanceMapForDashboard(JobMapSearch jobSearch)
        {
            try
            {
                // Rows come from the procedure for jobSearch.UserID and are built in memory. A
                // null or empty AddressLine is replaced by a fixed address literal, so every row
                // carries an address string.
                var getJobList = frontDB.sp_GetMaintenanceMapForDashboard(jobSearch.UserID).Select(job =>
                                                                       new
                                                                       {
                                                                           job.ID,
                                                                           job.FromDate,
                                                                           job.ToDate,
                                                                           job.MaintenanceStatus,
                                                                           job.WorkOrderNo,
                                                                           job.AddressLine,
                                                                           job.CreatedDate,
                                                                           job.ModifyDate,
                                                                           job.CounterFlag
                                                                       }).AsEnumerable().Select(x =>
                                                                       new sp_GetMaintenanceMapForDashboard_Result()
                                                                       {
                                                                           ID = x.ID,
                                                                           FromDate = x.FromDate,
                                                                           ToDate = x.ToDate,
                                                                           MaintenanceStatus = x.MaintenanceStatus,
                                                                           WorkOrderNo = x.WorkOrderNo,
                                                                           AddressLine = !string.IsNullOrEmpty(x.AddressLine) ?
                                                                                            x.AddressLine : "12 Sample Rd, Exampleton QLD 4000",
                                                                           CreatedDate = x.CreatedDate,
                                                                           ModifyDate = x.ModifyDate,
                                                                           CounterFlag = x.CounterFlag
                                                                       }).ToList();

                if (getJobList.Count > 0)
                {
                    // Status must match exactly. A FromDate of DateTime.MinValue means no date
                    // filter. Otherwise only rows whose CreatedDate falls on that calendar day are
                    // kept, and rows without a CreatedDate drop out. Example: a FromDate at 15:30
                    // keeps rows created at any time that day.
                    if (!string.IsNullOrEmpty(jobSearch.Status))
                    {
                        getJobList = getJobList.Where(job => job.MaintenanceStatus == jobSearch.Status).ToList();
                    }

                    if (jobSearch.FromDate != DateTime.MinValue)
                    {
                        getJobList = getJobList.Where(job => job.CreatedDate.HasValue && job.CreatedDate.Value.Date == jobSearch.FromDate.Date).ToList();
                    }
                }

                return getJobList;

            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getMaintenanceMapForDashboard", ex);
                return new List<sp_GetMaintenanceMapForDashboard_Result>();
            }
        }

        /// <summary>
        /// Returns the procedure's rows whose Status equals "Completed", copying nine columns into
        /// new result objects.
        /// </summary>
        public List<sp_GetRoleBasedMaintenance_Result> getRoleBasedMaintenance(int userID)
        {
            try
            {
                return
                       frontDB.sp_GetRoleBasedMaintenance(userID)
                       .Where(mt => mt.Status == "Completed")
                       .Select(mt =>
                                               new
                                               {
                                                   mt.ID,
                                                   mt.WorkOrderId,
                                                   mt.WorkOrderNo,
                                                   mt.MaintenanceTypeId,
                                                   mt.MaintenancePartTypeId,
                                                   mt.MaintenanceDate,
                                                   mt.Status,
                                                   mt.UserID,
                                                   mt.CompleteDescription
                                               }).AsEnumerable().Select(x =>
                                               new sp_GetRoleBasedMaintenance_Result()
                                               {
                                                   ID = x.ID,
                                                   WorkOrderId = x.WorkOrderId,
                                                   WorkOrderNo = x.WorkOrderNo,
                                                   MaintenanceTypeId = x.MaintenanceTypeId,
                                                   MaintenancePartTypeId = x.MaintenancePartTypeId,
                                                   MaintenanceDate = x.MaintenanceDate,
                                                   Status = x.Status,
                                                   UserID = x.UserID,
                                                   CompleteDescription = x.CompleteDescription
                                               }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getAllEmployee", ex);
                return new List<sp_GetRoleBasedMaintenance_Result>();
            }
        }

        /// <summary>
        /// Copies ID and ClientName from each procedure row into a new result. Errors are logged
        /// and give an empty list.
        /// </summary>
        public List<sp_GetClientForMaintenance_Result> getClientForMaintenance(int userID)
        {
            try
            {
                var retValue =
                           frontDB.sp_GetClientForMaintenance(userID)
                           .Select(cm =>
           new
           {
               cm.ID,
               cm.ClientName
           }).AsEnumerable().Select(x =>
           new sp_GetClientForMaintenance_Result()
           {
               ID = x.ID,
               ClientName = x.ClientName
           }).ToList();

                return retValue;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getClientForMaintenance", ex);
                return new List<sp_GetClientForMaintenance_Result>();
            }
        }

        /// <summary>
        /// Copies ID, UserName and RoleId from each procedure row into a new result. Errors are
        /// logged and give an empty list.
        /// </summary>
        public List<sp_GetRaisedByForMaintenance_Result> getRaisedByForMaintenance(int userID)
        {
            try
            {
                var retValue =
                           frontDB.sp_GetRaisedByForMaintenance(userID)
                           .Select(rb =>
           new
           {
               rb.ID,
               rb.UserName,
               rb.RoleId
           }).AsEnumerable().Select(x =>
           new sp_GetRaisedByForMaintenance_Result()
           {
               ID = x.ID,
               UserName = x.UserName,
               RoleId = x.RoleId
           }).ToList();

                return retValue;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getRaisedByForMaintenance", ex);
                return new List<sp_GetRaisedByForMaintenance_Result>();
            }
        }


        /// <summary>
        /// Updates a task document when ID is above zero, otherwise inserts one. In both cases
        /// TaskDescription is copied into the assignment's MaintenanceTaskNote. A null input does
        /// nothing and returns true. Only an insert emails the assigner, using JobMTRaised.html.
        /// </summary>
        public bool createMaintenanceTaskDocument(MaintenanceTaskDocument mtDocs)
        {

            try
            {
                if (mtDocs != null)
                {
                    if (mtDocs.ID > 0)
                    {
                        // An unknown ID makes FirstOrDefault return null. The assignment on the
                        // next line then throws, and false is returned.
                        MaintenanceTaskDocument editupDocs = frontDB.MaintenanceTaskDocuments.FirstOrDefault(ed => ed.ID == mtDocs.ID);
                        editupDocs.MtAssignmentID = mtDocs.MtAssignmentID;
                        editupDocs.FileName = mtDocs.FileName;
                        editupDocs.UploadDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                        editupDocs.TaskDescription = mtDocs.TaskDescription;

                        var result = frontDB.CustomSaveChanges("Admin");
                    }
                    else
                    {
                        var upDocs = new MaintenanceTaskDocument()
                        {
                            MtAssignmentID = mtDocs.MtAssignmentID,
                            FileName = mtDocs.FileName,
                            UploadDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow),
                            TaskDescription = mtDocs.TaskDescription
                        };

                        // The document is saved before the lookups for the email. If the
                        // assignment, maintenance, employee or type row is missing, the email step
                        // throws and returns false with the document already stored.
                        var upDocsDone = frontDB.MaintenanceTaskDocuments.Add(upDocs);
                        var result = frontDB.CustomSaveChanges("Admin");

                        //Sending Email

                        MaintenanceAssignment mtAssignmentDetail = frontDB.MaintenanceAssignments.FirstOrDefault(ed => ed.ID == mtDocs.MtAssignmentID);
                        Maintenance mtDetail = frontDB.Maintenances.FirstOrDefault(ed => ed.ID == mtAssignmentDetail.MaintenanceID);

                        EmployeeDetail empDetail = frontDB.EmployeeDetails.FirstOrDefault(ed => ed.ID == mtAssignmentDetail.UserId);

                        EmployeeDetail mgrDetail = frontDB.EmployeeDetails.FirstOrDefault(ed => ed.ID == mtAssignmentDetail.AssignBy);

                        MaintenancePartType mtPType = frontDB.MaintenancePartTypes.FirstOrDefault(ed => ed.ID == mtDetail.MaintenancePartTypeId);

                        MaintenanceType mtType = frontDB.MaintenanceTypes.FirstOrDefault(ed => ed.ID == mtDetail.MaintenanceTypeId);

                        StringReader rdr = new StringReader(File.ReadAllText(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["EmailTemplate"]) + "JobMTRaised.html"));
                        string body = rdr.ReadToEnd();
                        body = body.Replace("$$UserName$$", HttpUtility.HtmlEncode(empDetail.Firstname + " " + empDetail.Lastname));
                        body = body.Replace("$$ManagerName$$", HttpUtility.HtmlEncode(mgrDetail.Firstname + " " + mgrDetail.Lastname));
                        body = body.Replace("$$MaintenanceType$$", HttpUtility.HtmlEncode(mtType.Title));
                        body = body.Replace("$$MaintenancePart$$", HttpUtility.HtmlEncode(mtPType.Title));
                        body = body.Replace("$$Comments$$", HttpUtility.HtmlEncode(mtDocs.TaskDescription));
                        body = body.Replace("$$RaisedDate$$", Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("dd/MM/yyyy HH:mm").Replace("-", "/"));
                        // The reference here is "MT" plus the maintenance ID only, for example
                        // "MT42", without the work order number used in the status emails.
                        body = body.Replace("$$WorkOrderNo$$", "MT" + mtAssignmentDetail.MaintenanceID.ToString());
                        body = body.Replace("$$caldario$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "caldario.png");
                        body = body.Replace("$$logo$$", ConfigurationManager.AppSettings["EmailTemplateURL"] + "Logo.png");
                        common.SendEMail(mgrDetail.EmailAddress, " Maintenance Raised", body, empDetail.EmailAddress);

                    }

                    // This runs for both update and insert, so the note always holds the most
                    // recently saved task description. The second save writes it, and a missing
                    // assignment throws here and returns false.
                    var workorderAssignment = frontDB.MaintenanceAssignments.Where(mta => mta.ID == mtDocs.MtAssignmentID).FirstOrDefault();
                    workorderAssignment.MaintenanceTaskNote = mtDocs.TaskDescription;

                    var RemoveResult = frontDB.CustomSaveChanges("Admin");
                }

            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("createMaintenanceTaskDocument", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists every task document in the system, with no filter, joined through its assignment
        /// to the assignee. Both joins are inner, so documents whose assignment or employee row is
        /// missing are left out.
        /// </summary>
        public List<MaintenanceTaskDocument> getMaintenanceTaskDocument()
        {
            try
            {
                return
                       (from mtd in frontDB.MaintenanceTaskDocuments
                        join mta in frontDB.MaintenanceAssignments
                        on mtd.MtAssignmentID equals mta.ID
                        join ed in frontDB.EmployeeDetails
                        on mta.UserId equals ed.ID
                        select new
                        {
                            // UserName puts " - " between first and last name, unlike the single
                            // space used elsewhere. FilePath is the MaintenanceTaskDocsURL setting
                            // followed directly by the file name, with no work-order folder.
                            mtd.ID,
                            mtd.MtAssignmentID,
                            mtd.FileName,
                            mtd.UploadDate,
                            mtd.TaskDescription,
                            mta.MaintenanceTaskNote,
                            mta.MaintenanceID,
                            ed.Firstname,
                            ed.Lastname,
                            UserID = ed.ID,
                            mta.WorkOrderId
                        }).AsEnumerable().Select(x =>
                      new MaintenanceTaskDocument()
                      {
                          ID = x.ID,
                          MtAssignmentID = x.MtAssignmentID,
                          FileName = x.FileName,
                          UploadDate = x.UploadDate,
                          TaskDescription = x.TaskDescription,
                          MaintenanceTaskNote = x.MaintenanceTaskNote,
                          MaintenanceID = x.MaintenanceID,
                          UserName = x.Firstname + " - " + x.Lastname,
                          UserID = x.UserID,
                          WorkOrderId = x.WorkOrderId,
                          FilePath = !string.IsNullOrEmpty(x.FileName) ? ConfigurationManager.AppSettings["MaintenanceTaskDocsURL"] + x.FileName : string.Empty
                      }).ToList();

            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getMaintenanceTaskDocument", ex);
                return new List<MaintenanceTaskDocument>();
            }
        }

        /// <summary>
        /// Lists a maintenance's assignments, soft-deleted ones included, each with its task
        /// documents and task note. ToList materialises the assignment rows first, so the nested
        /// getMaintenanceTaskDocumentByMaintenance call runs in memory, one query per assignment.
        /// </summary>
        public List<MaintenanceAssignment> getMaintenanceTaskDocumentForWeb(int maintenanceID)
        {
            try
            {
                return
                       (from moa in frontDB.MaintenanceAssignments
                        join usr in frontDB.EmployeeDetails
                        on moa.UserId equals usr.ID
                        where moa.MaintenanceID == maintenanceID
                        select new
                        {
                            moa.ID,
                            moa.UserId,
                            moa.WorkOrderId,
                            moa.Description,
                            moa.RateType,
                            moa.Rate,
                            moa.FromDate,
                            moa.ToDate,
                            usr.Firstname,
                            usr.Lastname,
                            moa.SendDateTime,
                            moa.MaintenanceStatus,
                            moa.IsDeleted,
                            moa.MaintenanceID,
                            moa.CreatedDate,
                            moa.ModifyDate,
                            moa.CounterFlag,
                            moa.MaintenanceTaskNote
                        }).ToList().Select(x =>
                      new MaintenanceAssignment()
                      {
                          ID = x.ID,
                          UserId = x.UserId,
                          WorkOrderId = x.WorkOrderId,
                          Description = x.Description,
                          RateType = x.RateType,
                          Rate = x.Rate,
                          FromDate = x.FromDate,
                          ToDate = x.ToDate,
                          UserName = x.Firstname + " " + x.Lastname,
                          SendDateTime = x.SendDateTime,
                          MaintenanceStatus = x.MaintenanceStatus,
                          IsDeleted = x.IsDeleted,
                          MaintenanceID = x.MaintenanceID,
                          CreatedDate = x.CreatedDate,
                          ModifyDate = x.ModifyDate,
                          CounterFlag = x.CounterFlag,
                          MaintenanceTaskDocumentList = getMaintenanceTaskDocumentByMaintenance(x.MaintenanceID, x.ID),
                          MaintenanceTaskNote = x.MaintenanceTaskNote
                      }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getMaintenanceAssignment", ex);
                return new List<MaintenanceAssignment>();
            }
        }

        /// <summary>
        /// Returns the task documents of one assignment. The maintenance ID must also match that
        /// assignment's MaintenanceID, so a mismatched pair returns an empty list. FilePath follows
        /// the same rule as in getMaintenanceTaskDocument, and errors are logged and give an empty
        /// list.
        /// </summary>
        public List<MaintenanceTaskDocument> getMaintenanceTaskDocumentByMaintenance(int maintenanceID, int mtID)
        {
            try
            {
                return
                       (from mtd in frontDB.MaintenanceTaskDocuments
                        join mta in frontDB.MaintenanceAssignments
                        on mtd.MtAssignmentID equals mta.ID
                        where mta.MaintenanceID == maintenanceID && mta.ID == mtID
                        select new
                        {
                            mtd.ID,
                            mtd.MtAssignmentID,
                            mtd.FileName,
                            mtd.UploadDate,
                            mtd.TaskDescription,
                            mta.MaintenanceTaskNote,
                            mta.MaintenanceID,
                            mta.WorkOrderId
                        }).AsEnumerable().Select(x =>
                      new MaintenanceTaskDocument()
                      {
                          ID = x.ID,
                          MtAssignmentID = x.MtAssignmentID,
                          FileName = x.FileName,
                          UploadDate = x.UploadDate,
                          TaskDescription = x.TaskDescription,
                          MaintenanceTaskNote = x.MaintenanceTaskNote,
                          MaintenanceID = x.MaintenanceID,
                          WorkOrderId = x.WorkOrderId,
                          FilePath = !string.IsNullOrEmpty(x.FileName) ? ConfigurationManager.AppSettings["MaintenanceTaskDocsURL"] + x.FileName : string.Empty
                      }).ToList();

            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getMaintenanceTaskDocumentByMaintenance", ex);
                return new List<MaintenanceTaskDocument>();
            }
        }
    }
}
