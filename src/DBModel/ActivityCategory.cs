/*
 * Describes one activity category, with a title and a description format, and links it to the
 * ActivityTracker records in that category.
 */
namespace SelreNor.WebAPI.DBModel
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public partial class ActivityCategory
    {
        public ActivityCategory()
        {
            // The set starts empty, so trackers can be added without a null check.
            this.ActivityTrackers = new HashSet<ActivityTracker>();
        }
    
        public int ID { get; set; }
        public string CategoryTitle { get; set; }
        public string DescriptionFormat { get; set; }
    
        public virtual ICollection<ActivityTracker> ActivityTrackers { get; set; }
    }
}
