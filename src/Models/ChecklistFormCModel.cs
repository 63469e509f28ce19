/*
 * Manages checklist forms, their numbered versions and ordered tasks, and their use on work
 * orders, all through one shared database context, frontDB, with each change committed at once
 * through CustomSaveChanges("Admin"). A new form starts with version 1, not marked as latest.
 * Tasks added while the newest version is unmarked go straight into that version. Once
 * CreateCheckListForm's update path marks the version whose number equals the version count, the
 * next added task copies that version's tasks into a new unmarked version.
 * getChecklistFormForWODone assigns to a work order only forms with status 1 and a version marked
 * latest, creating missing assignment rows before reading them back through a stored procedure,
 * and users' task answers and document records are then stored against those assignments and work
 * orders. Every method catches exceptions and turns them into a plain result (an empty list, null,
 * false, 0 or -1), some logging the exception and some not.
 */
using SelreNor.WebAPI.DBModel;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace SelreNor.WebAPI.Models
{
    public class ChecklistFormCModel
    {
        /// <summary>
        /// Every method reads and writes through this single context instance, and each write is
        /// committed immediately rather than batched at the end of a method.
        /// </summary>
        SelreNorDBEntities frontDB = new SelreNorDBEntities();
        ActivityCModel activityCModel = new ActivityCModel();
        Common.Common common = new Common.Common();
        WorkOrderCModel workOrderCModel = new WorkOrderCModel();

        /// <summary>
        /// Returns every row of sp_GetChecklistForm as new objects carrying the eight listed
        /// fields. Any exception is logged under "getChecklistFormList" and an empty list comes
        /// back, so callers cannot tell a failure from having no forms.
        /// </summary>
        public List<SelreNor.WebAPI.DBModel.sp_GetChecklistForm_Result> GetChecklistFormList()
        {
            try
            {
                // The anonymous projection picks the columns, and after AsEnumerable the copy into
                // sp_GetChecklistForm_Result runs in memory, producing fresh instances rather than
                // the objects the procedure call yielded.
                List<SelreNor.WebAPI.DBModel.sp_GetChecklistForm_Result> resultList = (from tt in frontDB.sp_GetChecklistForm()
                                                                                       select new
                                                                                       {
                                                                                           ID = tt.ID,
                                                                                           FormName = tt.FormName,
                                                                                           FormDescription = tt.FormDescription,
                                                                                           LastUpdated = tt.LastUpdated,
                                                                                           UpdatedBy = tt.UpdatedBy,
                                                                                           Status = tt.Status,
                                                                                           WorkOrderID = tt.WorkOrderID,
                                                                                           WorkOrderNo = tt.WorkOrderNo,
                                                                                       }).AsEnumerable().Select(x => new SelreNor.WebAPI.DBModel.sp_GetChecklistForm_Result
                                                                                       {
                                                                                           ID = x.ID,
                                                                                           FormName = x.FormName,
                                                                                           FormDescription = x.FormDescription,
                                                                                           LastUpdated = x.LastUpdated,
                                                                                           UpdatedBy = x.UpdatedBy,
                                                                                           Status = x.Status,
                                                                                           WorkOrderID = x.WorkOrderID,
                                                                                           WorkOrderNo = x.WorkOrderNo,
                                                                                       }).ToList();
                return resultList;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getChecklistFormList", ex);
                return new List<sp_GetChecklistForm_Result>();
            }
        }

        /// <summary>
        /// Returns the forms whose ID equals checklistFormId as a list. An unknown ID gives an
        /// empty list, and an exception is logged and also gives an empty list.
        /// </summary>
        public List<SelreNor.WebAPI.DBModel.ChecklistForm> GetCheckListFormByID(int checklistFormId)
        {
            try
            {
                // Only the listed columns are read from the database; the ChecklistForm objects
                // are then created with new in memory, so they are not tracked by frontDB and
                // changing them saves nothing.
                List<SelreNor.WebAPI.DBModel.ChecklistForm> resultList = (from tt in frontDB.ChecklistForms.Where(a => a.ID == checklistFormId)
                                                                          select new
                                                                          {
                                                                              ID = tt.ID,
                                                                              FormName = tt.FormName,
                                                                              Description = tt.Description,
                                                                              WorkOrderID = tt.WorkOrderID,
                                                                              LastUpdated = tt.LastUpdated,
                                                                              UpdatedBy = tt.UpdatedBy,
                                                                              Status = tt.Status,
                                                                              WorkOrderNo = tt.WorkOrderNo,
                                                                          }).AsEnumerable().Select(x => new SelreNor.WebAPI.DBModel.ChecklistForm
                                                                          {
                                                                              ID = x.ID,
                                                                              FormName = x.FormName,
                                                                              Description = x.Description,
                                                                              WorkOrderID = x.WorkOrderID,
                                                                              LastUpdated = x.LastUpdated,
                                                                              UpdatedBy = x.UpdatedBy,
                                                                              Status = x.Status,
                                                                              WorkOrderNo = x.WorkOrderNo,
                                                                          }).ToList();
                return resultList;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("GetCheckListFormByID", ex);
                return new List<ChecklistForm>();
            }
        }

        /// <summary>
        /// Reports the outcome through its return value. A model ID above 0 updates that form and
        /// returns 0. An ID of 0 or less inserts a new form plus its version 1 and returns the new
        /// ID. Any exception, including an unknown ID on update, returns -1 without logging.
        /// </summary>
        public int CreateCheckListForm(SelreNor.WebAPI.DBModel.ChecklistForm checklistFormModel)
        {
            try
            {
                SelreNor.WebAPI.DBModel.ChecklistForm checklistForm = new SelreNor.WebAPI.DBModel.ChecklistForm();
                SelreNor.WebAPI.DBModel.ChecklistFormVersion chkFrmVer = new SelreNor.WebAPI.DBModel.ChecklistFormVersion();
                // Update path: First throws when no form has this ID, and the catch turns that
                // into -1.
                if (checklistFormModel.ID > 0)
                {
                    checklistForm = frontDB.ChecklistForms.First(a => a.ID == checklistFormModel.ID);
                    checklistForm.FormName = checklistFormModel.FormName;
                    checklistForm.Description = checklistFormModel.Description;
                    checklistForm.WorkOrderID = checklistFormModel.WorkOrderID;
                    // Every timestamp written by this class comes from GetCurrentAESTDateTime
                    // applied to DateTime.UtcNow.
                    checklistForm.LastUpdated = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    checklistForm.UpdatedBy = checklistFormModel.UpdatedBy;
                    checklistForm.Status = checklistFormModel.Status;
                    // The form's fields are committed before any version is touched, so a failure
                    // in the version loop below leaves the form change saved while the method
                    // returns -1.
                    frontDB.CustomSaveChanges("Admin");

                    //Mark only the highest version as latest
                    List<ChecklistFormVersion> chkFrmVerList = frontDB.ChecklistFormVersions.Where(a => a.ChecklistFormID == checklistFormModel.ID).OrderByDescending(a => a.CreatedDate).ToList();
                    // Each version is flagged by comparing its VersionNo with the number of
                    // versions the form has. With versions 1, 2 and 3 the count is 3, so only
                    // version 3 gets IsLatest true and versions 1 and 2 get false. The match
                    // therefore depends on the numbers running from 1 up to the count.
                    foreach (ChecklistFormVersion item in chkFrmVerList)
                    {
                        // Each version is looked up again by ID and saved inside the loop, so
                        // every version row is written as a separate save.
                        chkFrmVer = frontDB.ChecklistFormVersions.First(a => a.ID == item.ID);
                        if (item.VersionNo == chkFrmVerList.Count()) // only latest
                            chkFrmVer.IsLatest = true;
                        else
                            chkFrmVer.IsLatest = false;
                        // Every version of the form, marked or not, has its modified date and
                        // modifier refreshed on each form update.
                        chkFrmVer.ModifiedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                        chkFrmVer.ModifiedBy = checklistFormModel.UpdatedBy;
                        frontDB.CustomSaveChanges("Admin");
                    }
                    // The update path returns 0 rather than the form's ID, so callers must keep
                    // the ID they sent.
                    return 0;
                }
                else
                {
                    // Insert path: the caller's values go onto the fresh object created above, and
                    // the database assigns its ID during the save.
                    checklistForm.FormName = checklistFormModel.FormName;
                    checklistForm.Description = checklistFormModel.Description;
                    checklistForm.WorkOrderID = checklistFormModel.WorkOrderID;
                    checklistForm.LastUpdated = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                    checklistForm.UpdatedBy = checklistFormModel.UpdatedBy;
                    checklistForm.Status = checklistFormModel.Status;
                    frontDB.ChecklistForms.Add(checklistForm);
                    frontDB.CustomSaveChanges("Admin");

                    // After the save the generated ID is on checklistForm. The first version row
                    // is written only when that ID is above 0; it is numbered 1 and left unmarked,
                    // so CreateNewTask adds tasks into it directly until an update of the form
                    // marks it.
                    if (checklistForm.ID > 0)
                    {
                        //insert Checklist form in Versioning table
                        frontDB.ChecklistFormVersions.Add(new SelreNor.WebAPI.DBModel.ChecklistFormVersion
                        {
                            ChecklistFormID = checklistForm.ID,
                            VersionNo = 1,
                            CreatedBy = checklistFormModel.UpdatedBy,
                            CreatedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow),
                            IsLatest = false
                        });

                        frontDB.CustomSaveChanges("Admin");
                    }
                    // Returns the new ID. If the version insert above throws instead, the form row
                    // is already saved but the catch returns -1.
                    return checklistForm.ID;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Changes only the status, updater and update time of an existing form. Returns true after
        /// the save and false on any exception, including no form with that ID.
        /// </summary>
        public bool updateCheckListFormStatus(SelreNor.WebAPI.DBModel.ChecklistForm checklistFormModel)
        {
            try
            {
                SelreNor.WebAPI.DBModel.ChecklistForm checklistForm = new SelreNor.WebAPI.DBModel.ChecklistForm();
                // First rather than FirstOrDefault makes a missing form throw, which lands in the
                // catch and returns false.
                checklistForm = frontDB.ChecklistForms.First(a => a.ID == checklistFormModel.ID);
                checklistForm.LastUpdated = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                checklistForm.UpdatedBy = checklistFormModel.UpdatedBy;
                checklistForm.Status = checklistFormModel.Status;
                frontDB.CustomSaveChanges("Admin");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //Check if the CheckList FormName is already exists in database      
        public bool checkChkListFormListExist(string formName, int frmID)
        {
            // Returns true when no other form has this name and false when one does. When frmID is
            // above 0 that form itself is left out of the search, so an edit that keeps its own
            // name gets true. An exception also yields true.
            try
            {
                sp_GetChecklistForm_Result reslt = null;

                // Example: editing form 5 named "Pump" where only form 5 has that name finds
                // nothing once ID 5 is excluded, so the result is true. A new form (frmID 0) named
                // "Pump" finds form 5 and gets false.
                if (frmID > 0)
                {
                    reslt = frontDB.sp_GetChecklistForm().Where(chk => chk.FormName == formName && chk.ID != frmID).FirstOrDefault();
                }
                else
                {
                    reslt = frontDB.sp_GetChecklistForm().Where(chk => chk.FormName == formName).FirstOrDefault();
                }

                if (reslt != null)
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
        /// Adds one task to a form and returns 1, or 0 on any exception with nothing logged. The
        /// form's newest version by CreatedDate decides the path. If that version is marked latest,
        /// its tasks are copied into a new version numbered one higher and the new task is appended
        /// there. Otherwise the task goes straight into that version.
        /// </summary>
        public int CreateNewTask(ChecklistFormVersionTask checklistFormVersionTaskModel, int chklistformId, int userId)
        {
            try
            {
                SelreNor.WebAPI.DBModel.ChecklistForm checklistForm = new SelreNor.WebAPI.DBModel.ChecklistForm();

                SelreNor.WebAPI.DBModel.ChecklistFormVersion checklistFormVersion = new SelreNor.WebAPI.DBModel.ChecklistFormVersion();

                SelreNor.WebAPI.DBModel.ChecklistFormVersionTask newCheklistFormVerTask = new SelreNor.WebAPI.DBModel.ChecklistFormVersionTask();
                int newCheklistFormVerID = 0, newChecklistFormVrsIDTaskOrder = 0;
                // When the form has no version rows, FirstOrDefault below gives null and reading
                // its IsLatest throws, so the method returns 0 without adding a task.
                var checkLatestVersionFormID = frontDB.ChecklistFormVersions.Where(a => a.ChecklistFormID == chklistformId).ToList(); //get task versions
                if (checkLatestVersionFormID != null)
                {
                    checklistFormVersion = checkLatestVersionFormID.OrderByDescending(a => a.CreatedDate).FirstOrDefault();
                    // Any IsLatest other than true takes the else path. A version marked latest is
                    // left unchanged here; the work happens on a copy instead.
                    if (checklistFormVersion.IsLatest == true)
                    {
                        List<ChecklistFormVersionTask> getLatestVersionLists = frontDB.ChecklistFormVersionTasks.Where(a => a.ChecklistFormVersionID == checklistFormVersion.ID).ToList(); //get task versions

                        // The new version is saved at once so its generated ID exists before the
                        // copied tasks reference it. It starts unmarked, so the older version
                        // keeps IsLatest true until the form is updated through
                        // CreateCheckListForm.
                        SelreNor.WebAPI.DBModel.ChecklistFormVersion newChecklistFormVersion = frontDB.ChecklistFormVersions.Add(new SelreNor.WebAPI.DBModel.ChecklistFormVersion
                        {
                            ChecklistFormID = chklistformId,
                            VersionNo = checklistFormVersion.VersionNo + 1,
                            CreatedBy = userId,
                            CreatedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow),
                            IsLatest = false
                        }).Entity;
                        frontDB.CustomSaveChanges("Admin");

                        newCheklistFormVerID = newChecklistFormVersion.ID;

                        //add new task on versioned
                        foreach (var item in getLatestVersionLists.OrderBy(a => a.TaskOrder))
                        {
                            // Tasks are copied in ascending TaskOrder and keep their original
                            // order values. The assignment inside the initializer leaves
                            // newChecklistFormVrsIDTaskOrder holding the last copied order, which
                            // is the highest. With orders 1, 2 and 4 the copies keep 1, 2 and 4.
                            // Each copy is saved separately.
                            newCheklistFormVerTask = frontDB.ChecklistFormVersionTasks.Add(new SelreNor.WebAPI.DBModel.ChecklistFormVersionTask
                            {
                                ChecklistFormVersionID = newCheklistFormVerID,
                                Task = item.Task,
                                TaskOrder = newChecklistFormVrsIDTaskOrder = item.TaskOrder
                            }).Entity;
                            frontDB.CustomSaveChanges("Admin");
                        }

                        //Add new task when crate new version
                        newCheklistFormVerTask = frontDB.ChecklistFormVersionTasks.Add(new SelreNor.WebAPI.DBModel.ChecklistFormVersionTask
                        {
                            ChecklistFormVersionID = newCheklistFormVerID,
                            Task = checklistFormVersionTaskModel.Task,
                            TaskOrder = newChecklistFormVrsIDTaskOrder + 1
                        }).Entity;
                        // The new task takes the highest copied order plus 1, so orders 1, 2 and 4
                        // give 5. With no tasks to copy the counter stays 0 and the new task gets
                        // order 1.
                        frontDB.CustomSaveChanges("Admin");
                    }
                    else
                    {
                        // Unmarked path: no new version is created and existing tasks stay as they
                        // are; only the new task is added to the newest version.
                        List<ChecklistFormVersionTask> getLatestVersionLists = frontDB.ChecklistFormVersionTasks.Where(a => a.ChecklistFormVersionID == checklistFormVersion.ID).ToList(); //get task versions
                        int newChklFrmVerTaskID = 0;
                        if (getLatestVersionLists.Count() > 0)
                        {
                            // Order here follows the highest existing order, so it stays unique
                            // after tasks were deleted from the middle.
                            newChklFrmVerTaskID = getLatestVersionLists.Max(a => a.TaskOrder) + 1;
                        }
                        else
                        {
                            // The first task of an empty version gets order 1.
                            newChklFrmVerTaskID = 1;
                        }

                        newCheklistFormVerTask = frontDB.ChecklistFormVersionTasks.Add(new SelreNor.WebAPI.DBModel.ChecklistFormVersionTask
                        {
                            ChecklistFormVersionID = checklistFormVersion.ID,
                            Task = checklistFormVersionTaskModel.Task,
                            TaskOrder = newChklFrmVerTaskID
                        }).Entity;
                        frontDB.CustomSaveChanges("Admin");
                    }
                }
                // Both paths end here with 1 once the task row is saved.
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the tasks of the form's newest version by CreatedDate, which may be an unmarked
        /// version rather than the one marked latest. A form with no version rows gives null, while
        /// an exception is logged and gives an empty list, so callers must handle both.
        /// </summary>
        public List<SelreNor.WebAPI.DBModel.ChecklistFormVersionTask> GetTasksByFormID(int checklistFormId)
        {
            SelreNor.WebAPI.DBModel.ChecklistFormVersion checklistFormVersion = new SelreNor.WebAPI.DBModel.ChecklistFormVersion();

            try
            {
                List<ChecklistFormVersion> checkLatestVersionFormID = frontDB.ChecklistFormVersions.Where(a => a.ChecklistFormID == checklistFormId).ToList(); //get task versions
                if (checkLatestVersionFormID.Count() > 0)
                {
                    checklistFormVersion = checkLatestVersionFormID.OrderByDescending(a => a.CreatedDate).FirstOrDefault();
                    // No OrderBy is applied, so tasks come back in whatever order the query yields
                    // rather than sorted by TaskOrder. The copies are built in memory after
                    // AsEnumerable and are not tracked by frontDB.
                    List<SelreNor.WebAPI.DBModel.ChecklistFormVersionTask> chkTskList = (from tt in frontDB.ChecklistFormVersionTasks.Where(a => a.ChecklistFormVersionID == checklistFormVersion.ID)
                                                                                         select new
                                                                                    {
                                                                                        ID = tt.ID,
                                                                                        ChecklistFormVersionID = tt.ChecklistFormVersionID,
                                                                                        Task = tt.Task,
                                                                                        TaskOrder = tt.TaskOrder
                                                                                    }).AsEnumerable().Select(x => new SelreNor.WebAPI.DBModel.ChecklistFormVersionTask
                                                                                    {
                                                                                        ID = x.ID,
                                                                                        ChecklistFormVersionID = x.ChecklistFormVersionID,
                                                                                        Task = x.Task,
                                                                                        TaskOrder = x.TaskOrder
                                                                                    }).ToList();
                    return chkTskList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("GetTasksByFormID", ex);
                return new List<ChecklistFormVersionTask>();
            }
        }

        //Delete task from database
        public bool deleteCheckListFormTask(int taskId)
        {
            // Removes one task row by its ID and returns true whether or not the row existed; only
            // an exception returns false. The remaining tasks keep their TaskOrder values, so gaps
            // can appear, which CreateNewTask handles by numbering from the maximum.
            bool status = false;
            try
            {
                SelreNor.WebAPI.DBModel.ChecklistFormVersionTask checklistFormResult = frontDB.ChecklistFormVersionTasks.Where(ed => ed.ID == taskId).FirstOrDefault();
                if (checklistFormResult != null)
                {
                    frontDB.ChecklistFormVersionTasks.Remove(checklistFormResult);
                    frontDB.CustomSaveChanges("Admin");
                }
                status = true;
                return status;
            }
            catch (Exception)
            {
                status = false;
                return status;
            }
        }

        /// <summary>
        /// Returns the rows of sp_GetChecklistFormWorkOrderAssignment for one work order, copied in
        /// memory into fresh result objects with six fields. Any exception is logged and gives an
        /// empty list.
        /// </summary>
        public List<SelreNor.WebAPI.DBModel.sp_GetChecklistFormWorkOrderAssignment_Result> getChecklistFormWorkOrderAssignment(long workOrdID)
        {
            try
            {
                List<SelreNor.WebAPI.DBModel.sp_GetChecklistFormWorkOrderAssignment_Result> resultList = (from chF in frontDB.sp_GetChecklistFormWorkOrderAssignment(workOrdID) 
                                                                                                         select new
                                                                                    {
                                                                                        ID = chF.ID,
                                                                                        FormName = chF.FormName,
                                                                                        Status = chF.Status,
                                                                                        SubmitedDate = chF.SubmitedDate,
                                                                                        UserName = chF.UserName,
                                                                                        UserID = chF.UserID
                                                                                    }).AsEnumerable().Select(x => new SelreNor.WebAPI.DBModel.sp_GetChecklistFormWorkOrderAssignment_Result
                                                                                    {
                                                                                        ID = x.ID,
                                                                                        FormName = x.FormName,
                                                                                        Status = x.Status,
                                                                                        SubmitedDate = x.SubmitedDate,
                                                                                        UserName = x.UserName,
                                                                                        UserID = x.UserID
                                                                                    }).ToList();
                return resultList;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getChecklistFormWorkOrderAssignment", ex);
                return new List<sp_GetChecklistFormWorkOrderAssignment_Result>();
            }
        }

        /// <summary>
        /// Returns per-task answer rows from sp_GetChecklistFormWOAssignmentTaskAnswer, passing
        /// work order, form and user to the procedure in that order. Any exception is logged and
        /// gives an empty list.
        /// </summary>
        public List<SelreNor.WebAPI.DBModel.sp_GetChecklistFormWOAssignmentTaskAnswer_Result> getChecklistFormWOAssignmentTaskAnswer(int workOrdID, int chkFormID, int userID)
       {
            try
            {
                List<SelreNor.WebAPI.DBModel.sp_GetChecklistFormWOAssignmentTaskAnswer_Result> resultList = (from chF in frontDB.sp_GetChecklistFormWOAssignmentTaskAnswer(workOrdID, chkFormID, userID)
                                                                                                             select new
                                                                                    {
                                                                                        ID = chF.ID,
                                                                                        FormName = chF.FormName,
                                                                                        Status = chF.Status,
                                                                                        SubmitedDate = chF.SubmitedDate,
                                                                                        UserName = chF.UserName,
                                                                                        Task = chF.Task,
                                                                                        IsAnswer = chF.IsAnswer,
                                                                                        AnswerDate = chF.AnswerDate
                                                                                    }).AsEnumerable().Select(x => new SelreNor.WebAPI.DBModel.sp_GetChecklistFormWOAssignmentTaskAnswer_Result
                                                                                    {
                                                                                        ID = x.ID,
                                                                                        FormName = x.FormName,
                                                                                        Status = x.Status,
                                                                                        SubmitedDate = x.SubmitedDate,
                                                                                        UserName = x.UserName,
                                                                                        Task = x.Task,
                                                                                        IsAnswer = x.IsAnswer,
                                                                                        AnswerDate = x.AnswerDate
                                                                                    }).ToList();
                return resultList;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getChecklistFormWorkOrderAssignment", ex);
                return new List<sp_GetChecklistFormWOAssignmentTaskAnswer_Result>();
            }
        }

        //Create ChecklistFormWorkOrderAssignment
        public bool createChecklistFormWorkOrderAssignment(List<SelreNor.WebAPI.DBModel.ChecklistFormWorkOrderAssignment> chkFrmWOList)
        {
            // Creates an assignment row for each work order and form pair in the list that has
            // none yet, so repeated calls with the same list add nothing. Returns true when the
            // loop finishes and false on any exception, including a null list.
            try
            {
                foreach (var chkFrmWO in chkFrmWOList)
                {
                    // The duplicate check looks only at work order and form, not at the version.
                    // An existing assignment therefore keeps the version it was created with, even
                    // after a newer version of the form is marked latest.
                    var getChkFrmWO = frontDB.ChecklistFormWorkOrderAssignments.Where(chkAsg => chkAsg.WorkOrderID == chkFrmWO.WorkOrderID && chkAsg.ChecklistFormID == chkFrmWO.ChecklistFormID).FirstOrDefault();
                    if (getChkFrmWO == null)
                    {
                        // New rows copy the pair, the version ID and the IsLatest flag from the
                        // input item and take the current time as SubmitedDate.
                        SelreNor.WebAPI.DBModel.ChecklistFormWorkOrderAssignment insertChkFrmWOAssignmentData = new SelreNor.WebAPI.DBModel.ChecklistFormWorkOrderAssignment();
                        insertChkFrmWOAssignmentData.WorkOrderID = chkFrmWO.WorkOrderID;
                        insertChkFrmWOAssignmentData.ChecklistFormID = chkFrmWO.ChecklistFormID;
                        insertChkFrmWOAssignmentData.ChecklistFormVersionID = chkFrmWO.ChecklistFormVersionID;
                        insertChkFrmWOAssignmentData.SubmitedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                        insertChkFrmWOAssignmentData.IsLatest = chkFrmWO.IsLatest;
                        SelreNor.WebAPI.DBModel.ChecklistFormWorkOrderAssignment createChklFrmWO = frontDB.ChecklistFormWorkOrderAssignments.Add(insertChkFrmWOAssignmentData).Entity;
                        // Each row is saved inside the loop, so a later item in the same list with
                        // the same pair finds this row and is skipped. It also means a failure
                        // part way through leaves earlier rows written while the method returns
                        // false.
                        int i = frontDB.CustomSaveChanges("Admin");
                    }
                    
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Makes sure every qualifying form is assigned to the work order, then returns that work
        /// order's assignments as read back by sp_GetChecklistFormForWODone, including each
        /// assignment ID. A failed assignment step and any exception both give an empty list; only
        /// the exception is logged.
        /// </summary>
        public List<SelreNor.WebAPI.DBModel.sp_GetChecklistFormForWODone_Result> getChecklistFormForWODone(long workOrdID)
        {
            try
            {
                List<SelreNor.WebAPI.DBModel.ChecklistFormWorkOrderAssignment> chkFrmWoLst = null;
                // A form qualifies when its status is 1, it has a version marked latest, and it
                // belongs to this work order or to none. For work order 7, a form on 7 and a form
                // with no work order qualify, while a form on 9 does not. A form without a work
                // order is given 7 in the assignment built here.
                chkFrmWoLst = (from chkFrm in frontDB.ChecklistForms
                               join chkVrs in frontDB.ChecklistFormVersions on chkFrm.ID equals chkVrs.ChecklistFormID
                               where chkFrm.Status == 1 && chkVrs.IsLatest == true
                               && (chkFrm.WorkOrderID == workOrdID || chkFrm.WorkOrderID == null)
                               select new
                               {
                                   ChecklistFormID = chkFrm.ID,
                                   WorkOrderID = chkFrm.WorkOrderID,
                                   ChecklistFormVersionID = chkVrs.ID,
                                   IsLatest = chkVrs.IsLatest
                               }).AsEnumerable().Select(x => new SelreNor.WebAPI.DBModel.ChecklistFormWorkOrderAssignment
                                {
                                   ChecklistFormID = x.ChecklistFormID,
                                   WorkOrderID = x.WorkOrderID.HasValue ? x.WorkOrderID.Value : workOrdID,
                                   ChecklistFormVersionID = x.ChecklistFormVersionID,
                                   IsLatest = x.IsLatest
                               }).ToList();

                // Pairs already assigned are skipped, so calling this method again for the same
                // work order adds rows only for forms that have newly come to qualify.
                bool createChkFrmWO = createChecklistFormWorkOrderAssignment(chkFrmWoLst); //Create the checklistFormWorkorderAssignments

                if (createChkFrmWO)
                {
                    //Then retrive the save data to get the ID 
                    List<SelreNor.WebAPI.DBModel.sp_GetChecklistFormForWODone_Result> resultList = (from chF in frontDB.sp_GetChecklistFormForWODone(workOrdID)
                                                                                                    select new
                                                                                    {
                                                                                        ID = chF.ID,
                                                                                        FormName = chF.FormName,
                                                                                        CLFWOAssignmentID = chF.CLFWOAssignmentID,
                                                                                        Status = chF.Status
                                                                                    }).AsEnumerable().Select(x => new SelreNor.WebAPI.DBModel.sp_GetChecklistFormForWODone_Result
                                                                                    {
                                                                                        ID = x.ID,
                                                                                        FormName = x.FormName,
                                                                                        CLFWOAssignmentID = x.CLFWOAssignmentID,
                                                                                        Status = x.Status
                                                                                    }).ToList();
                    return resultList;
                }
                else
                {
                    return new List<sp_GetChecklistFormForWODone_Result>();
                }
                
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getChecklistFormForWODone", ex);
                return new List<sp_GetChecklistFormForWODone_Result>();
            }
        }

        /// <summary>
        /// Returns task rows with answers and comments from sp_GetChecklistFormTaskForWODone. The
        /// procedure receives form, user and work order in that order, which differs from the
        /// parameter order of getChecklistFormWOAssignmentTaskAnswer. Any exception is logged and
        /// gives an empty list.
        /// </summary>
        public List<SelreNor.WebAPI.DBModel.sp_GetChecklistFormTaskForWODone_Result> getChecklistFormTaskForWODone(int chkFromID, int userID, int workOrdID)
        {
            try
            {
                List<SelreNor.WebAPI.DBModel.sp_GetChecklistFormTaskForWODone_Result> resultList = (from chF in frontDB.sp_GetChecklistFormTaskForWODone(chkFromID, userID, workOrdID)
                                                                                                    select new
                                                                                   {
                                                                                       TaskIID = chF.TaskIID,
                                                                                       Task = chF.Task,
                                                                                       ChklistFormVersionID = chF.ChklistFormVersionID,
                                                                                       ChecklistFormWOAssignmentUserID = chF.ChecklistFormWOAssignmentUserID,
                                                                                       ChecklistFormUserTaskAnswerID = chF.ChecklistFormUserTaskAnswerID,
                                                                                       Comment = chF.Comment,
                                                                                       Status = chF.Status,
                                                                                       SubmitedDate = chF.SubmitedDate,
                                                                                       IsAnswer = chF.IsAnswer
                                                                                   }).AsEnumerable().Select(x => new SelreNor.WebAPI.DBModel.sp_GetChecklistFormTaskForWODone_Result
                                                                                   {
                                                                                       TaskIID = x.TaskIID,
                                                                                       Task = x.Task,
                                                                                       ChklistFormVersionID = x.ChklistFormVersionID,
                                                                                       ChecklistFormWOAssignmentUserID = x.ChecklistFormWOAssignmentUserID,
                                                                                       ChecklistFormUserTaskAnswerID = x.ChecklistFormUserTaskAnswerID,
                                                                                       Comment = x.Comment,
                                                                                       Status = x.Status,
                                                                                       SubmitedDate = x.SubmitedDate,
                                                                                       IsAnswer = x.IsAnswer
                                                                                   }).ToList();
                return resultList;
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getChecklistFormTaskForWODone", ex);
                return new List<sp_GetChecklistFormTaskForWODone_Result>();
            }
        }

        /// <summary>
        /// Saves a user's header row for an assignment and then that user's task answers. A header
        /// with an ID above 0 is updated, otherwise it is inserted; likewise, each answer with an
        /// ID above 0 is updated in place and any other answer is inserted. Returns true when all
        /// writes finish and false on any exception, with nothing logged.
        /// </summary>
        public bool CreateChecklistFormUserTaskAnswer(SelreNor.WebAPI.DBModel.ChecklistFormWOAssignmentUser chkUsers, List<SelreNor.WebAPI.DBModel.ChecklistFormUserTaskAnswer> taskAnswerList)
        {
            try
            {
                SelreNor.WebAPI.DBModel.ChecklistFormWOAssignmentUser checklistFormWOAssignmentUser = null;
                // A null header is allowed; in that case only the answers are written, and new
                // answers keep the header ID they already carry.
                if (chkUsers != null)
                {
                    if(chkUsers.ID > 0)
                    {
                        // FirstOrDefault returns null for an unknown ID, and setting a field on
                        // null throws, so the method returns false before any answer is written.
                        SelreNor.WebAPI.DBModel.ChecklistFormWOAssignmentUser currChecklistFormWOAssignmentUser = frontDB.ChecklistFormWOAssignmentUsers.Select(ch => ch).Where(ch => ch.ID == chkUsers.ID).FirstOrDefault();
                        currChecklistFormWOAssignmentUser.ChecklistFormWorkOrderAssignmentID = chkUsers.ChecklistFormWorkOrderAssignmentID;
                        currChecklistFormWOAssignmentUser.UserID = chkUsers.UserID;
                        currChecklistFormWOAssignmentUser.Comment = chkUsers.Comment;
                        currChecklistFormWOAssignmentUser.Status = chkUsers.Status;
                        // The submitted date is replaced with the current time on update as well
                        // as on insert.
                        currChecklistFormWOAssignmentUser.SubmitedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                        int i = frontDB.CustomSaveChanges("Admin");
                    }
                    else
                    {
                        SelreNor.WebAPI.DBModel.ChecklistFormWOAssignmentUser insertChckFrmAssignmnt = new SelreNor.WebAPI.DBModel.ChecklistFormWOAssignmentUser();
                        insertChckFrmAssignmnt.ChecklistFormWorkOrderAssignmentID = chkUsers.ChecklistFormWorkOrderAssignmentID;
                        insertChckFrmAssignmnt.UserID = chkUsers.UserID;
                        insertChckFrmAssignmnt.Comment = chkUsers.Comment;
                        insertChckFrmAssignmnt.Status = chkUsers.Status;
                        insertChckFrmAssignmnt.SubmitedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                        // checklistFormWOAssignmentUser is set only on this insert path; after the
                        // save, its generated ID is what new answers below link to.
                        checklistFormWOAssignmentUser = frontDB.ChecklistFormWOAssignmentUsers.Add(insertChckFrmAssignmnt).Entity;
                        int i = frontDB.CustomSaveChanges("Admin");
                    }
                }

                // A null taskAnswerList throws here, after the header has already been saved, and
                // the method returns false.
                if (taskAnswerList.Count > 0)
                {
                    foreach (var taskAnswer in taskAnswerList)
                    {
                        if(taskAnswer.ID > 0)
                        {
                            // Updated answers take their header link from the incoming answer, not
                            // from the header handled above. An unknown answer ID gives null here,
                            // and the resulting exception returns false while earlier writes stay
                            // saved.
                            SelreNor.WebAPI.DBModel.ChecklistFormUserTaskAnswer currChecklistFormUserTaskAnswer = frontDB.ChecklistFormUserTaskAnswers.Select(chkAnswer => chkAnswer).Where(cha => cha.ID == taskAnswer.ID).FirstOrDefault();
                            currChecklistFormUserTaskAnswer.ChklistFormWOAssigmnetUserID = taskAnswer.ChklistFormWOAssigmnetUserID;
                            currChecklistFormUserTaskAnswer.TaskID = taskAnswer.TaskID;
                            currChecklistFormUserTaskAnswer.IsAnswer = taskAnswer.IsAnswer;
                            currChecklistFormUserTaskAnswer.AnswerDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                            int i = frontDB.CustomSaveChanges("Admin");
                        }
                        else
                        {
                            SelreNor.WebAPI.DBModel.ChecklistFormUserTaskAnswer insertChklistFormUserTaskAnswer = new SelreNor.WebAPI.DBModel.ChecklistFormUserTaskAnswer();
                            // New answers link to the header row inserted in this call if there is
                            // one. Otherwise they use the ID supplied in chkUsers, or without a
                            // header their own. For example, an insert that got ID 42 links every
                            // new answer to 42.
                            insertChklistFormUserTaskAnswer.ChklistFormWOAssigmnetUserID = (checklistFormWOAssignmentUser != null && checklistFormWOAssignmentUser.ID > 0)?checklistFormWOAssignmentUser.ID:chkUsers != null ? chkUsers.ID : taskAnswer.ChklistFormWOAssigmnetUserID;
                            insertChklistFormUserTaskAnswer.TaskID = taskAnswer.TaskID;
                            insertChklistFormUserTaskAnswer.IsAnswer = taskAnswer.IsAnswer;
                            insertChklistFormUserTaskAnswer.AnswerDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                            SelreNor.WebAPI.DBModel.ChecklistFormUserTaskAnswer chkFormUsrTaskAnswer = frontDB.ChecklistFormUserTaskAnswers.Add(insertChklistFormUserTaskAnswer).Entity;
                            // Each answer is saved separately, so a failure part way through
                            // leaves the earlier answers written.
                            int i = frontDB.CustomSaveChanges("Admin");
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stores one document row with the file name, uploader, current time, form and work order,
        /// and returns true. On an exception it logs the error and returns false. Only the name is
        /// stored; getChecklistDocument builds the full path when reading.
        /// </summary>
        public bool addChecklistDocument(string fileName, int uploadBy, int chkFrmID, int workOrdID)
        {
            bool status = false;
            try
            {
                //Insert checklistfile
                SelreNor.WebAPI.DBModel.ChecklistDocument document = new SelreNor.WebAPI.DBModel.ChecklistDocument();

                document.FileName = fileName;
                document.UploadBy = uploadBy;
                document.UploadDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                document.ChecklistFormID = chkFrmID;
                document.WorkOrderID = workOrdID;

                SelreNor.WebAPI.DBModel.ChecklistDocument chklistDocument = frontDB.ChecklistDocuments.Add(document).Entity;
                int i = frontDB.CustomSaveChanges("Admin");
                status = true;
            }
            catch(Exception ex)
            {
                LogHandling.ErrorLog("addChecklistDocument", ex);
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Lists only the documents this user uploaded for this form and work order; other users'
        /// uploads for the same form are not included. Any exception is logged and gives an empty
        /// list.
        /// </summary>
        public List<SelreNor.WebAPI.DBModel.ChecklistDocument> getChecklistDocument(int chklistformId, int userID, int workOrdID)
        {
            try
            {
                // FilePath is built in memory after AsEnumerable by appending the file name to the
                // ChecklistDocumentURL app setting, with no separator added. A setting of "docs/"
                // and a file "a.pdf" give "docs/a.pdf". A null or empty name gives an empty path,
                // and a missing setting is null, which C# concatenation treats as empty, leaving
                // just the file name.
                List<ChecklistDocument> res = (from chd in frontDB.ChecklistDocuments
                                                   where chd.ChecklistFormID == chklistformId && chd.UploadBy == userID && chd.WorkOrderID == workOrdID
                                                   select new                                                   
                                                   {
                                                       ID = chd.ID,
                                                       FileName = chd.FileName,
                                                       UploadDate = chd.UploadDate,
                                                       UploadBy = chd.UploadBy,
                                                       ChecklistFormID = chd.ChecklistFormID,
                                                       WorkOrderID = chd.WorkOrderID

                                                   }).AsEnumerable().Select(x => new ChecklistDocument
                                                   {
                                                       ID = x.ID,
                                                       FileName = x.FileName,
                                                       UploadDate = x.UploadDate,
                                                       FilePath = !(String.IsNullOrEmpty(x.FileName)) ? ConfigurationManager.AppSettings["ChecklistDocumentURL"] + x.FileName : String.Empty,
                                                       UploadBy = x.UploadBy,
                                                       ChecklistFormID = x.ChecklistFormID,
                                                       WorkOrderID = x.WorkOrderID
                                                   }).ToList();

                return res;
            }
            catch(Exception ex)
            {
                LogHandling.ErrorLog("getChecklistDocument", ex);
                return new List<ChecklistDocument>();
            }
        }

        //Delete checklist document from database
        public bool deleteChecklistDocument(int chklistformId)
        {
            // The argument chklistformId is matched against the document's own ID, not its
            // ChecklistFormID, and the first matching row is deleted. Returns true whether a row
            // was removed or none matched, and false only on an exception.
            bool status = false;
            try
            {
                ChecklistDocument checklistDocument = frontDB.ChecklistDocuments.Where(chd => chd.ID == chklistformId).FirstOrDefault();
                if (checklistDocument != null)
                {
                    frontDB.ChecklistDocuments.Remove(checklistDocument);
                    frontDB.CustomSaveChanges("Admin");
                }
                status = true;
                return status;
            }
            catch (Exception)
            {
                status = false;
                return status;
            }
        }
    }
}
