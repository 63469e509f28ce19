/*
 * Records and reads daily timesheets for field users against either a work order assignment or a
 * maintenance assignment, and reads and updates the approval tracking rows shown to managers.
 * Every method goes through the one frontDB context held by the instance, so an entity loaded by
 * one call stays tracked and a later save in the same instance acts on it. A row is created when a
 * user starts work. Later break start, break end and end events stamp the server time and derive
 * break and work totals as TimeSpan strings. Approval and edit calls change a row and then log an
 * ActivityTracker entry through activityCModel, and most methods turn an exception into false,
 * null or an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelreNor.WebAPI.DBModel;

namespace SelreNor.WebAPI.Models
{
    public class TimesheetCModel
    {
        /// <summary>
        /// Single context shared by every method of this instance. Reads, adds and
        /// CustomSaveChanges("Admin") calls all go through it, so a row fetched in one method is
        /// the same tracked object another method saves.
        /// </summary>
        SelreNorDBEntities frontDB = new SelreNorDBEntities();
        /// <summary>
        /// Writes the ActivityTracker rows logged after timesheets are started, edited, approved or
        /// rejected.
        /// </summary>
        ActivityCModel activityCModel = new ActivityCModel();
        Common.Common common = new Common.Common();


        /// <summary>
        /// Purpose: Create Timesheet
        /// </summary>
        /// <param name="tSheetDaily"> Timesheet Handling info from Mobile</param>
        /// <returns>create Timesheet Daily</returns>
        public bool createTimesheetDaily(TimesheetDaily tSheetDaily)
        {
            try
            {
                // A fresh entity is built and fields are copied from the request, rather than
                // adding the request object itself, so StartTime can come from the server clock
                // instead of the caller. Fields not copied here, such as approval and completion,
                // start at their defaults.
                TimesheetDaily timesheetDaily = new TimesheetDaily();
                timesheetDaily.WorkOrderAssignmentID = tSheetDaily.WorkOrderAssignmentID;
                timesheetDaily.MtAssignmentID = tSheetDaily.MtAssignmentID;
                timesheetDaily.UserId = tSheetDaily.UserId;
                // Server-side start stamp; any StartTime the caller sent is ignored.
                timesheetDaily.StartTime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                timesheetDaily.EndTime = tSheetDaily.EndTime;
                timesheetDaily.BreakStartTime = tSheetDaily.BreakStartTime;
                timesheetDaily.BreakEndTime = tSheetDaily.BreakEndTime;
                timesheetDaily.StartLat = tSheetDaily.StartLat;
                timesheetDaily.StartLong = tSheetDaily.StartLong;
                timesheetDaily.EndLat = tSheetDaily.EndLat;
                timesheetDaily.EndLong = tSheetDaily.EndLong;
                timesheetDaily.StartBreakLat = tSheetDaily.StartBreakLat;
                timesheetDaily.StartBreakLong = tSheetDaily.StartBreakLong;
                timesheetDaily.EndBreakLong = tSheetDaily.EndBreakLong;
                timesheetDaily.EndBreakLat = tSheetDaily.EndBreakLat;
                timesheetDaily.TotalBreakTime = tSheetDaily.TotalBreakTime;
                timesheetDaily.TotalWorkTime = tSheetDaily.TotalWorkTime;
                timesheetDaily.IsError = tSheetDaily.IsError;
                frontDB.TimesheetDailies.Add(timesheetDaily);
                // The timesheet is saved before the activity lookup, so if anything below throws,
                // the row stays saved and the method still returns false.
                frontDB.CustomSaveChanges("Admin");

                //while calling above function after create work order assignments, 
                //Inserting into activity tracker to track, user is in maintenance job
                if(tSheetDaily.WorkOrderAssignmentID >0 && tSheetDaily.WorkOrderAssignmentID != null)
                {
                    WorkOrderAssignment wOrd = frontDB.WorkOrderAssignments.Where(woa => woa.ID == tSheetDaily.WorkOrderAssignmentID).FirstOrDefault();
                    if (wOrd != null)
                    {
                        // Only one WorkOrderUserStared entry is kept per user and work order. If
                        // one already exists from an earlier start, no second entry is written, so
                        // a user starting several days on the same job logs the start once.
                        ActivityTracker activityTracker = frontDB.ActivityTrackers.Where(act => act.UserID == tSheetDaily.UserId && act.WorkorderID == wOrd.WorkOrderId
                         && act.ActivityCatID == (int)Common.Common.ActivityCategories.WorkOrderUserStared).FirstOrDefault();
                        if (activityTracker == null)
                        {
                            ActivityTracker actTrack = new ActivityTracker();
                            actTrack.ActivityCatID = (int)Common.Common.ActivityCategories.WorkOrderUserStared;
                            actTrack.Desription = "WorkOrder Assignment";
                            actTrack.UserID = tSheetDaily.UserId;
                            actTrack.WorkorderID = wOrd.WorkOrderId;
                            actTrack.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                            activityCModel.createActivityTracker(actTrack);
                        }
                        
                    }
                }
                else
                {
                    // Maintenance assignments also carry a WorkOrderId, so the tracker entry is
                    // keyed to a work order just as on the other path. A missing assignment only
                    // skips the tracker entry; the timesheet is already saved.
                    MaintenanceAssignment mtAsgmt = frontDB.MaintenanceAssignments.Where(mt => mt.ID == tSheetDaily.MtAssignmentID).FirstOrDefault();
                    if (mtAsgmt != null)
                    {
                        ActivityTracker activityTracker = frontDB.ActivityTrackers.Where(act => act.UserID == tSheetDaily.UserId && act.WorkorderID == mtAsgmt.WorkOrderId
                      && act.ActivityCatID == (int)Common.Common.ActivityCategories.WorkOrderUserStared).FirstOrDefault();
                        if (activityTracker == null)
                        {
                            ActivityTracker actTrack = new ActivityTracker();
                            actTrack.ActivityCatID = (int)Common.Common.ActivityCategories.WorkOrderUserStared;
                            actTrack.Desription = "Maintenance Assignment";
                            actTrack.UserID = tSheetDaily.UserId;
                            actTrack.WorkorderID = mtAsgmt.WorkOrderId;
                            actTrack.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                            activityCModel.createActivityTracker(actTrack);
                        }
                    }

                }
                


                // True means the timesheet and any needed activity entry were written.
                return true;
            }
            catch (Exception e)
            {
                // The exception is swallowed without logging, unlike in the read methods, so
                // callers only see false.
                return false;
            }

        }

        /// <summary>
        /// Purpose: Get Timesheet Daily
        /// </summary>
        /// <param name="woAsgId">Primary key of Timesheet Daily</param>
        /// <returns>Timesheet daily</returns>
        public List<TimesheetDaily> getTimesheetDaily(int woAsgId)
        {
            try
            {
                // Despite the parameter name, this filters on the timesheet's own ID, so the list
                // holds at most one row. Entity Framework cannot build a mapped entity inside a
                // LINQ to Entities query, so the columns are first projected to an anonymous type
                // in SQL and the TimesheetDaily objects are built in memory after AsEnumerable.
                // Only time and location fields are copied; the other properties stay at their
                // defaults.
                var timesheetDaily = frontDB.TimesheetDailies.Where(td => td.ID == woAsgId).Select(td => new
                {
                    ID = td.ID,
                    StartTime = td.StartTime,
                    StartLat = td.StartLat,
                    StartLong = td.StartLong,
                    EndTime = td.EndTime,
                    EndLat = td.EndLat,
                    EndLong = td.EndLong,
                    BreakStartTime = td.BreakStartTime,
                    StartBreakLat = td.StartBreakLat,
                    StartBreakLong = td.StartBreakLong,
                    BreakEndTime = td.BreakEndTime,
                    EndBreakLong = td.EndBreakLong,
                    EndBreakLat = td.EndBreakLat,
                }).AsEnumerable().Select(x => new TimesheetDaily()
                {
                    ID = x.ID,
                    StartTime = x.StartTime,
                    StartLat = x.StartLat,
                    StartLong = x.StartLong,
                    EndTime = x.EndTime,
                    EndLat = x.EndLat,
                    EndLong = x.EndLong,
                    BreakStartTime = x.BreakStartTime,
                    StartBreakLat = x.StartBreakLat,
                    StartBreakLong = x.StartBreakLong,
                    BreakEndTime = x.BreakEndTime,
                    EndBreakLong = x.EndBreakLong,
                    EndBreakLat = x.EndBreakLat,
                }).ToList();
                return timesheetDaily.ToList();
            }
            catch (Exception e)
            {
                // On any failure the error is logged and an empty list is returned, so callers
                // cannot tell a failure from an unknown ID.
                LogHandling.ErrorLog("getTimesheetDaily", e);
                return new List<TimesheetDaily>();
            }
        }

        /// <summary>
        /// Returns the user's finished timesheets, those with EndTime set, from the stored
        /// procedure along with user name, approver, work order number and client name. Open
        /// timesheets are dropped after the procedure returns, and errors give an empty list.
        /// </summary>
        public List<sp_GetTimesheetByUserId_Result> getTimesheetByUserId(int userID)
        {
            try
            {
                var timesheetDaily = frontDB.sp_GetTimesheetByUserId(userID)
                    .Where(td => td.EndTime!=null)
                    .Select(td => new
                {
                    ID = td.ID,
                    WorkOrderAssignmentID = td.WorkOrderAssignmentID,
                    UserId= td.UserId,
                    StartTime = td.StartTime,
                    EndTime = td.EndTime,
                    BreakStartTime = td.BreakStartTime,
                    BreakEndTime = td.BreakEndTime,
                    StartLat = td.StartLat,
                    StartLong = td.StartLong, 
                    EndLat = td.EndLat,
                    EndLong = td.EndLong, 
                    StartBreakLat = td.StartBreakLat,
                    StartBreakLong = td.StartBreakLong, 
                    EndBreakLat = td.EndBreakLat,
                    EndBreakLong = td.EndBreakLong, 
                    TotalBreakTime = td.TotalBreakTime ,
                    TotalWorkTime = td.TotalWorkTime,
                    ApprovedStatus = td.ApprovedStatus, 
                    ApprovedDate = td.ApprovedDate,
                    IsError = td.IsError,
                    InProgress = td.InProgress,
                    IsCompleted= td.IsCompleted,
                     UserName= td.UserName,
                     ApprovedBy = td.ApprovedBy,
                    WorkOrderNo =td.WorkOrderNo,
                    ClientName = td.ClientName
                }).AsEnumerable().Select(x => new sp_GetTimesheetByUserId_Result()
                {
                    ID = x.ID,
                    WorkOrderAssignmentID = x.WorkOrderAssignmentID,
                    UserId = x.UserId,
                    StartTime = x.StartTime,
                    EndTime = x.EndTime,
                    BreakStartTime = x.BreakStartTime,
                    BreakEndTime = x.BreakEndTime,
                    StartLat = x.StartLat,
                    StartLong = x.StartLong,
                    EndLat = x.EndLat,
                    EndLong = x.EndLong,
                    StartBreakLat = x.StartBreakLat,
                    StartBreakLong = x.StartBreakLong,
                    EndBreakLat = x.EndBreakLat,
                    EndBreakLong = x.EndBreakLong,
                    TotalBreakTime = x.TotalBreakTime ,
                    TotalWorkTime = x.TotalWorkTime,
                    ApprovedStatus = x.ApprovedStatus,
                    ApprovedDate = x.ApprovedDate,
                    IsError = x.IsError,
                    InProgress = x.InProgress,
                    IsCompleted =x.IsCompleted,
                     UserName = x.UserName,
                    ApprovedBy = x.ApprovedBy,
                    WorkOrderNo = x.WorkOrderNo,
                    ClientName = x.ClientName
                }).ToList();
                return timesheetDaily.ToList();
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getTimesheetByUserId", e);
                return new List<sp_GetTimesheetByUserId_Result>();
            }
        }
        /// <summary>
        /// Reads today, week and month work totals for one user, using only the first row the
        /// stored procedure returns. The result stays null when the procedure returns no row or
        /// throws, so callers must handle null.
        /// </summary>
        public sp_GetTimesheetTotalByUserId_Result getTimesheetTotalByUserId(int userID)
        {
            sp_GetTimesheetTotalByUserId_Result timesheetTotals = null;
            try
            {
                timesheetTotals = frontDB.sp_GetTimesheetTotalByUserId(userID)
                    .Select(td => new {
                        TodayWorkTime = td.TodayWorkTime,
                        WeekWorkTime = td.WeekWorkTime,
                        MonthWorkTime= td.MonthWorkTime
                }).AsEnumerable().Select(x => new sp_GetTimesheetTotalByUserId_Result
                {
                    TodayWorkTime = x.TodayWorkTime,
                    WeekWorkTime = x.WeekWorkTime,
                    MonthWorkTime = x.MonthWorkTime
                }).FirstOrDefault();
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getTimesheetTotalByUserId", e);
            }

            return timesheetTotals;
        }

        /// <summary>
        /// Purpose: Update Timesheet Daily
        /// </summary>
        /// <param name="tSheetDaily">Timesheet Handling info from Mobile</param>
        /// <returns>Time summary, "true" or "false"</returns>
        public string updateTimesheetDailyForApp(TimesheetDaily tSheetDaily)
        {
            // The request acts as an event. The first non-null of BreakEndTime, BreakStartTime and
            // EndTime, checked in that order, picks the step, and its value is replaced by the
            // server's current time. The method returns "true" after a break step, a summary
            // string after the end step, and "false" when the row is missing or anything throws.
            string retstring = string.Empty;
            try
            {
                TimesheetDaily timesheetDaily = frontDB.TimesheetDailies.FirstOrDefault(ts => ts.ID == tSheetDaily.ID);
                if (timesheetDaily != null)
                {
                    // Break end: break length is now minus the stored BreakStartTime, and both
                    // values go through DateTime.Parse of their string forms. If no break start
                    // was stored, parsing the empty string throws and the call returns "false"
                    // without saving. Example: a break started at 12:00:00 and ended at 12:30:00
                    // gives TotalBreakTime "00:30:00".
                    if (tSheetDaily.BreakEndTime != null)
                    {
                        tSheetDaily.BreakEndTime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                        DateTime BreakEndTime = DateTime.Parse(tSheetDaily.BreakEndTime + "");
                        var BreakTime = BreakEndTime.Subtract(DateTime.Parse("" + timesheetDaily.BreakStartTime));
                        timesheetDaily.EndBreakLat = tSheetDaily.EndBreakLat;
                        timesheetDaily.EndBreakLong = tSheetDaily.EndBreakLong;
                        timesheetDaily.BreakEndTime = tSheetDaily.BreakEndTime;
                        // TimeSpan's default string form is hh:mm:ss, or d.hh:mm:ss past a day,
                        // which is the form TimeSpan.Parse reads back below and in
                        // UpdateTimesheetDaily.
                        timesheetDaily.TotalBreakTime = Convert.ToString(BreakTime);
                    }
                    else if (tSheetDaily.BreakStartTime != null)
                    { tSheetDaily.BreakStartTime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                        timesheetDaily.BreakStartTime = tSheetDaily.BreakStartTime;
                        timesheetDaily.StartBreakLat = tSheetDaily.StartBreakLat;
                        timesheetDaily.StartBreakLong = tSheetDaily.StartBreakLong;
                    }
                    else if (tSheetDaily.EndTime != null)
                    {
                        tSheetDaily.EndTime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                        DateTime EndTime = DateTime.Parse(tSheetDaily.EndTime + "");
                        // Work time is elapsed time minus the stored break, where a null break
                        // parses as "0", a zero span. Example: start 08:00:00, end 16:30:00 and
                        // break "00:30:00" give TotalWorkTime "08:00:00".
                        var WorkTime = EndTime.Subtract(DateTime.Parse("" + timesheetDaily.StartTime)) - TimeSpan.Parse(timesheetDaily.TotalBreakTime ?? "0");
                        timesheetDaily.EndLat = tSheetDaily.EndLat;
                        timesheetDaily.EndLong = tSheetDaily.EndLong;
                        timesheetDaily.EndTime = tSheetDaily.EndTime;
                        timesheetDaily.TotalWorkTime = Convert.ToString(WorkTime);
                        // ApprovedStatus is copied from the request only on the end step.
                        timesheetDaily.ApprovedStatus = tSheetDaily.ApprovedStatus;
                    }
                    // IsError is written on every step, so a caller that leaves it unset
                    // overwrites any earlier value.
                    timesheetDaily.IsError = tSheetDaily.IsError;
                    int val = frontDB.CustomSaveChanges("Admin");
                    // True whenever the request carried an EndTime. After the end step the row is
                    // read back from the context to build the summary from the stored totals.
                    if (tSheetDaily.EndTime != null)
                    {
                        var timesheetclock = frontDB.TimesheetDailies.FirstOrDefault(ts => ts.ID == tSheetDaily.ID);
                        if (timesheetclock.TotalBreakTime != null)
                        {
                            // Total time adds the break back onto work time. With work "08:00:00"
                            // and break "00:30:00" the text reads "Total Time: 08:30:00, Total
                            // Break Time: 00:30:00, Total Work Time: 08:00:00".
                            retstring = string.Format("Total Time: {0}, Total Break Time: {1}, Total Work Time: {2}", TimeSpan.Parse(timesheetclock.TotalWorkTime) + TimeSpan.Parse(timesheetclock.TotalBreakTime)
                                , timesheetclock.TotalBreakTime,
                                timesheetclock.TotalWorkTime);
                        }
                        else
                        {
                            // Without a recorded break, total time equals work time and the break
                            // is shown as "00:00:00".
                            retstring = string.Format("Total Time: {0}, Total Break Time: {1}, Total Work Time: {2}", TimeSpan.Parse(timesheetclock.TotalWorkTime)
                                , "00:00:00",
                                timesheetclock.TotalWorkTime);

                        }
                    }
                    else
                    {
                        // Break steps give a plain "true", so the caller can tell the end step
                        // apart by the summary text.
                        retstring = "true";
                    }
                }
                else
                {
                    retstring = "false";
                }

            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("updateTimesheetDailyForApp", e);
                retstring = "false";
            }
            return retstring;
        }
        /// <summary>
        /// Purpose: Update Timesheet Daily IsCompleted
        /// </summary>
        /// <param name="woAsgId">Work Order AssignmentId</param>
        /// <param name="IsCompleted">True if a work is completed</param>
        public bool updateTimesheetDailyStatusForApp(int woAsgId,bool IsCompleted,string jtype)
        {
            try
            {
                
                // A jtype of "Work" matches rows by WorkOrderAssignmentID. Any other value,
                // including null, matches by MtAssignmentID, so the same ID value selects
                // different rows depending on jtype.
                var timesheetDailyList = frontDB.TimesheetDailies.Where(ts => jtype=="Work"? ts.WorkOrderAssignmentID == woAsgId: ts.MtAssignmentID == woAsgId).ToList();
                if (timesheetDailyList.Count > 0)
                {
                    foreach (var tSheet in timesheetDailyList)
                    {
                        // Re-reading by ID returns the tracked entity already loaded by the list
                        // query. Each row is saved separately, so if a later save throws, earlier
                        // rows keep the new flag and the call returns false.
                        var timesheetDaily = frontDB.TimesheetDailies.FirstOrDefault(ts => ts.ID== tSheet.ID);
                        timesheetDaily.IsCompleted = IsCompleted;
                        var val = frontDB.CustomSaveChanges("Admin");
                    }
                }
                // An assignment with no timesheets still returns true.
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }


        /// <summary>
        /// Purpose:  Create Timesheet Track
        /// </summary>
        /// <param name="wAssignId">Primary key of Work Order Assignment</param>
        public bool createTimesheetTrack(int wAssignId)
        {
            try
            {
                // Creating the row is left entirely to the stored procedure; the method reports
                // only whether the call threw.
                frontDB.sp_CreateTimesheetTrack(wAssignId);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Purpose:  Update Timesheet Track
        /// </summary>
        /// <param name="tSheetTrack">Timesheet Handling info from Web</param>
        public bool updateTimesheetTrack(TimesheetTrack tSheetTrack)
        {
            try
            {
                // Matches on WorkOrderAssignmentId and updates only the first row found.
                // ApprovedDate is stamped with server time, not taken from the request.
                TimesheetTrack timesheetTrack = frontDB.TimesheetTracks.FirstOrDefault(ts => ts.WorkOrderAssignmentId == tSheetTrack.WorkOrderAssignmentId);
                if (timesheetTrack != null)
                {
                    timesheetTrack.ApprovalStatus = tSheetTrack.ApprovalStatus;
                    timesheetTrack.ApprovedBy = tSheetTrack.ApprovedBy;
                    timesheetTrack.ApprovedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    int val = frontDB.CustomSaveChanges("Admin");
                    return true;
                }
                else
                {
                    // If no tracking row exists for the assignment, nothing is created and the
                    // method returns false.
                    return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Purpose:  Get Timesheet Track
        /// </summary>
        /// <returns>List of Timesheet Track</returns>
        public List<sp_GetTimesheetTrack_Result> getTimesheetTrackList()
        {
            try
            {
                // Lists every tracking row from the stored procedure, including its address
                // columns. All shaping happens in memory after the procedure returns, and a
                // failure is logged and gives an empty list.
                var timesheetTrack = frontDB.sp_GetTimesheetTrack().Select(tt => new
                {
                    TimeTrackId = tt.TimeTrackId,
                    WorkOrderAssignmentId = tt.WorkOrderAssignmentId,
                    MtAssignmentID = tt.MtAssignmentID,
                    UserId = tt.UserId,
                    UserName = tt.UserName,
                    WorkOrderNo = tt.WorkOrderNo,
                    TotalWorkTime = tt.TotalWorkTime,
                    ApprovalStatus = tt.ApprovalStatus,
                    JobNumber = tt.JobNumber,
                    StartTime = tt.StartTime,
                    EndTime = tt.EndTime,
                    TotalBreakTime = tt.TotalBreakTime,
                    DivisonId = tt.DivisionId,
                    IsCompleted = tt.IsCompleted,
                    AddressLine1 = tt.AddressLine1,
                    AddressLine2 = tt.AddressLine2,
                    AddressLine3 = tt.AddressLine3,
                    Town = tt.Town,
                    State = tt.State,
                    PostalCode = tt.PostalCode,
                    Description=tt.Description
                }).AsEnumerable().Select(x => new sp_GetTimesheetTrack_Result()
                {
                    TimeTrackId = x.TimeTrackId,
                    WorkOrderAssignmentId = x.WorkOrderAssignmentId,
                    MtAssignmentID = x.MtAssignmentID,
                    UserId = x.UserId,
                    UserName = x.UserName,
                    WorkOrderNo = x.WorkOrderNo,
                    TotalWorkTime = x.TotalWorkTime,
                    ApprovalStatus = x.ApprovalStatus,
                    JobNumber = x.JobNumber,
                    StartTime = x.StartTime,
                    EndTime = x.EndTime,
                    TotalBreakTime = x.TotalBreakTime,
                    DivisionId = x.DivisonId,
                    IsCompleted = x.IsCompleted,
                    AddressLine1 = !(string.IsNullOrEmpty(x.AddressLine1)||!x.AddressLine1.EndsWith(","))? x.AddressLine1: string.IsNullOrEmpty(x.AddressLine1)? x.AddressLine1 : x.AddressLine1 +  ", ",
                    AddressLine2 = !(string.IsNullOrEmpty(x.AddressLine2)|| !x.AddressLine2.EndsWith(",")) ? x.AddressLine2 : string.IsNullOrEmpty(x.AddressLine2)? x.AddressLine2 : x.AddressLine2 + ", ",
                    AddressLine3 = !(string.IsNullOrEmpty(x.AddressLine3) || !x.AddressLine3.EndsWith(",")) ? x.AddressLine3 : string.IsNullOrEmpty(x.AddressLine3) ? x.AddressLine3 : x.AddressLine3 + ", ",
                    Town = !(string.IsNullOrEmpty(x.Town) || !x.Town.EndsWith(",")) ? x.Town : string.IsNullOrEmpty(x.Town) ? x.Town : x.Town + ", ",
                    State = !(string.IsNullOrEmpty(x.State) || !x.State.EndsWith(",")) ? x.State : string.IsNullOrEmpty(x.State) ? x.State : x.State + ", ",
                    PostalCode = !(string.IsNullOrEmpty(x.PostalCode) || !x.PostalCode.EndsWith(",")) ? x.PostalCode : string.IsNullOrEmpty(x.PostalCode) ? x.PostalCode : x.PostalCode + ",",
                    Description = x.Description
                }).ToList();
                return timesheetTrack.ToList();
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getTimesheetTrack", e);
                return new List<sp_GetTimesheetTrack_Result>();
            }
        }


        /// <summary>
        /// Purpose: Get Filtered Timesheet Track
        /// </summary>
        /// <param name="userId">Login User Id</param>
        /// <param name="approvalStatus" >Approval Status -True or False or Select</param>
        /// <param name="weekStartDate">Selected Week Start Date</param>
        /// <param name="weekEndDate">Selected Week End Date</param>
        /// <param name="divisionId">Division Id</param>
        /// <param name="status">Status- Completed/ Not Completed</param>
        /// <returns>List of timesheet track</returns>
        public List<sp_GetTimesheetTrack_Result> getTimesheetTrackFilteredList(int userId, int approvalStatus, DateTime weekStartDate, DateTime weekEndDate, int divisionId, string status)
        {
            // Filters are applied in sequence on the in-memory result: approval status, week, the
            // caller's role, the chosen division and completion status. Each one runs only when
            // its argument is set, and each narrows the output of the one before.
            List<sp_GetTimesheetTrack_Result> resList = new List<sp_GetTimesheetTrack_Result>();
            // The caller's employee row decides the role filter below. This query sits outside the
            // try, so a database error here reaches the caller. A missing row leaves usrRole null,
            // and the role check then throws inside the try, which returns an empty list.
            EmployeeDetail usrRole = frontDB.EmployeeDetails.Select(usr => usr).Where(a => a.ID == userId).FirstOrDefault();
            try
            {
                resList = frontDB.sp_GetTimesheetTrack().Select(tt => new
                {
                    TimeTrackId = tt.TimeTrackId,
                    WorkOrderAssignmentId = tt.WorkOrderAssignmentId,
                    MtAssignmentID = tt.MtAssignmentID,
                    UserId = tt.UserId,
                    UserName = tt.UserName,
                    WorkOrderNo = tt.WorkOrderNo,
                    TotalWorkTime = tt.TotalWorkTime,
                    ApprovalStatus = tt.ApprovalStatus,
                    JobNumber = tt.JobNumber,
                    StartTime = tt.StartTime,
                    EndTime = tt.EndTime,
                    TotalBreakTime = tt.TotalBreakTime,
                    DivisonId = tt.DivisionId,
                    IsCompleted = tt.IsCompleted,
                    FromDate = tt.FromDate,
                    ToDate = tt.ToDate,
                    RateType = tt.RateType,
                    Rate = tt.Rate,
                    WorkOrderAssignmentStatus = tt.WorkOrderAssignmentStatus,
                    WoType = tt.WoType
                }).AsEnumerable().Select(x => new sp_GetTimesheetTrack_Result()
                {
                    TimeTrackId = x.TimeTrackId,
                    WorkOrderAssignmentId = x.WorkOrderAssignmentId,
                    MtAssignmentID = x.MtAssignmentID,
                    UserId = x.UserId,
                    UserName = x.UserName,
                    WorkOrderNo = x.WorkOrderNo,
                    TotalWorkTime = x.TotalWorkTime,
                    ApprovalStatus = x.ApprovalStatus,
                    JobNumber = x.JobNumber,
                    StartTime = x.StartTime,
                    EndTime = x.EndTime,
                    TotalBreakTime = x.TotalBreakTime,
                    DivisionId = x.DivisonId,
                    IsCompleted = x.IsCompleted,
                    FromDate = x.FromDate,
                    ToDate = x.ToDate,
                    RateType = x.RateType,
                    Rate = x.Rate,
                    WorkOrderAssignmentStatus = x.WorkOrderAssignmentStatus,
                    WoType = x.WoType
                }).Select(x=>
                {
                    // RateType 1 shows "Hourly", 2 shows "Fixed", and any other value, including
                    // null, shows "Boxed".
                    x.RateTypeText = x.RateType == 1 ? "Hourly" : x.RateType == 2 ? "Fixed" : "Boxed";
                    // Only Approved and Rejected get their own text; every other status, including
                    // null, reads "Pending".
                    x.ApprovalStatusText = x.ApprovalStatus == (int)Common.Common.StatusFilter.Approved ? "Approved" : x.ApprovalStatus == (int)Common.Common.StatusFilter.Rejected ? "Rejected" : "Pending";
                    return x;
                }).ToList();
                // Zero or a negative value means no approval filter.
                if (approvalStatus > 0)
                {
                    resList = resList.Where(a => a.ApprovalStatus == approvalStatus).ToList();

                }
                // DateTime.MinValue means no week was chosen. The range compares dates only and
                // includes both ends, so a row starting at 23:50 on weekEndDate is kept. Rows
                // without a StartTime are dropped whenever a week is set.
                if (weekStartDate != DateTime.MinValue)
                {
                    resList = resList.Where(a => a.StartTime != null && weekStartDate.Date <= a.StartTime.Value.Date && a.StartTime.Value.Date <= weekEndDate.Date).ToList();

                }

                //Add Admin Chceking
                if (usrRole.RoleId == (int)AppEnum.Role.Admin || usrRole.RoleId == (int)AppEnum.Role.Developer || usrRole.RoleId == (int)AppEnum.Role.Director)
                {
                    // Admin, Developer and Director users see every division when their own
                    // division is named "All", and otherwise only their own division. Roles not
                    // listed in either branch get no role filter at all.
                    Division div = frontDB.Divisions.Where(d => d.ID == usrRole.DivisionId).Select(div=>div).FirstOrDefault();
                    if (div.Name!="All")
                    { resList = resList.Where(d => d.DivisionId == usrRole.DivisionId).ToList(); }
                }
                else if (usrRole.RoleId == (int)AppEnum.Role.OperationManager || usrRole.RoleId == (int)AppEnum.Role.OperationAdmin)
                {
                    // Operation managers and operation admins are limited to their own division
                    // and also to rows where they themselves are the user.
                    List<int?> usrDivisionlist = frontDB.EmployeeDetails.Where(a => a.ID == userId).Select(usr => usr.DivisionId).ToList();
                    resList = resList.Where(d => usrDivisionlist.Contains(d.DivisionId)&& d.UserId==userId).ToList();

                }


                // Zero means no division was chosen, and choosing the division named "All" also
                // leaves the list unfiltered. This filter runs after the role filter, so it can
                // only narrow that result further.
                if (divisionId != 0)
                {
                    Division div = frontDB.Divisions.Where(d => d.ID == divisionId).Select(div => div).FirstOrDefault();
                    if (div.Name != "All")
                        resList = resList.Where(d => d.DivisionId == divisionId).ToList();
                }
                // Null, empty or "0" keeps everything, and "1" keeps completed rows. Any other
                // value keeps rows whose IsCompleted is false or null.
                if (!string.IsNullOrEmpty(status) && status != "0")
                {
                    if (status == "1")
                        resList = resList.Where(d => d.IsCompleted == true).ToList();
                    else
                        resList = resList.Where(d => d.IsCompleted == false || d.IsCompleted == null).ToList();

                }
                return resList.ToList();
            }
            catch (Exception e)
            {
                 LogHandling.ErrorLog("getTimesheetTrackFilteredList", e);
                return new List<sp_GetTimesheetTrack_Result>();
            }
        }



        /// <summary>
        /// Applies an edit to a timesheet's start, end and break, recomputes TotalWorkTime, saves,
        /// and logs a TimesheetEdited activity. Values in the request override stored ones only
        /// when they are set.
        /// </summary>
        public bool UpdateTimesheetDaily(int workOrderAssignmentId, TimesheetDaily tsheetDaily)
        {
            try
            {
                TimesheetDaily timesheetDaily = frontDB.TimesheetDailies.FirstOrDefault(ts => ts.ID == tsheetDaily.ID);
                WorkOrderAssignment workOrder = frontDB.WorkOrderAssignments.FirstOrDefault(ed => ed.ID == timesheetDaily.WorkOrderAssignmentID);
                if (timesheetDaily != null)
                {
                    // A null value in the request keeps the stored time. If both the request and
                    // the stored value are null, the cast throws and the method returns false.
                    var startTime = (tsheetDaily.StartTime == null) ? (DateTime)timesheetDaily.StartTime : (DateTime)tsheetDaily.StartTime;
                    var endTime = (tsheetDaily.EndTime == null) ? (DateTime)timesheetDaily.EndTime : (DateTime)tsheetDaily.EndTime;

                    var WorkTime = endTime.Subtract(startTime);
                    // A null or empty break in the request keeps the stored break.
                    if (!string.IsNullOrEmpty(tsheetDaily.TotalBreakTime))
                        timesheetDaily.TotalBreakTime = tsheetDaily.TotalBreakTime;
                    // Example: start 09:00, end 17:00 and break "00:45:00" give TotalWorkTime
                    // "07:15:00". With no break stored, "0" parses to zero and the full span
                    // counts as work.
                    var TotalWorkTime = WorkTime - TimeSpan.Parse(timesheetDaily.TotalBreakTime ?? "0");
                    timesheetDaily.StartTime = startTime;
                    timesheetDaily.EndTime = endTime;
                    timesheetDaily.TotalWorkTime = Convert.ToString(TotalWorkTime);
                    int val = frontDB.CustomSaveChanges("Admin");

                   
                    // The activity is logged after the save, under the timesheet's owner rather
                    // than the editor. A timesheet without a work order assignment is logged
                    // against work order 0.
                    ActivityTracker activityTracker = new ActivityTracker();
                    activityTracker.ActivityCatID = (int)Common.Common.ActivityCategories.TimesheetEdited;
                    activityTracker.Desription = "Maintenance Activity Submitted";
                    activityTracker.UserID = timesheetDaily.UserId;
                    activityTracker.WorkorderID = (workOrder != null) ? workOrder.WorkOrderId : 0;
                    activityTracker.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    activityCModel.createActivityTracker(activityTracker);

                    return true;

                }
                else
                { return false; }
            }
            catch (Exception e)
            {
                return false;
            }


        }

        /// <summary>
        /// Sets the approval status and approver from the request, stamps the approval date with
        /// server time, saves, and then logs the decision as an activity.
        /// </summary>
        public bool ApproveRejectTimesheet(TimesheetDaily tsheetDaily)
        {
            try
            {
                TimesheetDaily timesheetDaily = frontDB.TimesheetDailies.FirstOrDefault(ts => ts.ID == tsheetDaily.ID);
                WorkOrderAssignment workOrder = null;
                MaintenanceAssignment mtassignment = null;
                if (timesheetDaily != null)
                {
                    // A timesheet linked to a work order assignment takes its work order from
                    // there; otherwise the maintenance assignment supplies it.
                    if(timesheetDaily.WorkOrderAssignmentID != null)
                    {
                        workOrder = frontDB.WorkOrderAssignments.FirstOrDefault(ed => ed.ID == timesheetDaily.WorkOrderAssignmentID);
                    }
                    else
                    {
                        mtassignment = frontDB.MaintenanceAssignments.FirstOrDefault(ed => ed.ID == timesheetDaily.MtAssignmentID);
                    }
                    timesheetDaily.ApprovedStatus = tsheetDaily.ApprovedStatus;
                    timesheetDaily.ApprovedBy = tsheetDaily.ApprovedBy;
                    timesheetDaily.ApprovedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    int val = frontDB.CustomSaveChanges("Admin");

                    ActivityTracker activityTracker = new ActivityTracker();
                    // Only the Approved status logs TimesheetApproved; every other status logs
                    // TimesheetRejected.
                    if(tsheetDaily.ApprovedStatus == (int)Common.Common.StatusFilter.Approved)
                    {
                        activityTracker.ActivityCatID = (int)Common.Common.ActivityCategories.TimesheetApproved;
                    }
                    else
                    {
                        activityTracker.ActivityCatID = (int)Common.Common.ActivityCategories.TimesheetRejected;
                    }
                    activityTracker.Desription = "Maintenance Activity Submitted";
                    // The activity entry is recorded under the approver, not the timesheet owner.
                    activityTracker.UserID = (int)tsheetDaily.ApprovedBy;
                    activityTracker.WorkorderID = (workOrder!=null)?workOrder.WorkOrderId : mtassignment.WorkOrderId;
                    activityTracker.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    activityCModel.createActivityTracker(activityTracker);
                    return true;

                }
                else
                { return false; }
            }
            catch (Exception e)
            {
                return false;
            }


        }

        /// <summary>
        /// Finds the user's open timesheet, one with no EndTime, on the given assignment; jtype
        /// chooses the assignment column as in updateTimesheetDailyStatusForApp. The result is
        /// never null: when no timesheet is open, an empty TimesheetDaily with ID 0 comes back.
        /// </summary>
        public TimesheetDaily GetTimesheetByWorkOrderAssID(int WorkOrderAssignmentID, int UserId, string jtype)
        {
            TimesheetDaily t = new TimesheetDaily();
            try
            {
                t = frontDB.TimesheetDailies.Where(m => (jtype == "Work" ? m.WorkOrderAssignmentID == WorkOrderAssignmentID : m.MtAssignmentID == WorkOrderAssignmentID) && m.UserId == UserId && m.EndTime == null).FirstOrDefault();
                if (t == null)
                {
                    t = new TimesheetDaily();
                    return t;
                }
                else
                {
                    // InProgress is set to true when the same user has another open timesheet on a
                    // different assignment. The flag is set on the tracked entity, so a later save
                    // through frontDB in this instance would store it.
                    List<TimesheetDaily> tL = frontDB.TimesheetDailies.Where(m =>
                    ((jtype == "Work" ? m.WorkOrderAssignmentID != WorkOrderAssignmentID : m.MtAssignmentID != WorkOrderAssignmentID) && m.UserId == UserId && m.EndTime == null))
                        .ToList();
                    if (tL.Count > 0)
                        t.InProgress = true;
                    else
                        t.InProgress = false;
                }
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("GetTimesheetByWorkOrderAssID", e);
            }

            return t;
        }
        /// <summary>
        /// Returns true when the user has no open timesheet. Otherwise it returns whether the first
        /// open one belongs to woMtID, matched by WorkOrderAssignmentID for "Work" and by
        /// MtAssignmentID for any other type. Errors return false.
        /// </summary>
        public bool getCurrentStartTimesheet(int userID, int woMtID, string type)
        {
            try
            {
                var timesheet = frontDB.TimesheetDailies.Where(ts => ts.UserId == userID && ts.StartTime != null
               && ts.EndTime == null);
                if (timesheet.Count() > 0)
                {
                    if (type == "Work")
                    {
                        return timesheet.First().WorkOrderAssignmentID == woMtID;
                    }
                    else
                    {
                        return timesheet.First().MtAssignmentID == woMtID;
                    }

                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getCurrentStartTimesheet", e);
                return false;
            }


        }

        public List<TimesheetDaily> getTimesheetListByWorkOrderAssID(int workOrderAssignmentID, int userId, string jtype)
        {
            List<TimesheetDaily> tSheets = new List<TimesheetDaily>();
            try
            {
                // Returns all of the user's timesheets on the assignment, open and closed, built
                // through the same anonymous-type projection as getTimesheetDaily. Totals and
                // approval fields are not copied and stay at their defaults.
                var timesheet = frontDB.TimesheetDailies.Where(ts =>(jtype=="Work"? ts.WorkOrderAssignmentID == workOrderAssignmentID: ts.MtAssignmentID == workOrderAssignmentID)&& ts.UserId == userId).Select(ts => new
                {
                    ID= ts.ID,
                    WorkOrderAssignmentID = ts.WorkOrderAssignmentID,
                    UserId = ts.UserId,
                    StartTime = ts.StartTime,
                    EndTime = ts.EndTime,
                    BreakStartTime = ts.BreakStartTime,
                    BreakEndTime = ts.BreakEndTime,
                    StartLat = ts.StartLat,
                    StartLong = ts.StartLong,
                    EndLat = ts.EndLat,
                    EndLong = ts.EndLong,
                    StartBreakLat = ts.StartBreakLat,
                    StartBreakLong = ts.StartBreakLong,
                    EndBreakLat = ts.EndBreakLat,
                    EndBreakLong = ts.EndBreakLong,
                    InProgress = ts.InProgress,
                    IsCompleted=ts.IsCompleted,
                    MtAssignmentID = ts.MtAssignmentID
                }).AsEnumerable().Select(x => new TimesheetDaily()
                {
                    ID = x.ID,
                    WorkOrderAssignmentID = x.WorkOrderAssignmentID,
                    UserId = x.UserId,
                    StartTime = x.StartTime,
                    EndTime = x.EndTime,
                    BreakStartTime = x.BreakStartTime,
                    BreakEndTime = x.BreakEndTime,
                    StartLat = x.StartLat,
                    StartLong = x.StartLong,
                    EndLat = x.EndLat,
                    EndLong = x.EndLong,
                    StartBreakLat = x.StartBreakLat,
                    StartBreakLong = x.StartBreakLong,
                    EndBreakLat = x.EndBreakLat,
                    EndBreakLong = x.EndBreakLong,
                    InProgress = x.InProgress,
                    IsCompleted = x.IsCompleted,
                    MtAssignmentID = x.MtAssignmentID,
                })
                    .ToList()
                 .OrderByDescending(t => t.ID);
                // The list was sorted by ID in descending order in memory, so the newest row comes
                // first.
                return timesheet.ToList();
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getTimesheetListByWorkOrderAssID", e);
                // Unlike the other list reads, a failure here returns null rather than an empty
                // list.
                return null;
            }

        }

        /// <summary>
        /// Saves the caller's entity as it is, so StartTime and every other field come from the
        /// request. Unlike createTimesheetDaily, no server time is stamped and no start activity is
        /// logged.
        /// </summary>
        public bool AddTimesheetStartTime(TimesheetDaily Tsd)
        {
            try
            {
                frontDB.TimesheetDailies.Add(Tsd);
                frontDB.CustomSaveChanges("Admin");
                return true;
            }
            catch (Exception e)
            {
                return false;
            }




        }

        /// <summary>
        /// Update Timesheet Daily with Break Start Time and Break End Time
        /// </summary>
        public bool UpdateTimesheetTime(TimesheetDaily Tsd)
        {
            try
            {
                // Handles one event per call, checked in the order break start, break end, end.
                // The times are taken from the request as sent, and no break or work totals are
                // computed here.
                TimesheetDaily Ts = frontDB.TimesheetDailies.Where(ts => ts.ID == Tsd.ID).FirstOrDefault();
                if (Ts != null)
                {
                    if (Tsd.BreakStartTime != null)
                    {
                        Ts.BreakStartTime = Tsd.BreakStartTime;
                        Ts.StartBreakLat = Tsd.StartBreakLat;
                        Ts.StartBreakLong = Tsd.StartBreakLong;
                    }
                    else if (Tsd.BreakEndTime != null)
                    {
                        Ts.BreakEndTime = Tsd.BreakEndTime;
                        Ts.EndBreakLat = Tsd.EndBreakLat;
                        Ts.EndBreakLong = Tsd.EndBreakLong;
                    }
                    else
                    {
                        // With neither break field set, this branch writes EndTime, EndLat and
                        // EndLong even if they are null, so a request carrying none of the three
                        // times clears an earlier end time.
                        Ts.EndTime = Tsd.EndTime;
                        Ts.EndLat = Tsd.EndLat;
                        Ts.EndLong = Tsd.EndLong;
                    }



                    frontDB.CustomSaveChanges("Admin");
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Purpose: To get Role based time sheet of a particular User
        /// </summary>
        /// <returns>Hours</returns>
        public decimal getRoleBasedTimeSheetHours(int userID)
        {
            try
            {
                // The procedure yields nullable decimals. An empty result or a null first value
                // makes .Value throw, and that is logged and returned as 0, the same as a database
                // error.
                var hrs = frontDB.sp_GetRoleBasedTimeSheetHours(userID)
                      .Select(ts => ts);
                var hours = hrs.FirstOrDefault();
                return hours.Value;
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getAllEmployee", e);
                return 0;
            }
        }
    }
}
