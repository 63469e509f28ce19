using SelreNor.WebAPI.DBModel;
using SelreNor.WebAPI.Models;
using SelreNor.WebAPI.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.IO;
using System.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Data;
using System.Data.SqlClient;

namespace SelreNor.WebAPI.Controllers
{
    public class SelreNorController : ApiController
    {
        private const string undefined = "undefined";

        private SelreNorDBEntities frontDB = new SelreNorDBEntities();
        private EmployeeDetailCModel employeeCModel = new EmployeeDetailCModel();
        private CountryCModel countryCModel = new CountryCModel();
        private JobDetailCModel jobCModel = new JobDetailCModel();
        private WorkOrderCModel workOrderCModel = new WorkOrderCModel();
        private SchedularQueueCModel schedularQueueCModel = new SchedularQueueCModel();
        private RoleCModel roleCModel = new RoleCModel();
        private ActivityCModel activityCModel = new ActivityCModel();
        private MaintenanceCModel maintenanceCModel = new MaintenanceCModel();
        private TimesheetCModel timesheetCModel = new TimesheetCModel();
        private DivisionCModel divisionCModel = new DivisionCModel();
        private ChecklistFormCModel checklistFormCModel = new ChecklistFormCModel();
        private NotificationCModel notificationCModel = new NotificationCModel();
        private Common.Common common = new Common.Common();

        #region EmployeeDetail
        [HttpGet]
        public List<EmployeeDetail> GetAllEmployee()
        {
            List<EmployeeDetail> emp = employeeCModel.getAllEmployee();
            return emp;
        }

        [HttpGet]
        public List<sp_GetProjectManagerForCalendar_Result> GetProjectManagerForCalendar(string contact)
        {
            List<sp_GetProjectManagerForCalendar_Result> res = employeeCModel.getProjectManagerForCalendar(Convert.ToInt32(contact));
            return res;
        }

        [HttpGet]
        public List<AutocompleteUser> GetAutocompleteUser()
        {
            List<AutocompleteUser> autolst = employeeCModel.getAutocompleteUser();
            return autolst;
        }

        [HttpGet]
        public List<sp_GetRoleBasedUser_Result> GetRoleBasedUser(string contact)
        {
            List<sp_GetRoleBasedUser_Result> users = employeeCModel.getRoleBasedUser(Convert.ToInt32(contact));
            return users;
        }

        [HttpGet]
        public EmployeeDetail GetUserById(int contact)
        {
            EmployeeDetail res = employeeCModel.getAllEmployee().SingleOrDefault(usr => usr.ID == contact);
            return res;
        }

        [HttpPost]
        public EmployeeDetail EmployeeLogin(string contact, string value, UserDeviceToken objectdata)
        {
            EmployeeDetail log = employeeCModel.employeeLogin(contact, value, objectdata);
            return log;
        }

        [HttpGet]
        public List<sp_CompareStagToEmployee_Result> GetSyncEmployee()
        {
            List<sp_CompareStagToEmployee_Result> emp = employeeCModel.getSyncEmployee();
            return emp;
        }

        [HttpPost]
        public bool CreateUser(EmployeeDetail contact)
        {
            if (contact.ID > 0)
            {
                if (!string.IsNullOrEmpty(contact.ProfileImage))
                {
                    using (var image = common.Base64ToImage(contact.ProfileImage))
                        image.Save(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["ProfileImage"]) + "img-" + contact.ID + ".jpg");
                    contact.ProfileImage = "img-" + contact.ID + ".jpg";
                }
                return employeeCModel.updateUser(contact);
            }
            else
            {
                return employeeCModel.createUser(contact);
            }
        }

        [HttpPost]
        public bool ResetPasswordRequest(string contact)
        {
            return employeeCModel.resetPasswordRequest(contact);
        }

        [HttpPost]
        public string ChangePasswordByUserID(string contact, string value, string objectdata)
        {
            string res = employeeCModel.changePasswordByUserID(Convert.ToInt32(contact), value, objectdata);
            return res;
        }
        [HttpPost]
        public bool IsValidPasswordToken(string contact)
        {
            EmployeeDetail res = employeeCModel.getAllEmployee().SingleOrDefault(usr => usr.ResetPasswordToken == contact);
            if (res != null)
            {
                return true;
            }
            return false;
        }

        [HttpPost]
        public bool ResetPassword(string contact, string value)
        {
            return employeeCModel.resetPassword(contact, value);
        }

        [HttpGet]
        public bool StageUserSync()
        {
            return employeeCModel.stageUserSync();
        }

        [HttpGet]
        public bool CheckUserEmailExist(string contact, string value)
        {
            bool result = employeeCModel.checkUserEmailExist(contact.Trim(), value);
            return result;
        }

        [HttpPost]
        public void ImportManagerToStagEmployeeDetail(List<StagEmployeeDetail> StagEmployeeDetailList)
        {
            List<Division> divisionList = StagEmployeeDetailList.FirstOrDefault(a => a.DivisionDetailList != null)?.DivisionDetailList;

            employeeCModel.importManagerToStagEmployeeDetail(StagEmployeeDetailList, divisionList);
        }

        [HttpGet]
        public bool IsConnected()
        {
            return true;
        }

        [HttpGet]
        public LastSyncDetail GetLastSyncDetail(string contact)
        {
            LastSyncDetail lstSync = employeeCModel.getLastSyncDetail(Convert.ToInt32(contact));
            return lstSync;
        }

        [HttpGet]
        public List<UserDevice> GetUserDevice(string contact)
        {
            List<UserDevice> lstusrdevice = employeeCModel.getUserDevice(Convert.ToInt32(contact));
            return lstusrdevice;
        }

        [HttpPost]
        public bool RemoveUserDevice(string contact, string value)
        {
            bool res = employeeCModel.removeUserDevice(Convert.ToInt32(contact), value);
            return res;
        }
        #endregion

        #region Role
        [HttpGet]
        public List<Role> GetUsersRoles()
        {
            return roleCModel.getUsersRoles();
        }

         [HttpGet]
        public List<AccessRole> GetUserAccessRole(string contact)
        {
            return roleCModel.getUserAccessRole(Convert.ToInt32(contact));
        }
        #endregion

        #region Country
        [HttpGet]
        public List<Country> GetCountries()
        {
            List<Country> con = countryCModel.getCountries();
            return con;
        }

        [HttpGet]
        public List<State> GetStates(int contact)
        {
            List<State> ste = countryCModel.getStates(contact);
            return ste;
        }
        #endregion

