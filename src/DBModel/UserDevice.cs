/*
 * Plain data class for a device token registered to a user. It holds an integer device type code,
 * a creation time and an EmployeeDetail navigation property.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
    public class UserDevice
    {
        public UserDevice()
        {
            
        }
        public int ID { get; set; }
        public string DeviceToken { get; set; }
        /// <summary>
        /// DeviceType and UserID are nullable, so a token may be stored without either.
        /// </summary>
        public Nullable<int> DeviceType { get; set; }
        public Nullable<int> UserID { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public virtual EmployeeDetail EmployeeDetail { get; set; }
    }
}
