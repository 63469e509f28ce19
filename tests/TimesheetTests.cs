using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

namespace SelreNor.WebAPI.Tests
{
    public class TimesheetTests
    {
        private static readonly DateTime Today = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "Australia/Sydney").Date;
        private static readonly int Admin = (int)Api.CreateUser(6, divisionId: 1)["ID"];

        private static void Ok(string path, object body = null) => Assert.True(Api.Post(path, body ?? new { }).GetValue<bool>(), path);

        // A new worker assigned to a work order of a new job (in a new division).
        private static (int User, int Ass, int Wo) Assign()
        {
            int user = (int)Api.CreateUser(4)["ID"];
            var wo = Api.ImportJob(Admin, Api.Unique("WO-"))[0];
            Assert.Equal("Ok", Api.Post("CreateWorkOrderAssignment", new { UserId = user, WorkOrderId = (long)wo["ID"], OldWorkOrderId = (int)wo["OldWorkOrderId"], WorkOrderNo = (string)wo["WorkOrderNo"], FromDate = Today, ToDate = Today.AddDays(5), AssignBy = Admin, RateType = 1, Rate = 30m, WorkOrderAssignmentStatus = "Assigned" }).GetValue<string>());
            return (user, (int)Api.Get($"GetWorkOrderAssignmentByWOID/{user}/{wo["ID"]}")["ID"], (int)wo["ID"]);
        }

        // A day recorded through AddTimesheetStartTime and UpdateTimesheetTime (break, then end); its ID.
        private static int Day(int user, int ass, string type, DateTime start, double hours, double breakAt = 0, double breakHours = 0)
        {
            Ok("AddTimesheetStartTime", new Dictionary<string, object> { [type == "Work" ? "WorkOrderAssignmentID" : "MtAssignmentID"] = ass, ["UserId"] = user, ["StartTime"] = start });
            int id = (int)Api.Get($"GetTimesheetByWorkOrderAssID/{ass}/{user}/{type}")["ID"];
            if (breakHours > 0)
            {
                Ok("UpdateTimesheetTime", new { ID = id, BreakStartTime = start.AddHours(breakAt) });
                Ok("UpdateTimesheetTime", new { ID = id, BreakEndTime = start.AddHours(breakAt + breakHours) });
            }
            Ok("UpdateTimesheetTime", new { ID = id, EndTime = start.AddHours(hours) });
            return id;
        }

        private static JsonNode Sheet(int user, int id) => Api.Get("GetTimesheetByUserId/" + user).AsArray().Single(t => (int)t["ID"] == id);

        private static DateTime Seconds(JsonNode time) => ((DateTime)time).AddTicks(-((DateTime)time).Ticks % TimeSpan.TicksPerSecond);

        private static int Division(int ass)
        {
            Ok("CreateTimesheetTrack/" + ass);
            return (int)Api.Get("GetTimesheetTrackList").AsArray().Single(t => (int)t["WorkOrderAssignmentId"] == ass)["DivisionId"];
        }

        [Fact]
        public void WorkerDayFromTheAppEndsWithItsTimesAndIsCompleted()
        {
            var (user, ass, _) = Assign();
            Ok("CreateTimesheetDaily", new { WorkOrderAssignmentID = ass, UserId = user, StartLat = -27.5m, StartLong = 151.9m });
            var open = Api.Get($"GetTimesheetByWorkOrderAssID/{ass}/{user}/Work");
            int id = (int)open["ID"];
            Assert.False((bool)open["InProgress"]);
            Assert.True(Api.Get($"GetCurrentStartTimesheet/{user}/{ass}/Work").GetValue<bool>());
            Assert.False(Api.Get($"GetCurrentStartTimesheet/{user}/{ass + 1}/Work").GetValue<bool>());

            Assert.Equal("true", (string)Api.Post("UpdateTimesheetDailyForApp", new { ID = id, UserId = user, BreakStartTime = Today }));
            Thread.Sleep(1100);
            Assert.Equal("true", (string)Api.Post("UpdateTimesheetDailyForApp", new { ID = id, UserId = user, BreakEndTime = Today }));
            string summary = (string)Api.Post("UpdateTimesheetDailyForApp", new { ID = id, UserId = user, EndTime = Today });
            var day = Api.Get("GetTimesheetDaily/" + id)[0];
            Assert.NotNull(day["BreakEndTime"]);
            // The total is the time from start to end (to the second), the break within it.
            Assert.StartsWith($"Total Time: {Seconds(day["EndTime"]) - Seconds(day["StartTime"])}, Total Break Time: 00:00:0", summary);
            Assert.True(Api.Get($"GetCurrentStartTimesheet/{user}/{ass + 1}/Work").GetValue<bool>());

            Ok($"UpdateTimesheetDailyStatusForApp/{ass}/true/Work");
            Assert.True((bool)Api.Get($"GetTimesheetListByWorkOrderAssID/{ass}/{user}/Work").AsArray().Single()["IsCompleted"]);
        }

