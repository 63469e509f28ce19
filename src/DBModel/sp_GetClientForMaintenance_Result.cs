/*
 * Result row of a client name with a nullable 64-bit ID.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetClientForMaintenance_Result
    {
        public Nullable<long> ID { get; set; }
        public string ClientName { get; set; }
    }
}
