/*
 * Writes error and scheduler entries as text files under the folder named by the ErrorLog app
 * setting, mapped through the current request's server. ErrorLog and ErrorLogApi build a framed
 * message, make a day folder named dd-MM-yyyy, and append to a file named down to the second.
 * Calls within the same second therefore share a file, and the shared lock makes their appends
 * take turns. SchedulerLog instead appends to one Log.txt in the root folder. Every method reads
 * HttpContext.Current, so each one works only while a request is being handled.
 */
using SelreNor.WebAPI.Common;
using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace SelreNor.WebAPI
{
    public static class LogHandling
    {
        public static Common.Common common = new Common.Common();
        // Requests that log in the same second write to one file, one at a time.
        private static readonly object fileLock = new object();
        /// <summary>
        /// Takes the exception's message, data, source, target site and stack trace, and adds the
        /// inner exception and help link only when present.
        /// </summary>
        public static void ErrorLog(string serviceName, Exception ex)
        {
            // hh is the 12-hour clock with tt for AM or PM, so 14:05:09 is written as 02:05:09 PM.
            string message = string.Format("Method Name: {0}       Time: {1}", serviceName, Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("dd/MM/yyyy hh:mm:ss tt"));

            message += Environment.NewLine;
            message += "--------------------------------------------------------------------------------";
            message += Environment.NewLine;

            message += string.Format("Message: {0}", ex.Message);
            message += Environment.NewLine;

            message += string.Format("Data: {0}", ex.Data);
            message += Environment.NewLine;

            message += Environment.NewLine;

            message += string.Format("Source: {0}", ex.Source);
            message += Environment.NewLine;
            message += string.Format("TargetSite: {0}", ex.TargetSite.ToString());
            message += Environment.NewLine;

            message += Environment.NewLine;

            message += string.Format("StackTrace: {0}", ex.StackTrace);
            message += Environment.NewLine;

            if (ex.InnerException != null)
            {
                message += string.Format("InnerException: {0}", ex.InnerException.ToString());
                message += Environment.NewLine;
            }
            if (ex.HelpLink != null)
            {
                message += string.Format("HelpLink: {0}", ex.HelpLink);
                message += Environment.NewLine;
            }

            message += "--------------------------------------------------------------------------------";

            message += Environment.NewLine;
            // The day folder name is joined straight onto this path. The setting must end with a
            // separator, or the folder lands beside the log folder instead of inside it.
            string filePath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["ErrorLog"]);
            var currentDateTime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("dd-MM-yyyy");
            // CreateDirectory also builds any missing parent folders, so the first error of a day
            // sets up the whole path.
            if (!Directory.Exists(filePath + currentDateTime))
            {
                Directory.CreateDirectory(filePath + currentDateTime);
            }
            // A new file starts each second. For example, 02:05:09 gives 02.05.09.txt inside the
            // day folder.
            var logFileDateTIme = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("dd-MM-yyyy_hh.mm.ss");
            string pathLog = filePath + currentDateTime + "\\" + logFileDateTIme + ".txt";
            // The StreamWriter opens in append mode. Two requests writing the same file at once
            // would collide without this lock.
            lock (fileLock)
            using (StreamWriter writer = new StreamWriter(pathLog, true))
            {
                writer.WriteLine(message);
                writer.Close();
            }


        }

        /// <summary>
        /// Same layout and file naming as ErrorLog, but the body is the caller's text on a single
        /// Message line.
        /// </summary>
        public static void ErrorLogApi(string serviceName, string ex)
        {
            string message = string.Format("Method Name: {0}       Time: {1}", serviceName, Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("dd/MM/yyyy hh:mm:ss tt"));

            message += Environment.NewLine;
            message += "--------------------------------------------------------------------------------";
            message += Environment.NewLine;

            message += string.Format("Message: {0}", ex);
            message += Environment.NewLine;
          

            message += "--------------------------------------------------------------------------------";

            message += Environment.NewLine;
            string filePath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["ErrorLog"]);
            var currentDateTime = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("dd-MM-yyyy");
            if (!Directory.Exists(filePath + currentDateTime))
            {
                Directory.CreateDirectory(filePath + currentDateTime);
            }
            var logFileDateTIme = Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("dd-MM-yyyy_hh.mm.ss");
            string pathLog = filePath + currentDateTime + "\\" + logFileDateTIme + ".txt";
            lock (fileLock)
            using (StreamWriter writer = new StreamWriter(pathLog, true))
            {
                writer.WriteLine(message);
                writer.Close();
            }


        }

        /// <summary>
        /// Both times are written with DateTime's default format for the current culture, and no
        /// clock conversion is applied.
        /// </summary>
        public static void SchedulerLog(DateTime previousTime, DateTime nextTime)
        {
            string message = string.Format("Last scheduler run at {0}. The next scheduler will be run at {1}", previousTime, nextTime);

            message += Environment.NewLine;

            // Only the root folder is ensured here; no day folder is used.
            string filePath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["ErrorLog"]);

            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            // The separator rule from ErrorLog applies here too, since Log.txt is joined straight
            // onto the mapped path.
            string pathLog = filePath + "Log.txt";
            // No lock is taken, so concurrent scheduler writes to the shared Log.txt are not
            // serialised.
            using (StreamWriter writer = new StreamWriter(pathLog, true))
            {
                writer.WriteLine(message);
                writer.Close();
            }


        }
    }
}
