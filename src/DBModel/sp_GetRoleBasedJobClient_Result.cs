/*
 * Result row giving a job client's name and its nullable 64-bit ID.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetRoleBasedJobClient_Result
    {
        public Nullable<long> ID { get; set; }
        public string ClientName { get; set; }
    }
}
