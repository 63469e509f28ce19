namespace SelreNor.WebAPI.Model
{
    /// <summary>
    /// What a LastSyncDetail row records the last run of (its SyncFor).
    /// </summary>
    public enum SyncList
    {
        SyncEmployee = 1
    }
}

namespace SelreNor.WebAPI.Models
{
    /// <summary>
    /// QueueStatus of a SchedularQueue row: a new request waits until the sync program takes it.
    /// </summary>
    public enum ScheduleStatus
    {
        Waiting = 0,
        InProgress,
        Done
    }

    public static class AppEnum
    {
        /// <summary>
        /// The timesheet screens' names for the roles of Common.Roles, with the same values.
        /// </summary>
        public enum Role
        {
            Director = Common.Common.Roles.Manager,
            OperationAdmin = Common.Common.Roles.Office,
            OperationManager = Common.Common.Roles.ProjectManager,
            Admin = Common.Common.Roles.SystemAdmin,
            Developer = Common.Common.Roles.SystemAdmin
        }
    }
}
