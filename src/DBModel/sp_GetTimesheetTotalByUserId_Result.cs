/*
 * Result row of a user's summed work time for today, the week and the month, each a nullable
 * TimeSpan.
 */
using System;

namespace SelreNor.WebAPI.DBModel
{
   public class sp_GetTimesheetTotalByUserId_Result
    {
        public Nullable<int> UserId { get; set; }
        public Nullable<TimeSpan> TodayWorkTime { get; set; }
        public Nullable<TimeSpan> WeekWorkTime { get; set; }
        public Nullable<TimeSpan> MonthWorkTime { get; set; }
    }
}
