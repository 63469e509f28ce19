/*
 * Result row of a project manager name with a nullable 64-bit ID.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_GetProjectManagerForCalendar_Result
    {
        public Nullable<long> ID { get; set; }
        public string ProjectManager { get; set; }
    }
}
