/*
 * Manages job data for the web API through a single entity context, frontDB, which the import
 * routine, the status update and the read methods share. The import writes divisions, then jobs,
 * then work orders to the database through stored procedures, one row at a time, and logs and
 * skips any row that fails. The readers either build a LINQ query over JobDetails, narrowed by the
 * caller's role and a JobFilter, or call a stored procedure keyed by the user, and each copies the
 * rows into new result objects. Every public method catches and logs its own exceptions, and the
 * readers then return an empty list instead of throwing.
 */
using SelreNor.WebAPI.DBModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using SelreNor.WebAPI.Common;

namespace SelreNor.WebAPI.Models
{
    public class JobDetailCModel
    {
        /// <summary>
        /// Description: To import data from Manager to FMS
        /// </summary>
        public void importManagerToJobDetails(List<JobDetail> jobDetails, List<WorkOrder> workOrders, List<Division> divisionList)
        {
            // The outer handler only logs errors raised outside the per-row handlers, since each
            // row logs its own failure and the import goes on.
            try
            {
                // A null list skips only that group. An empty list does nothing, and the other
                // groups still import.
                if (divisionList != null)
                {
                    foreach (var item in divisionList)
                    {
                        // Each division is saved on its own so one failing row is logged and skipped
                        // and the rest of the list still imports.
                        try
                        {
                            frontDB.sp_ImportManagerToDivision(item.OldDivisionID, item.Name, item.Abbreviation);
                            frontDB.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            LogHandling.ErrorLog("importManagerToJobDetails", ex);
                        }
                    }
                }

                if (jobDetails != null)
                {
                    foreach (var item in jobDetails)
                    {
                        try
                        {
                            // The procedure reports errors as rows of messages rather than by
                            // throwing. Each message is written with ErrorLogApi, so a job with no
                            // errors logs nothing. The literal true is passed for every job.
                            foreach (var error in frontDB.sp_ImportManagerToJobDetail(item.OldJobId, item.JobNumber, item.CreatedDate, item.Description, item.ClientName, item.ClientMobile, item.AddressLine1,
                                        item.AddressLine2, item.AddressLine3, item.Town, item.State, item.PostalCode, item.ProjectManager, item.WONumber, item.Status, item.DivisionId, item.DivisionName, true, item.ProjectManagerID))
                                LogHandling.ErrorLogApi("importManagerToJobDetails", error.ErrorMessage);

                            // SaveChanges runs after each row, so any changes pending on the
                            // shared context are committed row by row and not once at the end.
                            frontDB.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            // A job that throws is logged here and the loop moves on to the next
                            // job. Error messages already logged for that job stay in the log.
                            LogHandling.ErrorLog("importManagerToJobDetails", ex);
                        }
                    }
                }

                // Work orders run last. JobBookId is the value that ties a work order to a job's
                // OldJobId, as the join in updateJobStatus shows.
                if (workOrders != null)
                {
                    foreach (var item in workOrders)
                    {
                        try
                        {
                            // As with jobs, errors the procedure reports come back as rows and are
                            // logged one by one, while thrown exceptions fall to the catch below.
                            foreach (var error in frontDB.sp_ImportManagerToWorkOrder(item.OldWorkOrderId, item.JobBookId, item.WorkOrderNo, item.DateDue, item.Description,
                                  item.ProjectManager, item.Status, item.IsAssigned, item.IsRework, item.Material, item.IsActive, item.ProjectManagerID))
                                LogHandling.ErrorLogApi("importManagerToJobDetails", error.ErrorMessage);
                            frontDB.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            LogHandling.ErrorLog("importManagerToJobDetails", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("importManagerToJobDetails", ex);
            }
        }
        /// <summary>
        /// One context serves every method of an instance, so an entity that updateJobStatus loads
        /// stays tracked by it, and the import's SaveChanges calls commit whatever that context has
        /// pending.
        /// </summary>
        SelreNorDBEntities frontDB = new SelreNorDBEntities();
        Common.Common common = new Common.Common();

        /// <summary>
        /// Takes a work order ID, not a job ID, and returns nothing, so a caller cannot tell
        /// whether a job was found or whether the save failed.
        /// </summary>
        public void updateJobStatus(int workOrderid)
        {
            try
            {
                // The query runs in the database. FirstOrDefault gives null, not an exception,
                // when no work order has that ID or when its JobBookId matches no job's OldJobId.
                var jobDetail = (from job in frontDB.JobDetails
                                 join wo in frontDB.WorkOrders on job.OldJobId equals wo.JobBookId
                                 where wo.ID == workOrderid
                                 select job).FirstOrDefault();
                if (jobDetail != null)
                {
                    // jobDetail came from frontDB and is tracked by it, so this change is held by
                    // the context for the save call below. No other field of the job is touched.
                    jobDetail.IsNew = false;
                    // The job is found by matching its OldJobId to the work order's JobBookId, so
                    // only the first matching job is cleared; an unknown work order id leaves
                    // everything unchanged and any failure is logged.
                    int r = frontDB.CustomSaveChanges("Admin");
                }
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("updateJobStatus", ex);
            }
        }

        /// <summary>
        /// Returns jobs newest first, limited first by role and then by every filter that is set,
        /// with all conditions combined by AND. For example, a Manager in division 3 whose filter
        /// names division 5, a value above DivisionFilter.All, gets no rows, because both division
        /// conditions must hold.
        /// </summary>
        public List<JobDetail> getJobDetails(int userID, JobFilter jobFilter)
        {
            List<JobDetail> results;
            try
            {
                // If no employee has this userID, user is null and reading RoleId throws. The
                // catch below then logs the error and the method returns an empty list.
                var user = frontDB.EmployeeDetails.Where(a => a.ID == userID).Select(a => new { a.RoleId, a.DivisionId }).FirstOrDefault();
                // As in DivisionCModel.getDivisionByUser: SystemAdmin, or a non-Manager in the division All, sees all jobs; everyone else only their division's.
                bool allDivisions = user.RoleId == (int)Common.Common.Roles.SystemAdmin || (user.RoleId != (int)Common.Common.Roles.Manager && user.DivisionId == (int)Common.Common.DivisionFilter.All);

                // AsQueryable keeps the query unexecuted, so each Where below is added to one
                // query and nothing is read until ToList.
                var jobs = frontDB.JobDetails.AsQueryable();
                if (!allDivisions)
                {
                    jobs = jobs.Where(job => job.DivisionId == user.DivisionId);
                }
                // Only a DivisionID above DivisionFilter.All narrows the jobs, so passing All or
                // any lower value adds no division condition beyond the role limit.
                if (jobFilter.DivisionID > (int)Common.Common.DivisionFilter.All)
                {
                    jobs = jobs.Where(job => job.DivisionId == jobFilter.DivisionID);
                }
                // Client and Status must match exactly, and a null or empty value skips that
                // condition.
                if (!string.IsNullOrEmpty(jobFilter.Client))
                {
                    jobs = jobs.Where(job => job.ClientName == jobFilter.Client);
                }
                if (!string.IsNullOrEmpty(jobFilter.Status))
                {
                    jobs = jobs.Where(job => job.Status == jobFilter.Status);
                }
                // DateTime.MinValue, the default for an unset DateTime, means no date condition.
                // Any other value keeps only jobs whose CreatedDate falls on that calendar day,
                // whatever the time of day.
                if (jobFilter.jobDate != DateTime.MinValue)
                {
                    DateTime jobDate = jobFilter.jobDate.Date;
                    jobs = jobs.Where(job => job.CreatedDate.Date == jobDate);
                }
                // A ProjectManagerID of zero or less means any project manager.
                if (jobFilter.ProjectManagerID > 0)
                {
                    jobs = jobs.Where(job => job.ProjectManagerID == jobFilter.ProjectManagerID);
                }

                // Rows are first selected into an anonymous type holding only the listed columns,
                // then copied into new JobDetail objects after AsEnumerable. These objects are not
                // attached to frontDB, so changing them does not change the database.
                results = jobs.OrderByDescending(job => job.CreatedDate)
                           .Select(job => new
                           {
                               job.ID,
                               job.OldJobId,
                               job.JobNumber,
                               job.CreatedDate,
                               job.Description,
                               job.ClientName,
                               job.ClientMobile,
                               job.AddressLine1,
                               job.AddressLine2,
                               job.AddressLine3,
                               job.Town,
                               job.State,
                               job.PostalCode,
                               job.ProjectManager,
                               job.ProjectManagerID,
                               job.WONumber,
                               job.Status,
                               job.IsNew,
                               job.JobSyncDate,
                               job.JobUpdateDate,
                               job.DivisionId,
                               job.DivisionName
                           }).AsEnumerable()
                      .Select(x => new JobDetail
                      {
                          ID = x.ID,
                          OldJobId = x.OldJobId,
                          JobNumber = x.JobNumber,
                          CreatedDate = x.CreatedDate,
                          Description = x.Description,
                          ClientName = x.ClientName,
                          ClientMobile = x.ClientMobile,
                          AddressLine1 = x.AddressLine1,
                          AddressLine2 = x.AddressLine2,
                          AddressLine3 = x.AddressLine3,
                          Town = x.Town,
                          State = x.State,
                          PostalCode = x.PostalCode,
                          ProjectManager = x.ProjectManager,
                          ProjectManagerID = x.ProjectManagerID,
                          WONumber = x.WONumber,
                          Status = x.Status,
                          IsNew = x.IsNew,
                          JobSyncDate = x.JobSyncDate,
                          JobUpdateDate = x.JobUpdateDate,
                          DivisionId = x.DivisionId,
                          DivisionName = x.DivisionName
                      }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getJobDetails", ex);
                // An empty list, rather than null, lets callers handle a failure the same way as
                // no matching jobs.
                results = new List<JobDetail>();
            }
            return results;
        }

        /// <summary>
        /// Returns the calendar rows the procedure yields for userID. Which jobs and work orders
        /// appear is decided inside the procedure, not here.
        /// </summary>
        public List<sp_GetJobDetailForCalendar_Result> getJobDetailForCalendar(int userID)
        {
            List<sp_GetJobDetailForCalendar_Result> results;
            try
            {
                // The procedure result is enumerated in memory, so both Select steps only copy the
                // eight fields of each row into a new result object. ToList keeps the order in
                // which the procedure returns the rows.
                results = (from job in frontDB.sp_GetJobDetailForCalendar(userID)
                           select new
                           {
                               JobID = job.JobID,
                               JobNumber = job.JobNumber,
                               ClientName = job.ClientName,
                               ProjectManager = job.ProjectManager,
                               JobName = job.JobName,
                               WorkOrdID = job.WorkOrdID,
                               WorkOrderNo = job.WorkOrderNo,
                               ColorCode = job.ColorCode
                           }).AsEnumerable()
                      .Select(x => new sp_GetJobDetailForCalendar_Result
                      {
                          JobID = x.JobID,
                          JobNumber = x.JobNumber,
                          ClientName = x.ClientName,
                          ProjectManager = x.ProjectManager,
                          JobName = x.JobName,
                          WorkOrdID = x.WorkOrdID,
                          WorkOrderNo = x.WorkOrderNo,
                          ColorCode = x.ColorCode
                      }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrderForMaintenance", ex);
                results = new List<sp_GetJobDetailForCalendar_Result>();
            }
            return results;
        }

        public List<sp_GetClientForCalendar_Result> getClientForCalendar(int userID)
        {
            List<sp_GetClientForCalendar_Result> result;
            try
            {
                // As in the calendar method, the procedure alone decides which jobs are returned
                // for userID, and each row's four fields are copied into a new result object.
                result = (from job in frontDB.sp_GetClientForCalendar(userID)
                          select new
                          {
                              ID = job.ID,
                              OldJobId = job.OldJobId,
                              JobNumber = job.JobNumber,
                              ClientName = job.ClientName
                          }).AsEnumerable()
                     .Select(x => new sp_GetClientForCalendar_Result
                     {
                         ID = x.ID,
                         OldJobId = x.OldJobId,
                         JobNumber = x.JobNumber,
                         ClientName = x.ClientName
                     }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getClientForCalendar", ex);
                result = new List<sp_GetClientForCalendar_Result>();
            }
            return result;
        }

        /// <summary>
        /// Description:get Role Based Job Clients
        /// </summary>
        public List<sp_GetRoleBasedJobClient_Result> getRoleBasedJobClient(int userID, int divisionID)
        {
            List<sp_GetRoleBasedJobClient_Result> result;
            try
            {
                // Both the user and the division ID go to the procedure, which decides the client
                // list. The ID and ClientName of each row are then copied into new objects.
                result = (from job in frontDB.sp_GetRoleBasedJobClient(userID, divisionID)
                          select new
                          {
                              ID = job.ID,
                              ClientName = job.ClientName
                          }).AsEnumerable()
                     .Select(x => new sp_GetRoleBasedJobClient_Result
                     {
                         ID = x.ID,
                         ClientName = x.ClientName
                     }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getRoleBasedJobClient", ex);
                result = new List<sp_GetRoleBasedJobClient_Result>();
            }
            return result;
        }

        /// <summary>
        /// Description:get Role Based Job Statuses
        /// </summary>
        public List<sp_GetRoleBasedJobStatus_Result> getRoleBasedJobStatus(int userID)
        {
            List<sp_GetRoleBasedJobStatus_Result> result;
            try
            {
                // The statuses come only from the procedure for this user, and ID and Status are
                // copied into new objects.
                result = (from job in frontDB.sp_GetRoleBasedJobStatus(userID)
                          select new
                          {
                              ID = job.ID,
                              Status = job.Status,
                          }).AsEnumerable()
                     .Select(x => new sp_GetRoleBasedJobStatus_Result
                     {
                         ID = x.ID,
                         Status = x.Status,
                     }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getRoleBasedJobStatus", ex);
                result = new List<sp_GetRoleBasedJobStatus_Result>();
            }
            return result;
        }

        /// <summary>
        /// Description:Get Jobs Project Manager
        /// </summary>
        public List<sp_GetJobsProjectManager_Result> getJobsProjectManager()
        {
            List<sp_GetJobsProjectManager_Result> result;
            try
            {
                // The procedure takes no arguments, so every caller gets the same list, copied as
                // pairs of ID and UserName.
                result = (from job in frontDB.sp_GetJobsProjectManager()
                          select new
                          {
                              ID = job.ID,
                              UserName = job.UserName,
                          }).AsEnumerable()
                     .Select(x => new sp_GetJobsProjectManager_Result
                     {
                         ID = x.ID,
                         UserName = x.UserName
                     }).ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getJobsProjectManager", ex);
                result = new List<sp_GetJobsProjectManager_Result>();
            }
            return result;
        }
    }
}
