/*
 * Carries one job's details: client, address, project manager, status, division and sync dates. It
 * includes numeric IDs for the job, its work order number and its old record. Unlike the other
 * classes here, it has no navigation properties and is not partial.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    public class JobDetail
    {
        public System.DateTime CreatedDate { get; set; }
        public string Description { get; set; }
        public string ClientName { get; set; }
        public string ClientMobile { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string ProjectManager { get; set; }
        /// <summary>
        /// WONumber is an int, while WorkOrder.WorkOrderNo is a string.
        /// </summary>
        public int WONumber { get; set; }
        public string Status { get; set; }
        public bool IsNew { get; set; }
        public System.DateTime JobSyncDate { get; set; }
        public Nullable<System.DateTime> JobUpdateDate { get; set; }
        public string DivisionName { get; set; }
        /// <summary>
        /// ID is a long, matching the key type of WorkOrder.ID.
        /// </summary>
        public long ID { get; set; }
        public int OldJobId { get; set; }
        public Nullable<int> JobNumber { get; set; }
        public Nullable<int> DivisionId { get; set; }
        public Nullable<int> ProjectManagerID { get; set; }
    }
}
