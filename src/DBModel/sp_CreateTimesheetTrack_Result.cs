/*
 * Result shape of the error details returned by the timesheet track creation procedure: number,
 * severity, state, procedure, line and message, each of which may be null.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
  public  class sp_CreateTimesheetTrack_Result
    {
        public Nullable<int> ErrorNumber { get; set; }
        public Nullable<int> ErrorSeverity { get; set; }
        public Nullable<int> ErrorState { get; set; }
        public string ErrorProcedure { get; set; }
        public Nullable<int> ErrorLine { get; set; }
        public string ErrorMessage { get; set; }
    }
}
