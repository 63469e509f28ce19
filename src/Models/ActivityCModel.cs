/*
 * Records and reads activity-tracker entries through the Entity Framework context.
 * createActivityTracker copies selected fields into a new entity, stamps the time, adds it and
 * saves. The two readers call stored procedures by work-order number and fill placeholders in each
 * description. They sort the rows by track time and return lists. On any exception the readers log
 * and return an empty list, so callers cannot tell a failure from an empty result.
 */
using SelreNor.WebAPI.DBModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace SelreNor.WebAPI.Models
{
    public class ActivityCModel
    {
        /// <summary>
        /// Each model instance owns its own context. Entities added by createActivityTracker are
        /// saved through this same instance.
        /// </summary>
        private SelreNor.WebAPI.DBModel.SelreNorDBEntities frontDB = new SelreNor.WebAPI.DBModel.SelreNorDBEntities();
        Common.Common common = new Common.Common();
        /// <summary>
        /// Returns true once the save completes without throwing, and false on any exception, which
        /// is not logged.
        /// </summary>
        public bool createActivityTracker(SelreNor.WebAPI.DBModel.ActivityTracker actTracker)
        {
            try
            {
                // Only the category, description, user and work order are copied. The caller's ID
                // and time are ignored, so an entry cannot be backdated.
                SelreNor.WebAPI.DBModel.ActivityTracker obj = new DBModel.ActivityTracker();
                obj.ActivityCatID = actTracker.ActivityCatID;
                obj.Desription = actTracker.Desription;
                obj.UserID = actTracker.UserID;
                obj.WorkorderID = actTracker.WorkorderID;
                // The time comes from Common.GetCurrentAESTDateTime applied to UTC now, not from
                // the server's local clock.
                obj.TrackDatetime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow);
                var tracker = frontDB.ActivityTrackers.Add(obj);
                // The save is done under the name "Admin" whoever the caller is, and its return
                // value is not checked.
                var returnval = this.frontDB.CustomSaveChanges("Admin");
                return true;
            }
            catch (Exception )
            {
                // Any failure, whether in validation or in the database, ends up here.
                return false;
            }
        }

        /// <summary>
        /// Returns every tracker row for the work order, in ascending time order.
        /// </summary>
        public List<sp_GetActivityTracker_Result> getActivityTracker(string workOrdNo)
        {
            try
            {
                // AsEnumerable moves the rest of the work into memory, so string.Replace runs in
                // .NET. For example, "$$username$$ assigned $$WONumber$$" with UserName U1 and
                // WorkOrderNo W1 becomes "U1 assigned W1". A null replacement value removes its
                // placeholder.
                var results = frontDB.sp_GetActivityTracker(workOrdNo)
               .AsEnumerable()
               .Select(actTrak => new
               {
                   ID = actTrak.ID,
                   TrackDatetime = actTrak.TrackDatetime,
                   UserName = actTrak.UserName,
                   DescriptionFormat = actTrak.DescriptionFormat,
                   CategoryTitle = actTrak.CategoryTitle,
                   WorkOrderNo = actTrak.WorkOrderNo,
                   ManagerName = actTrak.ManagerName,
                   CategoryID = actTrak.CategoryID,
               })
               .Select(x => new sp_GetActivityTracker_Result()
               {
                   ID = x.ID,
                   TrackDatetime = x.TrackDatetime,
                   UserName = x.UserName,
                   DescriptionFormat = x.DescriptionFormat.Replace("$$managername$$", x.ManagerName).Replace("$$username$$", x.UserName).Replace("$$WONumber$$", x.WorkOrderNo),
                   CategoryTitle = x.CategoryTitle,
                   WorkOrderNo = x.WorkOrderNo,
                   ManagerName = x.ManagerName,
                   CategoryID = x.CategoryID,
               }).OrderBy(a => a.TrackDatetime);


            // The query is deferred until ToList runs. Errors raised while building rows therefore
            // surface here and are still caught below.
            return results.ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getWorkOrdersByJobId", ex);
                // An empty list, not null, so callers can enumerate the result without a check.
                return new List<sp_GetActivityTracker_Result>();
            }
           

        }

        /// <summary>
        /// Returns only the DocumentUpload entries for the work order, with the same placeholders
        /// plus $$documentname$$ set from FileName.
        /// </summary>
        public List<sp_GetActivityTrackerDocument_Result> getActivityTrackerDocument(string workOrdNo)
        {
            try
            {
                // Keeps only rows whose CategoryID equals the DocumentUpload enum value, cast to
                // int. FileName is read only to fill $$documentname$$ and is not carried into the
                // result.
                var results = frontDB.sp_GetActivityTrackerDocument(workOrdNo)
               .Where(actTrak => actTrak.CategoryID == (int)Common.Common.ActivityCategories.DocumentUpload)
               .AsEnumerable()
               .Select(actTrak => new
               {
                   ID = actTrak.ID,
                   TrackDatetime = actTrak.TrackDatetime,
                   UserName = actTrak.UserName,
                   DescriptionFormat = actTrak.DescriptionFormat,
                   CategoryTitle = actTrak.CategoryTitle,
                   WorkOrderNo = actTrak.WorkOrderNo,
                   ManagerName = actTrak.ManagerName,
                   CategoryID = actTrak.CategoryID,
                   FileName = actTrak.FileName
               })
               .Select(x => new sp_GetActivityTrackerDocument_Result()
               {
                   ID = x.ID,
                   TrackDatetime = x.TrackDatetime,
                   UserName = x.UserName,
                   DescriptionFormat = x.DescriptionFormat.Replace("$$managername$$", x.ManagerName).Replace("$$username$$", x.UserName).Replace("$$WONumber$$", x.WorkOrderNo).Replace("$$documentname$$", x.FileName),
                   CategoryTitle = x.CategoryTitle,
                   WorkOrderNo = x.WorkOrderNo,
                   ManagerName = x.ManagerName,
                   CategoryID = x.CategoryID
               }).OrderBy(a => a.TrackDatetime);

                // As in getActivityTracker, enumeration happens here inside the try, so projection
                // errors fall through to the catch.
                return results.ToList();
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("getActivityTrackerDocument", ex);
                // Failure gives an empty list, just as a work order with no documents does.
                return new List<sp_GetActivityTrackerDocument_Result>();
            }

        }
    }
}
