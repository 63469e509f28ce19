namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;

    /// <summary>
    /// The database: one set per table (named after its entity class), and one method per stored
    /// procedure that runs the PostgreSQL function of that name at once and hands back its rows.
    /// </summary>
    public partial class SelreNorDBEntities : DbContext, IObjectContextAdapter
    {
        public virtual DbSet<AccessRole> AccessRoles { get; set; }
        public virtual DbSet<ActivityTracker> ActivityTrackers { get; set; }
        public virtual DbSet<ChecklistDocument> ChecklistDocuments { get; set; }
        public virtual DbSet<ChecklistFormUserTaskAnswer> ChecklistFormUserTaskAnswers { get; set; }
        public virtual DbSet<ChecklistFormVersionTask> ChecklistFormVersionTasks { get; set; }
        public virtual DbSet<ChecklistFormVersion> ChecklistFormVersions { get; set; }
        public virtual DbSet<ChecklistFormWOAssignmentUser> ChecklistFormWOAssignmentUsers { get; set; }
        public virtual DbSet<ChecklistFormWorkOrderAssignment> ChecklistFormWorkOrderAssignments { get; set; }
        public virtual DbSet<ChecklistForm> ChecklistForms { get; set; }
        public virtual DbSet<Country> Countries { get; set; }
        public virtual DbSet<Division> Divisions { get; set; }
        public virtual DbSet<EmployeeDetail> EmployeeDetails { get; set; }
        public virtual DbSet<JobDetail> JobDetails { get; set; }
        public virtual DbSet<LastSyncDetail> LastSyncDetails { get; set; }
        public virtual DbSet<MaintenanceAssignment> MaintenanceAssignments { get; set; }
        public virtual DbSet<MaintenanceDocument> MaintenanceDocuments { get; set; }
        public virtual DbSet<MaintenancePartType> MaintenancePartTypes { get; set; }
        public virtual DbSet<MaintenanceTaskDocument> MaintenanceTaskDocuments { get; set; }
        public virtual DbSet<MaintenanceType> MaintenanceTypes { get; set; }
        public virtual DbSet<Maintenance> Maintenances { get; set; }
        public virtual DbSet<Notification> Notifications { get; set; }
        public virtual DbSet<Role> Roles { get; set; }
        public virtual DbSet<SchedularQueue> SchedularQueues { get; set; }
        public virtual DbSet<StagEmployeeDetail> StagEmployeeDetails { get; set; }
        public virtual DbSet<State> States { get; set; }
        public virtual DbSet<TimesheetDaily> TimesheetDailies { get; set; }
        public virtual DbSet<TimesheetTrack> TimesheetTracks { get; set; }
        public virtual DbSet<UserDevice> UserDevices { get; set; }
        public virtual DbSet<WorkOrderAssignment> WorkOrderAssignments { get; set; }
        public virtual DbSet<WorkOrderDocument> WorkOrderDocuments { get; set; }
        public virtual DbSet<WorkOrder> WorkOrders { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseNpgsql(ConfigurationManager.ConnectionStrings["SelreNorDBEntities"].ConnectionString);
        }

        /// <summary>
        /// Every scalar property is a column; navigations and lists are left out, as no model code
        /// walks them. The sp_..._Result classes are keyless rows of the functions.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            var tables = GetType().GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)).Select(p => p.PropertyType.GetGenericArguments()[0]).ToList();
            var results = typeof(SelreNorDBEntities).Assembly.GetTypes().Where(t => t.Namespace == typeof(SelreNorDBEntities).Namespace && t.Name.StartsWith("sp_") && t.Name.EndsWith("_Result")).ToList();
            foreach (var type in tables.Concat(results))
            {
                var entity = modelBuilder.Entity(type);
                if (results.Contains(type))
                    entity.HasNoKey();
                else
                    entity.ToTable(type.Name);
                foreach (var property in type.GetProperties().Where(p => !IsScalar(p.PropertyType)))
                    entity.Ignore(property.Name);
            }
            foreach (var type in modelBuilder.Model.GetEntityTypes().Select(e => e.ClrType).Except(tables.Concat(results)).ToList())
                modelBuilder.Ignore(type);
        }

        private static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan);
        }

        /// <summary>
        /// Saves the changes; the name is who made them, which no table records.
        /// </summary>
        public int CustomSaveChanges(string userName)
        {
            return SaveChanges();
        }

        ObjectContext IObjectContextAdapter.ObjectContext
        {
            get { return new ObjectContext(this); }
        }

        private static string Call(string function, int count)
        {
            return "\"" + function + "\"(" + string.Join(", ", Enumerable.Range(0, count).Select(i => "{" + i + "}")) + ")";
        }

        private List<T> Rows<T>(string function, params object[] args) where T : class
        {
            return Set<T>().FromSqlRaw("SELECT * FROM " + Call(function, args.Length), args).ToList();
        }

        private int Execute(string function, params object[] args)
        {
            return Database.ExecuteSqlRaw("SELECT " + Call(function, args.Length), args);
        }

        private List<T> Values<T>(string function, params object[] args)
        {
            var connection = Database.GetDbConnection();
            Database.OpenConnection();
            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM " + string.Format(Call(function, args.Length), Enumerable.Range(0, args.Length).Select(i => (object)("@p" + i)).ToArray());
                    for (int i = 0; i < args.Length; i++)
                    {
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = "p" + i;
                        parameter.Value = args[i] ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    var values = new List<T>();
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            values.Add(reader.IsDBNull(0) ? default(T) : (T)Convert.ChangeType(reader.GetValue(0), Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T)));
                    return values;
                }
            }
            finally
            {
                Database.CloseConnection();
            }
        }

        public virtual List<sp_CompareStagToEmployee_Result> sp_CompareStagToEmployee() => Rows<sp_CompareStagToEmployee_Result>(nameof(sp_CompareStagToEmployee));
        public virtual List<sp_CreateTimesheetTrack_Result> sp_CreateTimesheetTrack(Nullable<int> workOrderAssignmentId) => Rows<sp_CreateTimesheetTrack_Result>(nameof(sp_CreateTimesheetTrack), workOrderAssignmentId);
        public virtual List<sp_GetActivityTracker_Result> sp_GetActivityTracker(string workOrderNo) => Rows<sp_GetActivityTracker_Result>(nameof(sp_GetActivityTracker), workOrderNo);
        public virtual List<sp_GetActivityTrackerDocument_Result> sp_GetActivityTrackerDocument(string workOrderNo) => Rows<sp_GetActivityTrackerDocument_Result>(nameof(sp_GetActivityTrackerDocument), workOrderNo);
        public virtual List<sp_GetAssignWOUserForMaintenance_Result> sp_GetAssignWOUserForMaintenance(Nullable<int> userID) => Rows<sp_GetAssignWOUserForMaintenance_Result>(nameof(sp_GetAssignWOUserForMaintenance), userID);
        public virtual List<sp_GetAssignWorkOrderForDashboard_Result> sp_GetAssignWorkOrderForDashboard(Nullable<int> userID) => Rows<sp_GetAssignWorkOrderForDashboard_Result>(nameof(sp_GetAssignWorkOrderForDashboard), userID);
        public virtual List<sp_GetAssignWorkOrderForMaintenance_Result> sp_GetAssignWorkOrderForMaintenance(Nullable<int> userID) => Rows<sp_GetAssignWorkOrderForMaintenance_Result>(nameof(sp_GetAssignWorkOrderForMaintenance), userID);
        public virtual List<sp_GetChecklistForm_Result> sp_GetChecklistForm() => Rows<sp_GetChecklistForm_Result>(nameof(sp_GetChecklistForm));
        public virtual List<sp_GetChecklistFormForWODone_Result> sp_GetChecklistFormForWODone(Nullable<long> workOrderID) => Rows<sp_GetChecklistFormForWODone_Result>(nameof(sp_GetChecklistFormForWODone), workOrderID);
        public virtual List<sp_GetChecklistFormTaskForWODone_Result> sp_GetChecklistFormTaskForWODone(Nullable<int> checklistFormID, Nullable<int> userID, Nullable<int> workOrderID) => Rows<sp_GetChecklistFormTaskForWODone_Result>(nameof(sp_GetChecklistFormTaskForWODone), checklistFormID, userID, workOrderID);
        public virtual List<sp_GetChecklistFormWOAssignmentTaskAnswer_Result> sp_GetChecklistFormWOAssignmentTaskAnswer(Nullable<int> workOrderID, Nullable<int> checklistFormID, Nullable<int> userID) => Rows<sp_GetChecklistFormWOAssignmentTaskAnswer_Result>(nameof(sp_GetChecklistFormWOAssignmentTaskAnswer), workOrderID, checklistFormID, userID);
        public virtual List<sp_GetChecklistFormWorkOrderAssignment_Result> sp_GetChecklistFormWorkOrderAssignment(Nullable<long> workOrderID) => Rows<sp_GetChecklistFormWorkOrderAssignment_Result>(nameof(sp_GetChecklistFormWorkOrderAssignment), workOrderID);
        public virtual List<sp_GetClientForCalendar_Result> sp_GetClientForCalendar(Nullable<int> userID) => Rows<sp_GetClientForCalendar_Result>(nameof(sp_GetClientForCalendar), userID);
        public virtual List<sp_GetClientForMaintenance_Result> sp_GetClientForMaintenance(Nullable<int> userID) => Rows<sp_GetClientForMaintenance_Result>(nameof(sp_GetClientForMaintenance), userID);
        public virtual List<sp_GetCompletedMaintenanceOrWorkOrderAssignment_Result> sp_GetCompletedMaintenanceOrWorkOrderAssignment(Nullable<int> userID) => Rows<sp_GetCompletedMaintenanceOrWorkOrderAssignment_Result>(nameof(sp_GetCompletedMaintenanceOrWorkOrderAssignment), userID);
        public virtual List<sp_GetDivisionForCalendar_Result> sp_GetDivisionForCalendar(Nullable<int> userID) => Rows<sp_GetDivisionForCalendar_Result>(nameof(sp_GetDivisionForCalendar), userID);
        public virtual List<sp_GetJobDetailForCalendar_Result> sp_GetJobDetailForCalendar(Nullable<int> userID) => Rows<sp_GetJobDetailForCalendar_Result>(nameof(sp_GetJobDetailForCalendar), userID);
        public virtual List<sp_GetJobMapForDashboard_Result> sp_GetJobMapForDashboard(Nullable<int> userID) => Rows<sp_GetJobMapForDashboard_Result>(nameof(sp_GetJobMapForDashboard), userID);
        public virtual List<sp_GetJobsProjectManager_Result> sp_GetJobsProjectManager() => Rows<sp_GetJobsProjectManager_Result>(nameof(sp_GetJobsProjectManager));
        public virtual List<sp_GetMaintenanceMapForDashboard_Result> sp_GetMaintenanceMapForDashboard(Nullable<int> userID) => Rows<sp_GetMaintenanceMapForDashboard_Result>(nameof(sp_GetMaintenanceMapForDashboard), userID);
        public virtual List<sp_GetNotification_Result> sp_GetNotification(Nullable<int> userID) => Rows<sp_GetNotification_Result>(nameof(sp_GetNotification), userID);
        public virtual List<sp_GetProjectManagerForCalendar_Result> sp_GetProjectManagerForCalendar(Nullable<int> userID) => Rows<sp_GetProjectManagerForCalendar_Result>(nameof(sp_GetProjectManagerForCalendar), userID);
        public virtual List<sp_GetRaisedByForMaintenance_Result> sp_GetRaisedByForMaintenance(Nullable<int> userID) => Rows<sp_GetRaisedByForMaintenance_Result>(nameof(sp_GetRaisedByForMaintenance), userID);
        public virtual List<sp_GetRoleBasedJobClient_Result> sp_GetRoleBasedJobClient(Nullable<int> userID, Nullable<int> divisionID) => Rows<sp_GetRoleBasedJobClient_Result>(nameof(sp_GetRoleBasedJobClient), userID, divisionID);
        public virtual List<sp_GetRoleBasedJobStatus_Result> sp_GetRoleBasedJobStatus(Nullable<int> userID) => Rows<sp_GetRoleBasedJobStatus_Result>(nameof(sp_GetRoleBasedJobStatus), userID);
        public virtual List<sp_GetRoleBasedMaintenance_Result> sp_GetRoleBasedMaintenance(Nullable<int> userID) => Rows<sp_GetRoleBasedMaintenance_Result>(nameof(sp_GetRoleBasedMaintenance), userID);
        public virtual List<Nullable<decimal>> sp_GetRoleBasedTimeSheetHours(Nullable<int> userID) => Values<Nullable<decimal>>(nameof(sp_GetRoleBasedTimeSheetHours), userID);
        public virtual List<sp_GetRoleBasedUser_Result> sp_GetRoleBasedUser(Nullable<int> userID) => Rows<sp_GetRoleBasedUser_Result>(nameof(sp_GetRoleBasedUser), userID);
        public virtual List<sp_GetTimesheetByUserId_Result> sp_GetTimesheetByUserId(Nullable<int> userID) => Rows<sp_GetTimesheetByUserId_Result>(nameof(sp_GetTimesheetByUserId), userID);
        public virtual List<sp_GetTimesheetTotalByUserId_Result> sp_GetTimesheetTotalByUserId(Nullable<int> userID) => Rows<sp_GetTimesheetTotalByUserId_Result>(nameof(sp_GetTimesheetTotalByUserId), userID);
        public virtual List<sp_GetTimesheetTrack_Result> sp_GetTimesheetTrack() => Rows<sp_GetTimesheetTrack_Result>(nameof(sp_GetTimesheetTrack));
        public virtual List<sp_GetWorkOrderAssigmentChart_Result> sp_GetWorkOrderAssigmentChart(Nullable<DateTime> fromDate, Nullable<DateTime> toDate, Nullable<int> userID, Nullable<int> divisionID, string chartType) => Rows<sp_GetWorkOrderAssigmentChart_Result>(nameof(sp_GetWorkOrderAssigmentChart), fromDate, toDate, userID, divisionID, chartType);
        public virtual List<sp_GetWorkOrderAssignmentForCalendar_Result> sp_GetWorkOrderAssignmentForCalendar(Nullable<int> userID) => Rows<sp_GetWorkOrderAssignmentForCalendar_Result>(nameof(sp_GetWorkOrderAssignmentForCalendar), userID);
        public virtual List<sp_GetWorkOrderAssignmentRoleBased_Result> sp_GetWorkOrderAssignmentRoleBased(Nullable<int> userID) => Rows<sp_GetWorkOrderAssignmentRoleBased_Result>(nameof(sp_GetWorkOrderAssignmentRoleBased), userID);
        public virtual List<sp_GetWorkOrderForMaintenance_Result> sp_GetWorkOrderForMaintenance(Nullable<int> userID) => Rows<sp_GetWorkOrderForMaintenance_Result>(nameof(sp_GetWorkOrderForMaintenance), userID);
        public virtual List<sp_GetWorkOrderProjectManager_Result> sp_GetWorkOrderProjectManager(Nullable<int> jobBookId) => Rows<sp_GetWorkOrderProjectManager_Result>(nameof(sp_GetWorkOrderProjectManager), jobBookId);
        public virtual int sp_ImportManagerToDivision(Nullable<int> oldDivisionID, string name, string abbreviation) => Execute(nameof(sp_ImportManagerToDivision), oldDivisionID, name, abbreviation);
        public virtual List<sp_ImportManagerToJobDetail_Result> sp_ImportManagerToJobDetail(Nullable<int> oldJobId, Nullable<int> jobNumber, Nullable<DateTime> createdDate, string description, string clientName, string clientMobile, string addressLine1, string addressLine2, string addressLine3, string town, string state, string postalCode, string projectManager, Nullable<int> wONumber, string status, Nullable<int> divisionId, string divisionName, Nullable<bool> isNew, Nullable<int> projectManagerID) => Rows<sp_ImportManagerToJobDetail_Result>(nameof(sp_ImportManagerToJobDetail), oldJobId, jobNumber, createdDate, description, clientName, clientMobile, addressLine1, addressLine2, addressLine3, town, state, postalCode, projectManager, wONumber, status, divisionId, divisionName, isNew, projectManagerID);
        public virtual int sp_ImportManagerToStagEmployeeDetail(Nullable<int> oldEmpId, string firstname, string lastname, string emailAddress, string phoneNumber, string addressLine1, string addressLine2, string addressLine3, string state, string country, string street, string town, string postCode, Nullable<DateTime> datCommenced, Nullable<int> divisionId, string status) => Execute(nameof(sp_ImportManagerToStagEmployeeDetail), oldEmpId, firstname, lastname, emailAddress, phoneNumber, addressLine1, addressLine2, addressLine3, state, country, street, town, postCode, datCommenced, divisionId, status);
        public virtual List<sp_ImportManagerToWorkOrder_Result> sp_ImportManagerToWorkOrder(Nullable<int> oldWorkOrderId, Nullable<int> jobBookId, string workOrderNo, Nullable<DateTime> dateDue, string description, string projectManager, string status, Nullable<bool> isAssigned, Nullable<bool> isRework, string material, Nullable<bool> isActive, Nullable<int> projectManagerID) => Rows<sp_ImportManagerToWorkOrder_Result>(nameof(sp_ImportManagerToWorkOrder), oldWorkOrderId, jobBookId, workOrderNo, dateDue, description, projectManager, status, isAssigned, isRework, material, isActive, projectManagerID);
        public virtual int sp_SyncStageUser() => Execute(nameof(sp_SyncStageUser));
    }
}