        [Fact]
        public void TwoWorkersDaysGiveTheirHoursInListsAndTotals()
        {
            var a = Assign();
            int a1 = Day(a.User, a.Ass, "Work", Today.AddHours(1), 4, 1, 0.5);
            Day(a.User, a.Ass, "Work", Today.AddDays(-40).AddHours(1), 1);
            // The second worker's day is on a maintenance assignment of the same work order.
            int b = (int)Api.CreateUser(4)["ID"];
            Assert.Equal("Ok", Api.Post("CreateMaintenanceAssignment", new { UserId = b, WorkOrderId = a.Wo, MaintenanceID = 0, FromDate = Today, ToDate = Today, AssignBy = Admin, MaintenanceStatus = "Assigned" }).GetValue<string>());
            int mt = (int)Api.Get("GetMaintenanceAssignmentForUser/" + b).AsArray().Single()["ID"];
            int b1 = Day(b, mt, "Maintenance", Today.AddMinutes(30), 3.5, 0.5, 0.25);

            var sheet = Sheet(a.User, a1);
            Assert.Equal(("03:30:00", "00:30:00"), ((string)sheet["TotalWorkTime"], (string)sheet["TotalBreakTime"]));
            Assert.Equal(new[] { "03:30:00", "01:00:00" }, Api.Get("GetTimesheetByUserId/" + a.User).AsArray().Select(t => (string)t["TotalWorkTime"]));
            Assert.Equal("03:15:00", (string)Sheet(b, b1)["TotalWorkTime"]);
            Assert.Equal((string)sheet["WorkOrderNo"], (string)Sheet(b, b1)["WorkOrderNo"]);
            Assert.NotNull((string)sheet["ClientName"]);
            Assert.Equal((int)Api.Get($"GetTimesheetListByWorkOrderAssID/{mt}/{b}/Maintenance").AsArray().Single()["MtAssignmentID"], mt);
            Assert.Empty(Api.Get($"GetTimesheetListByWorkOrderAssID/{mt}/{b}/Work").AsArray());

            // An open day counts nowhere, and tells the app another day is in progress.
            Ok("AddTimesheetStartTime", new { WorkOrderAssignmentID = a.Ass, UserId = a.User, StartTime = Today.AddHours(6) });
            Ok("AddTimesheetStartTime", new { MtAssignmentID = mt, UserId = a.User, StartTime = Today.AddHours(6) });
            Assert.True((bool)Api.Get($"GetTimesheetByWorkOrderAssID/{a.Ass}/{a.User}/Work")["InProgress"]);
            var totals = Api.Get("GetTimesheetTotalByUserId/" + a.User);
            Assert.Equal(new[] { "03:30:00", "03:30:00", "03:30:00" }, new[] { "TodayWorkTime", "WeekWorkTime", "MonthWorkTime" }.Select(k => (string)totals[k]));
            Assert.Equal("03:15:00", (string)Api.Get("GetTimesheetTotalByUserId/" + b)["WeekWorkTime"]);

            int none = (int)Api.CreateUser(4)["ID"];
            Assert.Empty(Api.Get("GetTimesheetByUserId/" + none).AsArray());
            Assert.Equal("00:00:00", (string)Api.Get("GetTimesheetTotalByUserId/" + none)["MonthWorkTime"]);
            Assert.Equal(0m, Api.Get("GetRoleBasedTimeSheetHours/" + none).GetValue<decimal>());
        }

