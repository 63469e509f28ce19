/*
 * Holds a country, its title, and the State and EmployeeDetail records that point to it.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class Country
    {
        public Country()
        {
            // Both collections start empty, so they are not null on a new instance.
            this.States = new HashSet<State>();
            this.EmployeeDetails = new HashSet<EmployeeDetail>();
        }
    
        public int ID { get; set; }
        public string Title { get; set; }
    
        public virtual ICollection<State> States { get; set; }
        public virtual ICollection<EmployeeDetail> EmployeeDetails { get; set; }
    }
}