        #region Job
        [HttpPost]
        public List<JobDetail> GetJobDetails(string contact, JobFilter value)
        {
            List<JobDetail> job = jobCModel.getJobDetails(Convert.ToInt32(contact), value);
            return job;
        }

        [HttpGet]
        public List<sp_GetJobDetailForCalendar_Result> GetJobDetailForCalendar(string contact)
        {
            List<sp_GetJobDetailForCalendar_Result> job = jobCModel.getJobDetailForCalendar(Convert.ToInt32(contact));
            return job;
        }

        [HttpGet]
        public List<sp_GetClientForCalendar_Result> GetClientForCalendar(string contact)
        {
            List<sp_GetClientForCalendar_Result> job = jobCModel.getClientForCalendar(Convert.ToInt32(contact));
            return job;
        }

        [HttpGet]
        public List<sp_GetRoleBasedJobClient_Result> GetRoleBasedJobClient(string contact, string value)
        {
            List<sp_GetRoleBasedJobClient_Result> job = jobCModel.getRoleBasedJobClient(Convert.ToInt32(contact), Convert.ToInt32(value));
            return job;
        }

        [HttpGet]
        public List<sp_GetRoleBasedJobStatus_Result> GetRoleBasedJobStatus(string contact)
        {
            List<sp_GetRoleBasedJobStatus_Result> job = jobCModel.getRoleBasedJobStatus(Convert.ToInt32(contact));
            return job;
        }

        [HttpGet]
        public List<sp_GetJobsProjectManager_Result> GetJobsProjectManager()
        {
            List<sp_GetJobsProjectManager_Result> job = jobCModel.getJobsProjectManager();
            return job;
        }
        #endregion

        #region WorkOrder
        [HttpPost]
        public List<WorkOrder> GetWorkOrdersByJobId(string contact, string value, WorkOrderFilter objectdata)
        {
            List<WorkOrder> wo = workOrderCModel.getWorkOrdersByJobId(Convert.ToInt32(contact), Convert.ToInt32(value), objectdata);
            return wo;
        }

        [HttpGet]
        public WorkOrder GetWorkOrdersByWorkOrdID(string contact)
        {
            WorkOrder wo = workOrderCModel.getWorkOrderForCalender(Convert.ToInt32(contact));
            return wo;
        }

        [HttpGet]
        public WorkOrder GetWorkOrderForCalender(string contact)
        {
            WorkOrder wo = workOrderCModel.getWorkOrderForCalender(Convert.ToInt32(contact));
            return wo;
        }

        [HttpPost]
        public bool UpdateWorkOrderAssignmentStatus(string contact, string value)
        {
            bool res = workOrderCModel.updateWorkOrderAssignmentStatus(Convert.ToInt32(contact), value);
            return res;
        }

        [HttpGet]
        public bool IsDeletedWorkOrderAssignment(string contact)
        {
            bool isDeleted = workOrderCModel.isDeletedWorkOrderAssignment(Convert.ToInt32(contact));
            return isDeleted;
        }

        [HttpGet]
        public bool IsWorkOrderAssignment(string contact, string value)
        {
            WorkOrderAssignment woa = workOrderCModel.getWorkOrderAssignmentByWOID(Convert.ToInt32(contact), Convert.ToInt32(value));
            if (woa != null)
                return true;
            return false;
        }

        [HttpGet]
        public WorkOrderAssignment GetWorkOrderAssignmentByWOID(string contact, string value)
        {
            WorkOrderAssignment woa = workOrderCModel.getWorkOrderAssignmentByWOID(Convert.ToInt32(contact), Convert.ToInt32(value));
            return woa;
        }

        [HttpPost]
        public string CreateWorkOrderAssignment(WorkOrderAssignment contact)
        {
            string res = workOrderCModel.createWorkOrderAssignment(contact);
            if (!string.IsNullOrEmpty(res))
            {
                jobCModel.updateJobStatus(Convert.ToInt32(contact.WorkOrderId));
                workOrderCModel.updateWorkOrderStatus(Convert.ToInt32(contact.WorkOrderId));
            }
            return res;
        }

