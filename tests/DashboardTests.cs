using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace SelreNor.WebAPI.Tests
{
    public class DashboardTests
    {
        private static readonly DateTime Day = new DateTime(2021, 3, 10);

        /// <summary>
        /// One job in a division of its own, assigned by a project manager: the worker has WO-0
        /// Created, WO-1 Accepted (both on Day), WO-2 Completed (Day + 1), WO-3 Completed (Day + 40),
        /// WO-4 Declined and a deleted WO-5; the other worker has WO-0 Created. Maintenance: M0 on
        /// WO-0 assigned to the worker and completed by the app, M1 on WO-2 assigned to the other
        /// worker, both Completed. The manager sees the job's division, nobody sees no division.
        /// </summary>
        private sealed class Data
        {
            public int Boss, Worker, Other, Manager, Nobody, Division;
            public string Names;
            public JsonArray WorkOrders;

            public Data()
            {
                JsonNode boss = Api.CreateUser(3, divisionId: 1), worker = Api.CreateUser(4, divisionId: 1);
                (Boss, Worker, Names) = ((int)boss["ID"], (int)worker["ID"], $"{boss["Firstname"]} Tester/{worker["Firstname"]} Tester");
                Other = (int)Api.CreateUser(4, divisionId: 1)["ID"];
                WorkOrders = Api.ImportJob(Boss, "WO-0", "WO-1", "WO-2", "WO-3", "WO-4", "WO-5");
                int oldJob = (int)Wo(0)["JobBookId"];
                Division = (int)Api.Post($"GetJobDetails/{Boss}", new { }).AsArray().Single(j => (int)j["OldJobId"] == oldJob)["DivisionId"];
                Manager = (int)Api.CreateUser(1, divisionId: Division)["ID"];
                Nobody = (int)Api.CreateUser(1)["ID"];

                Assign(Worker, 0, "Created", Day);
                Assign(Worker, 1, "Accepted", Day);
                Assign(Worker, 2, "Completed", Day.AddDays(1));
                Assign(Worker, 3, "Completed", Day.AddDays(40));
                Assign(Worker, 4, "Declined", Day);
                Assign(Worker, 5, "Created", Day);
                Api.Post("DeleteWorkOrderAssignment/" + (int)Api.Get($"GetWorkOrderAssignmentByWOID/{Worker}/{Wo(5)["ID"]}")["ID"]);
                Assign(Other, 0, "Created", Day);

                int m0 = Maintain(0, Worker), m1 = Maintain(2, Other);
                int task = (int)Api.Get("GetMaintenanceAssignmentForUser/" + Worker).AsArray().Single(a => (int)a["MaintenanceID"] == m0)["ID"];
                Api.Post($"UpdateMaintenanceStatusforApp/{task}/Completed");
            }

            private JsonNode Wo(int n) => WorkOrders.Single(w => (string)w["WorkOrderNo"] == "WO-" + n);

            private void Assign(int user, int wo, string status, DateTime from)
            {
                var w = Wo(wo);
                Assert.Equal("Ok", (string)Api.Post("CreateWorkOrderAssignment", new { UserId = user, WorkOrderId = (long)w["ID"], OldWorkOrderId = (int)w["OldWorkOrderId"], WorkOrderNo = (string)w["WorkOrderNo"], Description = "Fit out", FromDate = from.AddHours(8), ToDate = from.AddHours(16), WorkOrderAssignmentStatus = status, AssignBy = Boss }));
            }

            private int Maintain(int wo, int user)
            {
                var w = Wo(wo);
                int id = (int)Api.Post("CreateMaintenance", new { WorkOrderId = (long)w["ID"], WorkOrderNo = (string)w["WorkOrderNo"], MaintenanceTypeId = 1, MaintenancePartTypeId = 1, Status = "Completed", UserID = Boss, Description = "Leak" });
                Assert.Equal("Ok", (string)Api.Post("CreateMaintenanceAssignment", new { UserId = user, WorkOrderId = (long)w["ID"], MaintenanceID = id, FromDate = Day, ToDate = Day.AddHours(4), MaintenanceStatus = "Created", AssignBy = Boss }));
                return id;
            }
        }

        private static readonly Lazy<Data> data = new Lazy<Data>(() => new Data());

        private static DateTime SydneyToday => TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "Australia/Sydney").Date;

        private static double[] Pie(string action, int user)
        {
            var pie = Api.Get($"{action}/{user}");
            return new[] { (double)pie["Scheduled"], (double)pie["Assigned"], (double)pie["Complete"] };
        }

        private static string[] Chart(int user, int division, string type, DateTime from, DateTime to) =>
            Api.Post("getWorkOrderAssigmentChart", new { FromDate = from, ToDate = to, UserID = user, DivisionID = division, ChartType = type }).AsArray()
                .Select(p => $"{p["XAxisData"]}:{p["CompletedWorkOrder"]}/{p["PendingWorkOrder"]}").ToArray();

        [Fact]
        public void PieSharesAreOfTheAssignmentsTheRoleSees()
        {
            var d = data.Value;
            // Created, Accepted, Completed x2 (Declined and deleted left out of the total).
            Assert.Equal(new double[] { 25, 25, 50 }, Pie("GetWorkOrderAssignmentRoleBased", d.Worker));
            // A worker sees only their own; the manager the whole division.
            Assert.Equal(new double[] { 100, 0, 0 }, Pie("GetWorkOrderAssignmentRoleBased", d.Other));
            Assert.Equal(new double[] { 40, 20, 40 }, Pie("GetWorkOrderAssignmentRoleBased", d.Manager));
        }

        [Fact]
        public void CompletePieCountsCompletedAssignments()
        {
            var d = data.Value;
            Assert.Equal(new double[] { 0, 0, 2 }, Pie("GetCompleteWorkOrderAssignmentRoleBased", d.Worker));
            Assert.Equal(new double[] { 0, 0, 0 }, Pie("GetCompleteWorkOrderAssignmentRoleBased", d.Other));
        }

        [Fact]
        public void AssignedWorkOrdersAreListedWithNames()
        {
            var d = data.Value;
            var rows = Api.Get("GetAssignWorkOrderForDashboard/" + d.Worker).AsArray();
            Assert.Equal(new[] { "WO-0", "WO-1", "WO-2", "WO-3", "WO-4" }, rows.Select(r => (string)r["WorkOrderNo"]).OrderBy(n => n));
            Assert.All(rows, r => Assert.Equal((d.Names, d.Worker), ($"{r["AssignBy"]}/{r["Username"]}", (int)r["UserId"])));
            Assert.Equal(6, Api.Get("GetAssignWorkOrderForDashboard/" + d.Manager).AsArray().Count);
        }

        [Fact]
        public void JobMapFiltersByStatusAndTheDayCreated()
        {
            var d = data.Value;
            var done = Api.Post("GetJobMapForDashboard", new { UserID = d.Worker, Status = "Completed", FromDate = SydneyToday }).AsArray();
            Assert.Equal(new[] { "WO-2", "WO-3" }, done.Select(r => (string)r["WorkOrderNo"]).OrderBy(n => n));
            Assert.All(done, r => Assert.Equal("1 Test St, Toowoomba QLD 4350", (string)r["AddressLine"]));
            Assert.Equal(5, Api.Post("GetJobMapForDashboard", new { UserID = d.Worker }).AsArray().Count);
            Assert.Empty(Api.Post("GetJobMapForDashboard", new { UserID = d.Worker, FromDate = SydneyToday.AddDays(1) }).AsArray());
        }

        [Fact]
        public void ChartCountsCompletedAndPendingByDayOrMonth()
        {
            var d = data.Value;
            Assert.Equal(new[] { "09/03/2021:0/0", "10/03/2021:0/2", "11/03/2021:1/0" }, Chart(d.Worker, 0, "Week", Day.AddDays(-1), Day.AddDays(1)));
            Assert.Equal(new[] { "Mar 2021:1/2", "Apr 2021:1/0" }, Chart(d.Worker, d.Division, "Year", Day, Day.AddDays(40)));
            Assert.Equal(new[] { "10/03/2021:0/3" }, Chart(d.Manager, 1, "Month", Day, Day));
            Assert.Equal(new[] { "10/03/2021:0/0" }, Chart(d.Manager, d.Division + 1, "Month", Day, Day));
        }

        [Fact]
        public void MaintenanceMapListsTheAssignmentsAtTheirAddress()
        {
            var d = data.Value;
            var rows = Api.Post("GetMaintenanceMapForDashboard", new { UserID = d.Worker, Status = "Completed", FromDate = SydneyToday }).AsArray();
            Assert.Equal("WO-0", (string)rows.Single()["WorkOrderNo"]);
            Assert.Equal("1 Test St, Toowoomba QLD 4350", (string)rows.Single()["AddressLine"]);
            Assert.Equal(2, Api.Post("GetMaintenanceMapForDashboard", new { UserID = d.Manager }).AsArray().Count);
        }

        [Fact]
        public void RoleBasedMaintenanceCountsTheCompletedRequestsSeen()
        {
            var d = data.Value;
            Assert.Equal(1, (int)Api.Get("GetRoleBasedMaintenance/" + d.Worker));
            Assert.Equal(2, (int)Api.Get("GetRoleBasedMaintenance/" + d.Manager));
        }

        [Fact]
        public void CompletedWorkOrderAndMaintenanceAssignmentsAreListedTogether()
        {
            var rows = Api.Get("GetCompletedMaintenanceOrWorkOrderAssignment/" + data.Value.Worker).AsArray();
            Assert.Equal(new[] { "Maintenance WO-0", "WorkOrder WO-2", "WorkOrder WO-3" }, rows.Select(r => $"{r["WMType"]} {r["WorkOrderNo"]}").OrderBy(s => s));
            Assert.All(rows, r => Assert.Equal("Completed", (string)r["WMStatus"]));
            Assert.All(rows, r => Assert.StartsWith("Client", (string)r["ClientName"]));
        }

        [Fact]
        public void UserWhoSeesNothingGetsEmptyListsAndZeroShares()
        {
            int nobody = data.Value.Nobody;
            Assert.Equal(new double[] { 0, 0, 0 }, Pie("GetWorkOrderAssignmentRoleBased", nobody));
            Assert.Equal(new double[] { 0, 0, 0 }, Pie("GetCompleteWorkOrderAssignmentRoleBased", nobody));
            Assert.Equal(0, (int)Api.Get("GetRoleBasedMaintenance/" + nobody));
            Assert.Empty(Api.Get("GetAssignWorkOrderForDashboard/" + nobody).AsArray());
            Assert.Empty(Api.Get("GetCompletedMaintenanceOrWorkOrderAssignment/" + nobody).AsArray());
            Assert.Empty(Api.Post("GetJobMapForDashboard", new { UserID = nobody }).AsArray());
            Assert.Empty(Api.Post("GetMaintenanceMapForDashboard", new { UserID = nobody }).AsArray());
            Assert.Equal(new[] { "10/03/2021:0/0" }, Chart(nobody, 0, "Week", Day, Day));
        }

        [Fact]
        public void QueuedSyncIsFoundAsNewThenMarkedAndReportedDone()
        {
            Assert.True(Api.Post("AddNewSchedulerInQueue/2").GetValue<bool>());
            Assert.True(Api.Post("CheckForNewSchedular", new { queueFor = "2" }).GetValue<bool>());
            var waiting = Api.Get("CheckForNewSchedularQueue").AsArray().First();
            Assert.Equal((2, 0), ((int)waiting["QueueFor"], (int)waiting["QueueStatus"]));
            Assert.StartsWith("JobScheduler_", (string)waiting["Title"]);
            Assert.False(Api.Get("GetSchedulerDoneStatus/2").GetValue<bool>());

            Assert.True(Api.Post("UpdateSchedulerInQueue", new { queueFor = "2", queueStatus = "2" }).GetValue<bool>());
            Assert.False(Api.Post("CheckForNewSchedular", new { queueFor = "2" }).GetValue<bool>());
            Assert.True(Api.Get("GetSchedulerDoneStatus/2").GetValue<bool>());
            Assert.DoesNotContain(Api.Get("CheckForNewSchedularQueue").AsArray(), q => (long)q["ID"] == (long)waiting["ID"]);

            Assert.False(Api.Post("AddNewSchedulerInQueue/x").GetValue<bool>());
        }
    }
}
