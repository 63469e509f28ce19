/*
 * Result row listing a client with a 64-bit ID, an older int job ID and an optional job number.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetClientForCalendar_Result
    {
        public long ID { get; set; }
        public int OldJobId { get; set; }
        public Nullable<int> JobNumber { get; set; }
        public string ClientName { get; set; }
    }
}
