/*
 * Result row of a job status text with a nullable 64-bit ID.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetRoleBasedJobStatus_Result
    {
        public Nullable<long> ID { get; set; }
        public string Status { get; set; }
    }
}
