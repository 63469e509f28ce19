/*
 * Models an employee: personal and address details, login fields, role and division. It also links
 * to the employee's activity, checklist, maintenance, timesheet, device and work order assignment
 * records. Country and state appear twice, once as free text and once as IDs with the Country1 and
 * State1 objects. The constructor fills every collection with an empty set, so related records can
 * be added without null checks.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public partial class EmployeeDetail
    {
        public EmployeeDetail()
        {
            this.ActivityTrackers = new HashSet<ActivityTracker>();
            this.ChecklistDocuments = new HashSet<ChecklistDocument>();
            this.ChecklistForms = new HashSet<ChecklistForm>();
            this.ChecklistFormVersions = new HashSet<ChecklistFormVersion>();
            // This is a second set of versions, kept apart from ChecklistFormVersions because a
            // ChecklistFormVersion refers to employees twice.
            this.ChecklistFormVersions1 = new HashSet<ChecklistFormVersion>();
            this.ChecklistFormWOAssignmentUsers = new HashSet<ChecklistFormWOAssignmentUser>();
            this.MaintenanceDocuments = new HashSet<MaintenanceDocument>();
            this.TimesheetTracks = new HashSet<TimesheetTrack>();
            this.UserDevices = new HashSet<UserDevice>();
            this.WorkOrderAssignments = new HashSet<WorkOrderAssignment>();
            this.TimesheetDailies = new HashSet<TimesheetDaily>();
            // Like ChecklistFormVersions1, this is a second collection of the same type, kept
            // separate from TimesheetDailies.
            this.TimesheetDailies1 = new HashSet<TimesheetDaily>();
            this.Maintenances = new HashSet<Maintenance>();
        }

        public int ID { get; set; }
        /// <summary>
        /// This is kept alongside ID. The comparison result class sp_CompareStagToEmployee_Result
        /// also carries an OldEmpId.
        /// </summary>
        public int OldEmpId { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public string PhoneNumber { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        /// <summary>
        /// State and Country hold text, while StateID, CountryID and the State1 and Country1
        /// objects hold the linked records. Nothing in this class keeps the two forms in step.
        /// </summary>
        public string State { get; set; }
        public string Country { get; set; }
        public string Street { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        public Nullable<System.DateTime> datCommenced { get; set; }
        public Nullable<int> CountryID { get; set; }
        public Nullable<int> StateID { get; set; }
        public string ProfileImage { get; set; }
        public Nullable<int> DivisionId { get; set; }
        public bool IsActive { get; set; }
        public string ResetPasswordToken { get; set; }
        public Nullable<System.DateTime> LastSyncDate { get; set; }
        public Nullable<int> RoleId { get; set; }
        /// <summary>
        /// CompanyName, RoleName, DivisionName and ErrorMessage are plain values on the object with
        /// no matching navigation property here.
        /// </summary>
        public string CompanyName { get; set; }
        public string RoleName { get; set; }
        public string DivisionName { get; set; }
        public string ErrorMessage { get; set; }
    
        public virtual ICollection<ActivityTracker> ActivityTrackers { get; set; }
        public virtual ICollection<ChecklistDocument> ChecklistDocuments { get; set; }
        public virtual ICollection<ChecklistForm> ChecklistForms { get; set; }
        public virtual ICollection<ChecklistFormVersion> ChecklistFormVersions { get; set; }
        public virtual ICollection<ChecklistFormVersion> ChecklistFormVersions1 { get; set; }
        public virtual ICollection<ChecklistFormWOAssignmentUser> ChecklistFormWOAssignmentUsers { get; set; }
        /// <summary>
        /// These are named Country1 and State1 because the names Country and State are already
        /// taken by the text properties.
        /// </summary>
        public virtual Country Country1 { get; set; }
        public virtual State State1 { get; set; }
        public virtual ICollection<MaintenanceDocument> MaintenanceDocuments { get; set; }
        public virtual ICollection<TimesheetTrack> TimesheetTracks { get; set; }
        public virtual ICollection<UserDevice> UserDevices { get; set; }
        public virtual ICollection<WorkOrderAssignment> WorkOrderAssignments { get; set; }
        public virtual ICollection<TimesheetDaily> TimesheetDailies { get; set; }
        public virtual ICollection<TimesheetDaily> TimesheetDailies1 { get; set; }
        public virtual ICollection<Maintenance> Maintenances { get; set; }
    }
}
