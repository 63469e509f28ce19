using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SelreNor.WebAPI.Common;
using SelreNor.WebAPI.DBModel;

namespace SelreNor.WebAPI.Models
{
    /// <summary>
    /// Queue rows have QueueFor 1 for the staff scheduler and 2 for the job scheduler; the latest
    /// row is found by CreatedDate.
    /// </summary>
    public class SchedularQueueCModel
    {
        private SelreNorDBEntities frontDB = new SelreNorDBEntities();
        private Common.Common common = new Common.Common();

        /// <summary>
        /// addNewSchedulerInQueue(string queueFor) :
        /// use for when ever somebody call Start Scheduler button 
        /// we enter a new record in schedulerQueue table
        /// </summary>
        /// <param name="queueFor">queFor is 1 for Service, 2 for Job</param>
        /// <returns>return true if new record added successfully</returns>
        public bool addNewSchedulerInQueue(string queueFor)
        {
            try
            {

                SchedularQueue _newSchedulerRecord = new SchedularQueue();
                // Any value other than "1" gets the job title, but QueueFor below still stores the
                // parsed number, so e.g. "3" gives a JobScheduler title with QueueFor 3.
                if (queueFor == "1")
                {
                    _newSchedulerRecord.Title = "EmpScheduler_" + Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToLongDateString();
                }
                else
                {
                    _newSchedulerRecord.Title = "JobScheduler_" + Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToLongDateString();
                }
                _newSchedulerRecord.QueueStatus = (int)ScheduleStatus.Waiting;
                _newSchedulerRecord.CreatedDate = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                // A non-numeric queueFor throws here, so nothing is saved and false is returned.
                _newSchedulerRecord.QueueFor = Convert.ToInt32(queueFor);//1 For Service, 2 For Jobs
                var scd = frontDB.SchedularQueues.Add(_newSchedulerRecord);
                frontDB.SaveChanges();
                return true;
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("addNewSchedulerInQueue", e);
                return false;
            }
        }

        /// <summary>
        /// getSchedulerDoneStatus(string queueStatus) :
        /// its check whether the latest queued service/job has the given status
        /// </summary>
        /// <param name="queueStatus"> queue status to compare with</param>
        /// <returns>return true if the latest record in queue has the given status</returns>
        public bool getSchedulerDoneStatus(string queueStatus)
        {
            try
            {
                int _queueStatus = Convert.ToInt32(queueStatus);
                // Looks at the newest row of either kind, not per QueueFor, so a later job request
                // hides the status of an earlier staff request.
                var _queueResult = frontDB.SchedularQueues.OrderByDescending(a => a.CreatedDate).Select(scq => new { scq.ID, scq.QueueStatus }).AsEnumerable()
                                      .Select(x => new SchedularQueue
                                      {
                                          ID = x.ID,
                                          QueueStatus = x.QueueStatus
                                      }).FirstOrDefault();
                // An empty queue returns false for every status asked about.
                if (_queueResult != null)
                {
                    if (_queueResult.QueueStatus == _queueStatus)
                        return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("getSchedulerDoneStatus", e);
                return false;
            }
        }

        /// <summary>
        /// updateSchedulerInQueue(GeneralParam generalParam) :
        /// used for updating queue status if service/job
        /// completed OK or message found in queue
        /// </summary>
        /// <param name="generalParam">its for queue status and queue type 1 for service and 2 for job </param>
        /// <returns>Return true if record update successfully</returns>
        public bool updateSchedulerInQueue(GeneralParam generalParam)
        {
            try
            {
                int _queFor = Convert.ToInt32(generalParam.queueFor);
                int _queueStatus = Convert.ToInt32(generalParam.queueStatus);
                // A missing row for this QueueFor leaves _queue null, the update throws and false
                // is returned.
                var _queue = frontDB.SchedularQueues.OrderByDescending(a => a.CreatedDate).Where(sc => sc.QueueFor == _queFor).FirstOrDefault();
                // Both branches make the same assignments, so the value of queueFor only affects
                // which row is selected.
                if (generalParam.queueFor == "1")
                {
                    _queue.QueueStatus = _queueStatus;
                    _queue.QueueFor = _queFor;
                }
                else
                {
                    _queue.QueueStatus = _queueStatus;
                    _queue.QueueFor = _queFor;
                }
                frontDB.SaveChanges();
                return true;
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("updateSchedulerInQueue", e);
                return false;
            }
        }



        /// <summary>
        /// checkForNewSchedular(GeneralParam generalParam) :
        /// used for checking are we have any new request 
        /// by user for starting new service/job
        /// </summary>
        /// <param name="generalParam">queFor for 1 service and 2 for job</param>
        /// <returns>return true if found any newly wating request or false</returns>
        public bool checkForNewSchedular(GeneralParam generalParam)
        {
            try
            {
                SchedularQueue _queue = new SchedularQueue();
                int _queFor = Convert.ToInt32(generalParam.queueFor);
                // For "1" the method always returns true without reading the queue; any other
                // value looks at the newest row of that kind.
                if (generalParam.queueFor == "1")
                    return true;
                else
                    _queue = frontDB.SchedularQueues.OrderByDescending(a => a.CreatedDate).Where(sc => sc.QueueFor == _queFor).FirstOrDefault();
                if (_queue != null)
                {
                    // Only a newest row still in Waiting status counts as a pending request; an
                    // older waiting row behind a newer one is not seen.
                    if (_queue.QueueStatus == (int)ScheduleStatus.Waiting)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("checkForNewSchedular", e);
                return false;
            }
        }

        /// <summary>
        /// Returns every waiting row of both kinds, newest first; errors are logged under
        /// "checkForNewSchedular" and yield an empty list.
        /// </summary>
        public List<SchedularQueue> checkForNewSchedularQueue()
        {
            try
            {
                var _queue = frontDB.SchedularQueues.OrderByDescending(a => a.CreatedDate).Where(sc => sc.QueueStatus == (int)ScheduleStatus.Waiting).ToList();
                return _queue;
            }
            catch (Exception e)
            {
                LogHandling.ErrorLog("checkForNewSchedular", e);
                return new List<SchedularQueue>();
            }
        }
    }
}
