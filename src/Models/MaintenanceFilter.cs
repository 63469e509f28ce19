/*
 * Carries filter values for maintenance records as plain settable properties, with no logic or
 * validation.
 */
using System.Web;

namespace SelreNor.WebAPI.Models
{
    public class MaintenanceFilter
    {
        public string ClientName { get; set; }
        public int MTypeID { get; set; }
        public int MPartTypeID { get; set; }
        public int RaisedBy { get; set; }
        public string Status { get; set; }
    }
}
