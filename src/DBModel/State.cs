/*
 * Plain data class for a state within a country. It holds the CountryId key with a Country
 * navigation property and the employee details linked to the state.
 */
using System.Collections.Generic;

namespace SelreNor.WebAPI.DBModel
{
  public  class State
    {
        public State()
        {
            // Starts the collection empty, so callers can add employee details without a null
            // check.
            this.EmployeeDetails = new HashSet<EmployeeDetail>();
        }

        public int ID { get; set; }
        public int CountryId { get; set; }
        public string Title { get; set; }
        public string Abbreviation { get; set; }

        public virtual Country Country { get; set; }
        public virtual ICollection<EmployeeDetail> EmployeeDetails { get; set; }
    }
}
