/*
 * Plain data class for a queued scheduler entry: a 64-bit ID, a title, integer status and target
 * codes, and a creation time.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class SchedularQueue
    {
        public long ID { get; set; }
        public string Title { get; set; }
        public int QueueStatus { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int QueueFor { get; set; }
    }
}