        [Fact]
        public void OfficeEditsApprovesAndRejectsTimesheets()
        {
            var (user, ass, _) = Assign();
            int id1 = Day(user, ass, "Work", Today.AddHours(1), 4, 1, 0.5), id2 = Day(user, ass, "Work", Today.AddHours(6), 2), id3 = Day(user, ass, "Work", Today.AddHours(9), 1);
            Assert.Equal(Today.AddHours(2), (DateTime)Api.Get("GetTimesheetDaily/" + id1)[0]["BreakStartTime"]);

            Ok($"UpdateTimesheetDaily/{ass},01-15", new { ID = id1, StartTime = Today.AddMinutes(30) });
            Ok($"UpdateTimesheetDaily/{ass},undefined-45", new { ID = id2 });
            Assert.Equal(("03:15:00", "01:15:00"), ((string)Sheet(user, id1)["TotalWorkTime"], (string)Sheet(user, id1)["TotalBreakTime"]));
            Assert.Equal("01:15:00", (string)Sheet(user, id2)["TotalWorkTime"]);
            // A blank break keeps the stored one, and a day without one counts none.
            Ok($"UpdateTimesheetDaily/{ass},", new { ID = id1, StartTime = Today.AddHours(1) });
            Ok($"UpdateTimesheetDaily/{ass},", new { ID = id3, StartTime = Today.AddHours(8.5) });
            Assert.Equal(("02:45:00", "01:15:00"), ((string)Sheet(user, id1)["TotalWorkTime"], (string)Sheet(user, id1)["TotalBreakTime"]));
            Assert.Equal(("01:30:00", "00:00:00"), ((string)Sheet(user, id3)["TotalWorkTime"], (string)Sheet(user, id3)["TotalBreakTime"]));

            Ok($"ApproveRejectTimesheet/{id1},{id2}", new { ApprovedStatus = 1, ApprovedBy = Admin });
            Ok($"ApproveRejectTimesheet/{id3}", new { ApprovedStatus = 2, ApprovedBy = Admin });
            Assert.Equal(new[] { 1, 1, 2 }, new[] { id1, id2, id3 }.Select(id => (int)Sheet(user, id)["ApprovedStatus"]));
            Assert.EndsWith(" Tester", (string)Sheet(user, id3)["ApprovedBy"]);
        }

        [Fact]
        public void TimeTracksAreListedApprovedAndFilteredByWeekDivisionAndStatus()
        {
            var a = Assign();
            var b = Assign();
            Day(a.User, a.Ass, "Work", Today.AddHours(1), 2);
            Day(a.User, a.Ass, "Work", Today.AddHours(3.5), 2.5, 0.5, 0.5);
            Day(b.User, b.Ass, "Work", Today.AddDays(-21).AddHours(1), 1);
            Ok($"UpdateTimesheetDailyStatusForApp/{a.Ass}/true/Work");
            int divA = Division(a.Ass), divB = Division(b.Ass);

            var track = Api.Get("GetTimesheetTrackList").AsArray().Single(t => (int)t["WorkOrderAssignmentId"] == a.Ass);
            Assert.Equal(("04:00:00", "00:30:00", 3, a.User), ((string)track["TotalWorkTime"], (string)track["TotalBreakTime"], (int)track["ApprovalStatus"], (int)track["UserId"]));
            Assert.Equal(a.Ass, (int)Api.Get("GetTimesheetTrack/" + track["TimeTrackId"])["WorkOrderAssignmentId"]);
            Ok("UpdateTimesheetTrack/" + a.Ass, new { ApprovalStatus = true, ApprovedBy = Admin });

            string Seen(string route)
            {
                var ids = Api.Get("GetTimesheetTrackFilteredList/" + route).AsArray().Select(t => (int)t["WorkOrderAssignmentId"]).ToList();
                return (ids.Contains(a.Ass) ? "a" : "") + (ids.Contains(b.Ass) ? "b" : "");
            }
            Assert.Equal("ab", Seen($"0-{Admin}-0/null/null"));
            Assert.Equal("a", Seen($"0-{Admin}-0/{Today:yyyy-MM-dd}/null"));
            Assert.Equal("b", Seen($"0-{Admin}-0/null/{divB}"));
            Assert.Equal("a", Seen($"0-{Admin}-1/null/null"));
            Assert.Equal("b", Seen($"0-{Admin}-2/null/null"));
            Assert.Equal("a", Seen($"1-{Admin}-0/null/null"));
            Assert.Equal("b", Seen($"null-{Admin}-0/null/null"));
            Assert.Equal("b", Seen($"undefined-{Admin}/null/null"));
            // A Director sees the tracks of their division, an Operation Manager only their own.
            Assert.Equal("b", Seen($"0-{(int)Api.CreateUser(1, divisionId: divB)["ID"]}-0/null/null"));
            Assert.Equal("", Seen($"0-{(int)Api.CreateUser(3, divisionId: divA)["ID"]}-0/null/null"));
        }

        [Fact]
        public void RoleBasedHoursAreTheWorkersOwnOrTheirDivisions()
        {
            var a = Assign();
            Day(a.User, a.Ass, "Work", Today.AddHours(1), 4, 1, 0.5);
            int division = Division(a.Ass);
            decimal Hours(int user) => Api.Get("GetRoleBasedTimeSheetHours/" + user).GetValue<decimal>();
            Assert.Equal(3.5m, Hours(a.User));
            Assert.Equal(3.5m, Hours((int)Api.CreateUser(1, divisionId: division)["ID"]));
            Assert.Equal(0m, Hours((int)Api.CreateUser(1)["ID"]));
            Assert.True(Hours(Admin) >= 3.5m);
        }
    }
}
