/*
 * Holds one row from sp_CompareStagToEmployee. Employee fields come in pairs, each plain field
 * beside an ed-prefixed field of the same type, so callers can compare the two values side by
 * side. It also carries status, sync, role and company fields. Every value is nullable or a
 * string, so any column may be empty.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System;
    
    public partial class sp_CompareStagToEmployee_Result
    {
        public string DivisionName { get; set; }
        /// <summary>
        /// ID, OldEmpId and EmployeeId are all nullable ints, unlike the required ID and OldEmpId
        /// on EmployeeDetail.
        /// </summary>
        public Nullable<int> ID { get; set; }
        public Nullable<int> OldEmpId { get; set; }
        public Nullable<int> EmployeeId { get; set; }
        /// <summary>
        /// Password, like DivisionName, has no ed counterpart.
        /// </summary>
        public string Password { get; set; }
        public string Firstname { get; set; }
        /// <summary>
        /// edFirstname pairs with Firstname, and each ed field below pairs with the plain field
        /// above it in the same way.
        /// </summary>
        public string edFirstname { get; set; }
        public string Lastname { get; set; }
        public string edLastname { get; set; }
        public string EmailAddress { get; set; }
        public string edEmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string edPhoneNumber { get; set; }
        public string AddressLine1 { get; set; }
        public string edAddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string edAddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string edAddressLine3 { get; set; }
        public string State { get; set; }
        public string edState { get; set; }
        public string Country { get; set; }
        public string edCountry { get; set; }
        public string Street { get; set; }
        public string edStreet { get; set; }
        public string Town { get; set; }
        public string edTown { get; set; }
        public string PostCode { get; set; }
        public string edPostCode { get; set; }
        public Nullable<System.DateTime> datCommenced { get; set; }
        public Nullable<System.DateTime> eddatCommenced { get; set; }
        public Nullable<int> DivisionId { get; set; }
        public Nullable<int> edDivisionId { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// IsActive is a string here but a bool on EmployeeDetail, so it must be converted before
        /// the value is copied across.
        /// </summary>
        public string IsActive { get; set; }
        public Nullable<int> CountryID { get; set; }
        public Nullable<int> StateID { get; set; }
        public string ProfileImage { get; set; }
        public Nullable<bool> IsSync { get; set; }
        public string UserStatus { get; set; }
        public Nullable<System.DateTime> LastSyncDate { get; set; }
        public Nullable<int> RoleId { get; set; }
        public string RoleName { get; set; }
        public string CompanyName { get; set; }
    }
}
