namespace SelreNor.WebAPI.DBModel
{
    using System;
    using System.Collections.Generic;

    public partial class StagEmployeeDetail
    {
        public int ID { get; set; }
        public int OldEmpId { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Street { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        public Nullable<System.DateTime> datCommenced { get; set; }
        public Nullable<int> DivisionId { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// The divisions the sync program sends along with its staff; not a column.
        /// </summary>
        public List<Division> DivisionDetailList { get; set; }
    }
}