        [HttpPost]
        public bool AddWorkOrderDocuments()
        {
            var httpRequest = System.Web.HttpContext.Current.Request;
            string WorkOrderId = string.Empty;
            string OldWorkOrderId = string.Empty;
            string newFileName = string.Empty;
            string WorkOrderNo = string.Empty;
            string UploadBy = string.Empty;
            bool res = false;
            if (httpRequest.Files.Count > 0)
            {
                foreach (string item in httpRequest.Form)
                {
                    if (item == "WorkOrderId")
                        WorkOrderId = httpRequest.Form[item];
                    if (item == "OldWorkOrderId")
                        OldWorkOrderId = httpRequest.Form[item];
                    if (item == "WorkOrderNo")
                        WorkOrderNo = httpRequest.Form[item];
                    if (item == "UploadBy")
                        UploadBy = httpRequest.Form[item];
                }
                if (!IsPlainName(WorkOrderNo))
                {
                    return res;
                }
                foreach (string file in httpRequest.Files)
                {
                    var dirPath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["WorkOrderDocs"]) + WorkOrderNo;
                    if (!System.IO.Directory.Exists(dirPath))
                    {
                        System.IO.Directory.CreateDirectory(dirPath);
                    }
                    var postedFile = httpRequest.Files[file];
                    var fileNamewoext = Path.GetFileNameWithoutExtension(postedFile.FileName);
                    var fileext = Path.GetExtension(postedFile.FileName);
                    if (IsServerScript(fileext))
                    {
                        return false;
                    }
                    newFileName = fileNamewoext + "_" + Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("yyyyMMddHHmmssfff") + fileext;
                    dirPath = dirPath + @"\" + newFileName;
                    postedFile.SaveAs(dirPath);
                    if (!string.IsNullOrEmpty(WorkOrderId) && !string.IsNullOrEmpty(OldWorkOrderId) && !string.IsNullOrEmpty(newFileName))
                    {
                        res = workOrderCModel.addWorkOrderDocuments(Convert.ToInt32(WorkOrderId), Convert.ToInt32(OldWorkOrderId), newFileName, WorkOrderNo, Convert.ToInt32(UploadBy));
                        if (res)
                        {
                            jobCModel.updateJobStatus(Convert.ToInt32(WorkOrderId));
                        }
                    }
                }

            }
            return res;
        }

        [HttpGet]
        public List<WorkOrderDocument> GetWorkOrderDocuments(string contact)
        {
            List<WorkOrderDocument> wod = workOrderCModel.getWorkOrderDocuments(Convert.ToInt32(contact));
            return wod;
        }

        [HttpPost]
        public bool DeleteWorkOrderDocuments(string contact, string value, string objectdata)
        {
            bool res = workOrderCModel.deleteWorkOrderDocuments(Convert.ToInt32(contact));
            if (res && IsPlainName(value) && IsPlainName(objectdata))
            {
                string filepath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["WorkOrderDocs"]) + value + "\\" + objectdata;
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
                string dirPath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["WorkOrderDocs"]) + value;
                var finfo = Directory.Exists(dirPath) && !Directory.EnumerateFiles(dirPath).Any();
                if (finfo)
                {
                    if (Directory.Exists(dirPath))
                    {
                        Directory.Delete(dirPath);
                    }
                }
            }
            return res;
        }

        [HttpGet]
        public List<WorkOrderAssignment> GetWorkOrderAssignment(string contact)
        {
            List<WorkOrderAssignment> wodt = workOrderCModel.getWorkOrderAssignment(Convert.ToInt32(contact));
            return wodt;
        }

        [HttpGet]
        public List<WorkOrderAssignment> GetWorkOrderAssignmentForUser(string contact)
        {
            List<WorkOrderAssignment> wodt = workOrderCModel.getWorkOrderAssignmentForUser(Convert.ToInt32(contact));
            return wodt;
        }

        [HttpPost]
        public bool DeleteWorkOrderAssignment(string contact)
        {
            bool res = workOrderCModel.deleteWorkOrderAssignment(Convert.ToInt32(contact));
            return res;
        }

        [HttpPost]
        public async Task<bool> SendEmailWorkOrderAssignment(List<WorkOrderAssignment> contact)
        {
            bool mailSent = await workOrderCModel.sendEmailWorkOrderAssignment(contact);
            return mailSent;
        }

        [HttpGet]
        public List<sp_GetWorkOrderForMaintenance_Result> GetWorkOrderForMaintenance(string contact)
        {
            List<sp_GetWorkOrderForMaintenance_Result> res = workOrderCModel.getWorkOrderForMaintenance(Convert.ToInt32(contact));
            return res;
        }

        [HttpGet]
        public List<sp_GetAssignWorkOrderForMaintenance_Result> GetAssignWorkOrderForMaintenance(string contact)
        {
            List<sp_GetAssignWorkOrderForMaintenance_Result> res = workOrderCModel.getAssignWorkOrderForMaintenance(Convert.ToInt32(contact));
            return res;
        }

        [HttpPost]
        public List<sp_GetJobMapForDashboard_Result> GetJobMapForDashboard(JobMapSearch contact)
        {
            List<sp_GetJobMapForDashboard_Result> lstjobmap = workOrderCModel.getJobMapForDashboard(contact);
            return lstjobmap;
        }
        [HttpGet]
        public List<sp_GetAssignWorkOrderForDashboard_Result> GetAssignWorkOrderForDashboard(string contact)
        {
            List<sp_GetAssignWorkOrderForDashboard_Result> lstjobmap = workOrderCModel.getAssignWorkOrderForDashboard(Convert.ToInt32(contact));
            return lstjobmap;
        }

        [HttpPost]
        public List<sp_GetWorkOrderAssigmentChart_Result> getWorkOrderAssigmentChart(ChartFilter contact)
        {
            List<sp_GetWorkOrderAssigmentChart_Result> lstres = workOrderCModel.getWorkOrderAssigmentChart(contact);
            return lstres;
        }

        [HttpGet]
        public ChartPIEChart GetWorkOrderAssignmentRoleBased(string contact)
        {
            ChartPIEChart charPIE = new ChartPIEChart();
            List<sp_GetWorkOrderAssignmentRoleBased_Result> res = workOrderCModel.getWorkOrderAssignmentRoleBased(Convert.ToInt32(contact));
            if (res.Count > 0)
            {
                int totalCount = res.Where(wo => wo.WorkOrderAssignmentStatus == "Created" || wo.WorkOrderAssignmentStatus == "Accepted" || wo.WorkOrderAssignmentStatus == "Completed").Count();
                int scheduledCount = res.Where(wo => wo.WorkOrderAssignmentStatus == "Created").Count();
                int assignedCount = res.Where(wo => wo.WorkOrderAssignmentStatus == "Accepted").Count();
                int completeCount = res.Where(wo => wo.WorkOrderAssignmentStatus == "Completed").Count();

                if (totalCount > 0)
                {
                    charPIE.Scheduled = ((scheduledCount * 100) / totalCount);                
                    charPIE.Assigned = ((assignedCount * 100) / totalCount);   
                    charPIE.Complete = ((completeCount * 100) / totalCount);
                }
            }
            return charPIE;
        }

        [HttpGet]
        public ChartPIEChart GetCompleteWorkOrderAssignmentRoleBased(string contact)
        {
            ChartPIEChart charPIE = new ChartPIEChart();
            List<sp_GetWorkOrderAssignmentRoleBased_Result> res = workOrderCModel.getWorkOrderAssignmentRoleBased(Convert.ToInt32(contact));
            if (res.Count > 0)
            {
                charPIE.Complete = res.Where(wo => wo.WorkOrderAssignmentStatus == "Completed").Count();               
            }
            return charPIE;
        }

        #endregion

        #region WorkOrderAssignment
        [HttpGet]
        public List<sp_GetWorkOrderAssignmentForCalendar_Result> GetWorkOrderAssignmentForCalendar(string contact)
        {
            List<sp_GetWorkOrderAssignmentForCalendar_Result> wodt = workOrderCModel.getWorkOrderAssignmentForCalendar(Convert.ToInt32(contact));
            return wodt;
        }

         [HttpGet]
        public List<sp_GetWorkOrderProjectManager_Result> GetWorkOrderProjectManager(string contact)
        {
            List<sp_GetWorkOrderProjectManager_Result> wodt = workOrderCModel.getWorkOrderProjectManager(Convert.ToInt32(contact));
            return wodt;
        }
        #endregion

        #region Activity

        [HttpGet]
        public List<sp_GetActivityTracker_Result> GetActivityTracker(string contact)
        {
            List<sp_GetActivityTracker_Result> res = activityCModel.getActivityTracker(contact);
            return res;
        }

        [HttpGet]
        public List<sp_GetActivityTrackerDocument_Result> GetActivityTrackerDocument(string contact)
        {
            List<sp_GetActivityTrackerDocument_Result> res = activityCModel.getActivityTrackerDocument(contact);
            return res;
        }
        #endregion

        #region SchedularQueue

        [HttpGet]
        public bool GetSchedulerDoneStatus(string contact)
        {
            bool isDone = schedularQueueCModel.getSchedulerDoneStatus(contact);
            return isDone;
        }

        [HttpPost]
        public bool AddNewSchedulerInQueue(string contact)
        {
            bool isInserted = schedularQueueCModel.addNewSchedulerInQueue(contact);
            return isInserted;
        }

        [HttpPost]
        public bool UpdateSchedulerInQueue(GeneralParam generalParam)
        {
            bool isUpdated = schedularQueueCModel.updateSchedulerInQueue(generalParam);
            return isUpdated;
        }

        [HttpPost]
        public bool CheckForNewSchedular(GeneralParam generalParam)
        {
            bool newSchedular = schedularQueueCModel.checkForNewSchedular(generalParam);
            return newSchedular;
        }

        [HttpGet]
        public List<SchedularQueue> CheckForNewSchedularQueue()
        {
            List<SchedularQueue> isNew = schedularQueueCModel.checkForNewSchedularQueue();
            return isNew;
        }
        #endregion

        #region Import
        [HttpPost]
        public void ImportManagerToJobDetails(JobWorkOrderCombinedList jobWorkOrderCombinedList)
        {
            if(jobWorkOrderCombinedList != null)
            {
                jobCModel.importManagerToJobDetails(jobWorkOrderCombinedList.JobDetailList, jobWorkOrderCombinedList.WorkOrderDetailList, jobWorkOrderCombinedList.DivisionDetailList);
            }
        }
        #endregion

        #region Maintenance

        [HttpPost]
        public int CreateMaintenance(Maintenance contact)
        {
            int res = maintenanceCModel.createMaintenance(contact);
            return res;
        }

        [HttpPost]
        public string CreateMaintenanceAssignment(MaintenanceAssignment contact)
        {
            string res = maintenanceCModel.createMaintenanceAssignment(contact);
            return res;
        }

        [HttpPost]
        public bool UpdateMaintenanceStatus(string contact, Maintenance value)
        {
            bool res = false;
            string[] contactList = contact.Split(',');
            foreach (string s in contactList)
            {
                value.ID = Convert.ToInt32(s);
                res = maintenanceCModel.updateMaintenanceStatus(value);
            }
            return res;
        }

        [HttpPost]
        public bool UpdateMaintenanceStatusforApp(string contact, string value)
        {
            bool res = maintenanceCModel.UpdateMaintenanceStatusforApp(Convert.ToInt32(contact), value);
            return res;
        }

        [HttpGet]
        public bool IsDeletedMaintenanceAssignment(string contact)
        {
            bool isDeleted = maintenanceCModel.isDeletedMaintenanceAssignment(Convert.ToInt32(contact));
            return isDeleted;
        }

        [HttpGet]
        public List<MaintenanceAssignment> GetMaintenanceAssignment(string contact)
        {
            List<MaintenanceAssignment> lstma = maintenanceCModel.getMaintenanceAssignment(Convert.ToInt32(contact));
            return lstma;
        }

        [HttpGet]
        public bool MaintenanceTypeExist(string contact, string value)
        {
            bool res = maintenanceCModel.maintenanceTypeExist(contact, Convert.ToInt32(value));
            return res;
        }

        [HttpPost]
        public bool CreateMaintenanceType(MaintenanceType contact)
        {
            bool res = maintenanceCModel.createMaintenanceType(contact);
            return res;
        }

        [HttpGet]
        public bool MaintenancePartTypeExist(string contact, string value)
        {
            bool res = maintenanceCModel.maintenancePartTypeExist(contact, Convert.ToInt32(value));
            return res;
        }

        [HttpPost]
        public bool CreateMaintenancePartType(MaintenancePartType contact)
        {
            bool res = maintenanceCModel.createMaintenancePartType(contact);
            return res;
        }

        [HttpGet]
        public List<MaintenanceType> GetMaintenanceType()
        {
            List<MaintenanceType> lstma = maintenanceCModel.getMaintenanceType();
            return lstma;
        }

        [HttpGet]
        public List<MaintenancePartType> GetMaintenancePartType()
        {
            List<MaintenancePartType> lstma = maintenanceCModel.getMaintenancePartType();
            return lstma;
        }

        [HttpGet]
        public List<MaintenanceType> GetActiveMaintenanceType()
        {
            List<MaintenanceType> lstma = maintenanceCModel.getMaintenanceType().Where(m => m.IsActive == true).ToList();
            return lstma;
        }

        [HttpGet]
        public List<MaintenancePartType> GetActiveMaintenancePartType()
        {
            List<MaintenancePartType> lstma = maintenanceCModel.getMaintenancePartType().Where(m => m.IsActive == true).ToList();
            return lstma;
        }

        [HttpPost]
        public bool DeleteMaintenanceType(string contact)
        {
            bool res = maintenanceCModel.deleteMaintenanceType(Convert.ToInt32(contact));
            return res;
        }

        [HttpPost]
        public bool DeleteMaintenancePartType(string contact)
        {
            bool res = maintenanceCModel.deleteMaintenancePartType(Convert.ToInt32(contact));
            return res;
        }

        [HttpPost]
        public List<Maintenance> GetMaintenanceDetails(SelreNor.WebAPI.Models.MaintenanceFilter contact)
        {
            List<Maintenance> res = maintenanceCModel.getMaintenanceDetails(contact);
            return res;
        }

        [HttpGet]
        public List<Maintenance> GetMaintenanceCreatedBy(string contact)
        {
            int userID = Convert.ToInt32(contact);
            List<Maintenance> returnResults = maintenanceCModel.getMaintenanceDetails(null).Where(mt => mt.UserID == userID).ToList();
            return returnResults;
        }

        [HttpGet]
        public Maintenance GetMaintenanceByID(string contact)
        {
            int mtId = Convert.ToInt32(contact);
            Maintenance mt = maintenanceCModel.getMaintenanceDetails(null).FirstOrDefault(a => a.ID == mtId);
            return mt;
        }

        [HttpGet]
        public List<Maintenance> GetMaintenanceByWONumber(string contact)
        {
            List<Maintenance> lstmt = maintenanceCModel.getMaintenanceDetails(null).Where(a => a.WorkOrderNo == contact).ToList();
            return lstmt;
        }

        [HttpGet]
        public List<MaintenanceDocument> GetMaintenanceDocument(string contact)
        {
            List<MaintenanceDocument> res = maintenanceCModel.getMaintenanceDocument(Convert.ToInt32(contact));
            return res;
        }

        [HttpGet]
        public List<MaintenanceDocument> GetMaintenanceDocumentByAssignID(string contact)
        {
            List<MaintenanceDocument> res = maintenanceCModel.getMaintenanceDocumentByAssignID(Convert.ToInt32(contact));
            return res;
        }

        [HttpPost]
        public bool AddMaintenanceDocument()
        {
            var httpRequest = HttpContext.Current.Request;
            string MaintenanceID = string.Empty;
            string newFileName = string.Empty;
            string UserId = string.Empty;
            string WorkOrderNo = string.Empty;
            bool res = false;
            if (httpRequest.Files.Count > 0)
            {
                foreach (string item in httpRequest.Form)
                {
                    if (item == "MaintenanceID")
                        MaintenanceID = httpRequest.Form[item];                  
                    if (item == "UserId")
                        UserId = httpRequest.Form[item];
                    if (item == "WorkOrderNo")
                        WorkOrderNo = httpRequest.Form[item];
                }
                if (!IsPlainName(WorkOrderNo))
                {
                    return res;
                }
                foreach (string file in httpRequest.Files)
                {
                    var dirPath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["MaintenanceDocs"]) + WorkOrderNo;
                    if (!System.IO.Directory.Exists(dirPath))
                    {
                        System.IO.Directory.CreateDirectory(dirPath);
                    }
                    var postedFile = httpRequest.Files[file];
                    var fileNamewoext = Path.GetFileNameWithoutExtension(postedFile.FileName);
                    var fileext = Path.GetExtension(postedFile.FileName);
                    if (IsServerScript(fileext))
                    {
                        return false;
                    }
                    newFileName = fileNamewoext + "_" + Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("yyyyMMddHHmmssfff") + fileext; ;
                    dirPath = dirPath + @"\" + newFileName;
                    postedFile.SaveAs(dirPath);
                    if (!string.IsNullOrEmpty(newFileName)  && !string.IsNullOrEmpty(MaintenanceID))
                    {
                        MaintenanceDocument mtd = new MaintenanceDocument();
                        mtd.MaintenanceID = Convert.ToInt32(MaintenanceID);
                        mtd.FileName = newFileName;                    
                        mtd.UserId = Convert.ToInt32(UserId);
                        mtd.WorkOrderNo = WorkOrderNo;
                        res = maintenanceCModel.createMaintenanceDocument(mtd);
                    }
                }

            }
            return res;
        }

        [HttpPost]
        public bool RemoveMaintenanceDocument(string contact, string value, string objectdata)
        {
            bool res = maintenanceCModel.removeMaintenanceDocument(Convert.ToInt32(contact));
            if (res && IsPlainName(value) && IsPlainName(objectdata))
            {
                string filepath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["MaintenanceDocs"]) + value + "\\" + objectdata;
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
                string dirPath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["MaintenanceDocs"]) + value;
                var finfo = Directory.Exists(dirPath) && !Directory.EnumerateFiles(dirPath).Any();
                if (finfo)
                {
                    if (Directory.Exists(dirPath))
                    {
                        Directory.Delete(dirPath);
                    }
                }
            }
            return res;
        }

        #endregion

        #region MaintenanceAssignment
        [HttpGet]
        public List<sp_GetAssignWOUserForMaintenance_Result> GetAssignWOUserForMaintenance(string contact)
        {
            List<sp_GetAssignWOUserForMaintenance_Result> res = maintenanceCModel.getAssignWOUserForMaintenance(Convert.ToInt32(contact));
            return res;
        }

        [HttpPost]
        public bool DeleteMaintenanceAssignment(string contact)
        {
            bool res = maintenanceCModel.deleteMaintenanceAssignment(Convert.ToInt32(contact));
            return res;
        }

        [HttpGet]
        public bool IsMaintenanceAssignment(string contact)
        {
            bool res = maintenanceCModel.isMaintenanceAssignment(Convert.ToInt32(contact));
            return res;
        }

        [HttpPost]
        public async Task<bool> SendEmailMaintenanceAssignment(List<MaintenanceAssignment> contact)
        {
            bool mailSent = await maintenanceCModel.sendEmailMaintenanceAssignment(contact);
            return mailSent;
        }

        [HttpGet]
        public List<MaintenanceAssignment> GetMaintenanceAssignmentForUser(string contact)
        {
            List<MaintenanceAssignment> lstma = maintenanceCModel.getMaintenanceAssignmentForUser(Convert.ToInt32(contact));
            return lstma;
        }

        [HttpGet]
        public List<sp_GetCompletedMaintenanceOrWorkOrderAssignment_Result> GetCompletedMaintenanceOrWorkOrderAssignment(string contact)
        {
            List<sp_GetCompletedMaintenanceOrWorkOrderAssignment_Result> lstma = maintenanceCModel.getCompletedMaintenanceOrWorkOrderAssignment(Convert.ToInt32(contact));
            return lstma;
        }

        [HttpPost]
        public List<sp_GetMaintenanceMapForDashboard_Result> GetMaintenanceMapForDashboard(JobMapSearch contact)
        {
            List<sp_GetMaintenanceMapForDashboard_Result> lstjobmap = maintenanceCModel.getMaintenanceMapForDashboard(contact);
            return lstjobmap;
        }

        [HttpGet]
        public int GetRoleBasedMaintenance(string contact)
        {
            List<sp_GetRoleBasedMaintenance_Result> res = maintenanceCModel.getRoleBasedMaintenance(Convert.ToInt32(contact));
            return res.Count();
        }

        [HttpGet]
        public List<sp_GetClientForMaintenance_Result> GetClientForMaintenance(string contact)
        {
            List<sp_GetClientForMaintenance_Result> lstresult = maintenanceCModel.getClientForMaintenance(Convert.ToInt32(contact));
            return lstresult;
        }

        [HttpGet]
        public List<sp_GetRaisedByForMaintenance_Result> GetRaisedByForMaintenance(string contact)
        {
            List<sp_GetRaisedByForMaintenance_Result> lstresult = maintenanceCModel.getRaisedByForMaintenance(Convert.ToInt32(contact));
            return lstresult;
        }

        [HttpPost]
        public bool CreateMaintenanceTaskDocument()
        {
            var httpRequest = HttpContext.Current.Request;
            string MtAssignmentID = string.Empty;
            string newFileName = string.Empty;           
            string TaskDescription = string.Empty;
            bool res = false;
            if (httpRequest.Files.Count > 0)
            {
                foreach (string item in httpRequest.Form)
                {
                    if (item == "MtAssignmentID")
                        MtAssignmentID = httpRequest.Form[item];                   
                    if (item == "TaskDescription")
                        TaskDescription = httpRequest.Form[item];
                }
                foreach (string file in httpRequest.Files)
                {
                    var dirPath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["MaintenanceTaskDocs"]);
                    if (!System.IO.Directory.Exists(dirPath))
                    {
                        System.IO.Directory.CreateDirectory(dirPath);
                    }
                    var postedFile = httpRequest.Files[file];
                    var fileNamewoext = Path.GetFileNameWithoutExtension(postedFile.FileName);
                    var fileext = Path.GetExtension(postedFile.FileName);
                    if (IsServerScript(fileext))
                    {
                        return false;
                    }
                    newFileName = fileNamewoext + "_" + Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("yyyyMMddHHmmssfff") + fileext; ;
                    dirPath = dirPath + @"\" + newFileName;
                    postedFile.SaveAs(dirPath);
                    if (!string.IsNullOrEmpty(newFileName) && !string.IsNullOrEmpty(MtAssignmentID))
                    {
                        MaintenanceTaskDocument mtd = new MaintenanceTaskDocument();
                        mtd.MtAssignmentID = Convert.ToInt32(MtAssignmentID);
                        mtd.FileName = newFileName;                    
                        mtd.TaskDescription = TaskDescription;
                        res = maintenanceCModel.createMaintenanceTaskDocument(mtd);
                    }
                }

            }
            return res;
        }

        [HttpGet]
        public List<MaintenanceTaskDocument> GetMaintenanceTaskDocumentForApp(string contact)
        {
            int mtAssignID = Convert.ToInt32(contact);
            List<MaintenanceTaskDocument> lstmd = maintenanceCModel.getMaintenanceTaskDocument().Where(mtd => mtd.MtAssignmentID == mtAssignID).ToList();
            return lstmd;
        }

        [HttpGet]
        public List<MaintenanceAssignment> GetMaintenanceTaskDocumentForWeb(string contact)
        {
            List<MaintenanceAssignment> res = maintenanceCModel.getMaintenanceTaskDocumentForWeb(Convert.ToInt32(contact));
            return res;
        }
        #endregion

        #region Timesheet
        [HttpPost]
        public bool CreateTimesheetDaily(TimesheetDaily contact)
        {
            bool res = timesheetCModel.createTimesheetDaily(contact);
            return res;
        }
       

        [HttpPost]
        public string UpdateTimesheetDailyForApp(TimesheetDaily contact)
        {
            string res = timesheetCModel.updateTimesheetDailyForApp(contact);
            return res;
        }

        [HttpPost]
        public bool UpdateTimesheetDailyStatusForApp(string contact, bool value, string objectdata)
        {
            bool res = timesheetCModel.updateTimesheetDailyStatusForApp(Convert.ToInt32(contact), value, objectdata);
            return res;
        }

        [HttpGet]
        public List<TimesheetDaily> GetTimesheetDaily(string contact)
        {
            List<TimesheetDaily> res = timesheetCModel.getTimesheetDaily(Convert.ToInt32(contact));
            return res;
        }

        [HttpGet]
        public List<sp_GetTimesheetByUserId_Result> GetTimesheetByUserId(string contact)
        {
            List<sp_GetTimesheetByUserId_Result> res = timesheetCModel.getTimesheetByUserId(Convert.ToInt32(contact));
            return res;
        }

        [HttpGet]
        public sp_GetTimesheetTotalByUserId_Result GetTimesheetTotalByUserId(string contact)
        {
            sp_GetTimesheetTotalByUserId_Result res = timesheetCModel.getTimesheetTotalByUserId(Convert.ToInt32(contact));
            return res;
        }

        [HttpPost]
        public bool CreateTimesheetTrack(string contact)
        {
            bool res = timesheetCModel.createTimesheetTrack(Convert.ToInt32(contact));
            return res;
        }

        [HttpPost]
        public bool UpdateTimesheetTrack(string contact, TimesheetTrack value)
        {
            bool res = false;
            string[] contactList = contact.Split(',');
            foreach (string s in contactList)
            {
                value.WorkOrderAssignmentId = Convert.ToInt32(s);
                res = timesheetCModel.updateTimesheetTrack(value);
            }
            return res;
        }

        [HttpGet]
        public List<sp_GetTimesheetTrack_Result> GetTimesheetTrackList()
        {
            List<sp_GetTimesheetTrack_Result> res = timesheetCModel.getTimesheetTrackList();
            return res;
        }

        [HttpGet]
        public sp_GetTimesheetTrack_Result GetTimesheetTrack(string contact)
        {
            int woAsgtId = Convert.ToInt32(contact);
            sp_GetTimesheetTrack_Result res = timesheetCModel.getTimesheetTrackList().FirstOrDefault(tst => tst.TimeTrackId == woAsgtId);
            return res;
        }

        [HttpGet]
        public List<sp_GetTimesheetTrack_Result> GetTimesheetTrackFilteredList(string contact, string value, string objectdata)
        {
            int empid = 0;
            string stype = string.Empty;
            if (contact.Contains(undefined))
            {
                empid = Convert.ToInt32(contact.Substring(10)); //undefinedEmployeeID 
                contact = contact.Substring(0, 9); //undefined
            }
            else
            {
                string[] conlist = contact.Split('-');
                empid = Convert.ToInt32(conlist[1]);
                stype = conlist[2];
                contact = conlist[0];
            }
            int stageid = contact == "null" || contact == undefined ? 3 : Convert.ToInt32(contact);
            int tdid = objectdata == "null" ? 0 : Convert.ToInt32(objectdata);
            if (contact == null && value == null && objectdata == null)
            {
                List<sp_GetTimesheetTrack_Result> nullres = timesheetCModel.getTimesheetTrackFilteredList(empid, stageid, DateTime.MinValue, DateTime.MinValue, tdid, string.Empty);
                return nullres;
            }
            else
            {
                if (value != "null")
                {
                    DateTime selectedDate = Convert.ToDateTime(value);
                    int mondaydiff = ((int)DayOfWeek.Monday - (int)selectedDate.DayOfWeek - 7) % 7;
                    DateTime monday = selectedDate.AddDays(mondaydiff);
                    DateTime sunday = monday.AddDays(7).AddSeconds(-1);
                    List<sp_GetTimesheetTrack_Result> res = timesheetCModel.getTimesheetTrackFilteredList(empid, stageid, monday, sunday, tdid, stype);
                    return res;
                }
                else
                {
                    List<sp_GetTimesheetTrack_Result> elseres = timesheetCModel.getTimesheetTrackFilteredList(empid, stageid, DateTime.MinValue, DateTime.MinValue, tdid, stype);
                    return elseres;
                }

            }
        }

        [HttpPost]
        public bool UpdateTimesheetDaily(string contact, TimesheetDaily value)
        {
            bool res = false;
            string[] contactList = contact.Split(',');
            if (!string.IsNullOrEmpty(contactList[1].Trim()))
            {
                if (contactList[1].Contains(undefined))
                {
                    contactList[1] = contactList[1].Replace(undefined, "00");
                }
                TimeSpan ts = TimeSpan.Parse(contactList[1].Replace('-', ':'));
                value.TotalBreakTime = Convert.ToString(ts);
            }
            res = timesheetCModel.UpdateTimesheetDaily(Convert.ToInt32(contactList[0]), value);
            return res;
        }

        [HttpPost]
        public bool ApproveRejectTimesheet(string contact, TimesheetDaily value)
        {
            bool res = false;
            string[] contactList = contact.Split(',');
            foreach (string s in contactList)
            {
                value.ID = Convert.ToInt32(s);
                res = timesheetCModel.ApproveRejectTimesheet(value);
            }
            return res;
        }

        [HttpGet]
        public List<TimesheetDaily> GetTimesheetListByWorkOrderAssID(string contact, string value, string objectdata)
        {
            List<TimesheetDaily> res = timesheetCModel.getTimesheetListByWorkOrderAssID(Convert.ToInt32(contact),Convert.ToInt32(value),objectdata);
            return res;
        }

        public TimesheetDaily GetTimesheetByWorkOrderAssID(string contact, string value, string objectdata)
        {
            TimesheetDaily res = new TimesheetDaily();
            TimesheetDaily sReturnVal = timesheetCModel.GetTimesheetByWorkOrderAssID(Convert.ToInt32(contact), Convert.ToInt32(value), objectdata);
            res.ID = sReturnVal.ID;
            res.WorkOrderAssignmentID = sReturnVal.WorkOrderAssignmentID;
            res.UserId = sReturnVal.UserId;
            res.StartTime = sReturnVal.StartTime;
            res.EndTime = sReturnVal.EndTime;
            res.BreakStartTime = sReturnVal.BreakStartTime;
            res.BreakEndTime = sReturnVal.BreakEndTime;
            res.StartLat = sReturnVal.StartLat;
            res.StartLong = sReturnVal.StartLong;
            res.EndLat = sReturnVal.EndLat;
            res.EndLong = sReturnVal.EndLong;
            res.StartBreakLat = sReturnVal.StartBreakLat;
            res.StartBreakLong = sReturnVal.StartBreakLong;
            res.EndBreakLat = sReturnVal.EndBreakLat;
            res.EndBreakLong = sReturnVal.EndBreakLong;
            res.InProgress = sReturnVal.InProgress;
            return res;
        }


        [HttpGet]
        public bool GetCurrentStartTimesheet(string contact, string value, string objectdata)
        {
            bool res = timesheetCModel.getCurrentStartTimesheet(Convert.ToInt32(contact), Convert.ToInt32(value), objectdata);
            return res;
        }

        [HttpPost]
        public bool AddTimesheetStartTime(TimesheetDaily Tsd)
        {
            bool res = timesheetCModel.AddTimesheetStartTime(Tsd);
            return res;
        }

        [HttpPost]
        public bool UpdateTimesheetTime(TimesheetDaily Tsd)
        {
            bool res = timesheetCModel.UpdateTimesheetTime(Tsd);
            return res;
        }

        [HttpGet]
        public decimal GetRoleBasedTimeSheetHours(string contact)
        {
            decimal hours = timesheetCModel.getRoleBasedTimeSheetHours(Convert.ToInt32(contact));
            return hours;
        }


        #endregion

        #region Division
        [HttpGet]
        public List<Division> GetAllDivision()
        {
            List<Division> division = divisionCModel.getAllDivisions();
            return division;
        }

        [HttpGet]
        public List<sp_GetDivisionForCalendar_Result> GetDivisionForCalendar(string contact)
        {
            List<sp_GetDivisionForCalendar_Result> division = divisionCModel.getDivisionForCalendar(Convert.ToInt32(contact));
            return division;
        }

        [HttpGet]
        public List<Division> GetDivisionByUser(string contact)
        {
            var sUserID = Convert.ToInt32(contact);
            List<Division> division = divisionCModel.getDivisionByUser(sUserID);
            return division;
        }

        #endregion

        #region ChecklistForm

        [HttpGet]
        public List<sp_GetChecklistForm_Result> GetCheckListFormList()
        {
            List<sp_GetChecklistForm_Result> chkList = checklistFormCModel.GetChecklistFormList();
            return chkList;
        }

        [HttpPost]
        public int CreateCheckListForm(ChecklistForm contact)
        {
            int formId = checklistFormCModel.CreateCheckListForm(contact);
            return formId;

        }

        [HttpGet]
        public ChecklistForm GetCheckListFormByID(string contact)
        {
            ChecklistForm form = checklistFormCModel.GetCheckListFormByID(Convert.ToInt32(contact)).FirstOrDefault();
            return form;

        }

        [HttpPost]
        public int CreateNewTask(string contact, ChecklistFormVersionTask value)
        {
            string checklistFormId = contact.Substring(0, contact.IndexOf('-'));
            string userId = contact.Substring(contact.IndexOf('-') + 1);
            int res = checklistFormCModel.CreateNewTask(value, Convert.ToInt32(checklistFormId), Convert.ToInt32(userId));
            return res;

        }

        [HttpGet]
        public List<ChecklistFormVersionTask> GetTasksByFormID(string contact)
        {
            List<ChecklistFormVersionTask> tasks = checklistFormCModel.GetTasksByFormID(Convert.ToInt32(contact));
            return tasks;

        }

        [HttpPost]
        public bool DeleteCheckListFormTask(string contact)
        {
            bool result = checklistFormCModel.deleteCheckListFormTask(Convert.ToInt32(contact));
            return result;
        }

        [HttpPost]
        public bool UpdateCheckListFormStatus(ChecklistForm contact)
        {
            bool result = checklistFormCModel.updateCheckListFormStatus(contact);
            return result;
        }


        [HttpGet]
        public List<sp_GetChecklistFormWorkOrderAssignment_Result> GetChecklistFormWorkOrderAssignment(string contact)
        {
            List<sp_GetChecklistFormWorkOrderAssignment_Result> res = checklistFormCModel.getChecklistFormWorkOrderAssignment(Convert.ToInt64(contact));
            return res;
        }

        [HttpGet]
        public List<sp_GetChecklistFormWOAssignmentTaskAnswer_Result> GetChecklistFormWOAssignmentTaskAnswer(string contact, string value, string objectdata)
        {
            List<sp_GetChecklistFormWOAssignmentTaskAnswer_Result> res = checklistFormCModel.getChecklistFormWOAssignmentTaskAnswer(Convert.ToInt32(contact), Convert.ToInt32(value), Convert.ToInt32(objectdata));
            return res;
        }

        [HttpGet]
        public List<sp_GetChecklistFormForWODone_Result> GetChecklistFormForWODone(string contact)
        {
            List<sp_GetChecklistFormForWODone_Result> res = checklistFormCModel.getChecklistFormForWODone(Convert.ToInt64(contact));
            return res;
        }

        [HttpGet]
        public List<sp_GetChecklistFormTaskForWODone_Result> GetChecklistFormTaskForWODone(string contact, string value, string objectdata)
        {
            List<sp_GetChecklistFormTaskForWODone_Result> res = checklistFormCModel.getChecklistFormTaskForWODone(Convert.ToInt32(contact), Convert.ToInt32(value), Convert.ToInt32(objectdata));
            return res;
        }

        [HttpPost]
        public bool CreateChecklistFormUserTaskAnswer(CheckListObject contact)
        {
            bool res = checklistFormCModel.CreateChecklistFormUserTaskAnswer(contact.CheckListUser, contact.CheckListTaskAnswer);
            return res;
        }

        [HttpGet]
        public bool CheckChkListFormListExist(string contact, string value)
        {
            bool res = checklistFormCModel.checkChkListFormListExist(contact, Convert.ToInt32(value));
            return res;
        }
        #endregion

        #region ChecklistDocument

        [HttpPost]
        public bool AddChecklistDocument()
        {
            var httpRequest = HttpContext.Current.Request;
            string ChecklistFormID = string.Empty;
            string newFileName = string.Empty;
            string UploadBy = string.Empty;
            string WorkOrderId = string.Empty;
            bool res = false;
            if (httpRequest.Files.Count > 0)
            {
                foreach (string item in httpRequest.Form)
                {
                    if (item == "ChecklistFormID")
                        ChecklistFormID = httpRequest.Form[item];
                    if (item == "UploadBy")
                        UploadBy = httpRequest.Form[item];
                    if (item == "WorkOrderId")
                        WorkOrderId = httpRequest.Form[item];
                }
                foreach (string file in httpRequest.Files)
                {
                    var dirPath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["ChecklistDocument"]);
                    if (!System.IO.Directory.Exists(dirPath))
                    {
                        System.IO.Directory.CreateDirectory(dirPath);
                    }
                    var postedFile = httpRequest.Files[file];
                    var fileNamewoext = Path.GetFileNameWithoutExtension(postedFile.FileName);
                    var fileext = Path.GetExtension(postedFile.FileName);
                    if (IsServerScript(fileext))
                    {
                        return false;
                    }
                    newFileName = fileNamewoext + "_" + Common.Common.GetCurrentAESTDateTime(DateTime.UtcNow).ToString("yyyyMMddHHmmssfff") + fileext; ;
                    dirPath = dirPath + @"\" + newFileName;
                    postedFile.SaveAs(dirPath);
                    if (!string.IsNullOrEmpty(ChecklistFormID) && !string.IsNullOrEmpty(UploadBy) && !string.IsNullOrEmpty(WorkOrderId) && !string.IsNullOrEmpty(newFileName))
                    {
                        res = checklistFormCModel.addChecklistDocument(newFileName, Convert.ToInt32(UploadBy), Convert.ToInt32(ChecklistFormID), Convert.ToInt32(WorkOrderId));
                    }
                }

            }
            return res;
        }

        [HttpPost]
        public bool DeleteChecklistDocument(string contact, string value)
        {
            bool res = checklistFormCModel.deleteChecklistDocument(Convert.ToInt32(contact));
            if (res && IsPlainName(value))
            {
                string filepath = HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["ChecklistDocument"]) + @"\" + value;
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
            }
            return res;
        }



        [HttpGet]
        public List<ChecklistDocument> GetChecklistDocument(string contact, string value, string objectdata)
        {
            List<ChecklistDocument> res = checklistFormCModel.getChecklistDocument(Convert.ToInt32(contact), Convert.ToInt32(value), Convert.ToInt32(objectdata));
            return res;
        }
        #endregion

        #region Notification
        [HttpGet]
        public List<sp_GetNotification_Result> GetNotification(string contact)
        {
            List<sp_GetNotification_Result> notify = notificationCModel.getNotification(Convert.ToInt32(contact));
            return notify;
        }

        [HttpPost]
        public bool UpdateNotification(string contact, string value)
        {
            bool notify = notificationCModel.updateNotification(Convert.ToInt32(contact), Convert.ToInt32(value));
            return notify;
        }

        #endregion

        private static bool IsPlainName(string name)
        {
            return name == Path.GetFileName(name) && name != "." && name != "..";
        }

        /// <summary>
        /// Whether the web server runs a file of this extension as code rather than serving it, so
        /// that an upload of it is refused.
        /// </summary>
        private static bool IsServerScript(string fileext)
        {
            string[] scripts = { ".aspx", ".ashx", ".asmx", ".axd", ".svc", ".rem", ".soap", ".cshtml", ".vbhtml", ".xamlx", ".asp", ".asa", ".cdx", ".cer", ".shtml", ".shtm", ".stm" };
            return scripts.Contains(fileext.TrimEnd(' ', '.').ToLowerInvariant());
        }

    }
}
