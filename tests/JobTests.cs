using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace SelreNor.WebAPI.Tests
{
    /// <summary>
    /// The import of divisions, jobs and work orders, and the lists read from them. One import
    /// serves the class: divisions A and B; jobs 1 and 2 in A, job 3 in B; work orders WO-B, WO-A,
    /// WO-C of job 1 (due in 2, 3, 1 days) and WO-D of job 3.
    /// </summary>
    public class JobTests
    {
        private class Data
        {
            public int[] OldDivisions = { Api.NextOldId(), Api.NextOldId() }, OldJobs = { Api.NextOldId(), Api.NextOldId(), Api.NextOldId() }, Pms = { Api.NextOldId(), Api.NextOldId() };
            public int[] OldWorkOrders = Enumerable.Range(0, 5).Select(i => Api.NextOldId()).ToArray();
            public string[] Divisions = { Api.Unique("North"), Api.Unique("South") }, Clients = { Api.Unique("Acme"), Api.Unique("Bolt"), Api.Unique("Crux") }, Statuses = { Api.Unique("Open"), Api.Unique("Closed"), Api.Unique("Hold") };
            public int DivisionA, DivisionB, AdminId, OfficeId, WorkerId;

            public object Body(string suffix) => new
            {
                DivisionDetailList = new[] { 0, 1 }.Select(d => new { OldDivisionID = OldDivisions[d], Name = Divisions[d] + suffix, Abbreviation = "D" + d }),
                JobDetailList = new[] { 0, 1, 2 }.Select(j => new { OldJobId = OldJobs[j], JobNumber = OldJobs[j], CreatedDate = new DateTime(2001, 1, 1 + j), Description = "Job " + j, ClientName = Clients[j] + suffix, ProjectManager = "PM" + (j % 2), ProjectManagerID = Pms[j % 2], WONumber = 1, Status = Statuses[j], DivisionId = OldDivisions[j / 2], DivisionName = Divisions[j / 2] }),
                WorkOrderDetailList = new[] { ("WO-B", 0, 2), ("WO-A", 1, 3), ("WO-C", 0, 1), ("WO-X", 0, 1), ("WO-D", 0, 1) }.Select((w, i) => new { OldWorkOrderId = OldWorkOrders[i], JobBookId = i == 3 ? Api.NextOldId() : OldJobs[i == 4 ? 2 : 0], WorkOrderNo = w.Item1, DateDue = DateTime.Today.AddDays(w.Item3), Description = w.Item1 + suffix, ProjectManager = "PM" + w.Item2, ProjectManagerID = Pms[w.Item2], Status = "Open", IsActive = true })
            };
        }

        private static readonly Lazy<Data> Imported = new Lazy<Data>(() =>
        {
            var d = new Data();
            Api.Post("ImportManagerToJobDetails", d.Body(" old"));
            Api.Post("ImportManagerToJobDetails", d.Body(""));
            var divisions = Api.Get("GetAllDivision").AsArray();
            d.DivisionA = (int)divisions.Single(x => (int)x["OldDivisionID"] == d.OldDivisions[0])["ID"];
            d.DivisionB = (int)divisions.Single(x => (int)x["OldDivisionID"] == d.OldDivisions[1])["ID"];
            d.AdminId = (int)Api.CreateUser(6)["ID"];
            d.OfficeId = (int)Api.CreateUser(2, divisionId: d.DivisionA)["ID"];
            d.WorkerId = (int)Api.CreateUser(4, divisionId: d.DivisionA)["ID"];
            var woA = WorkOrders(d, d.AdminId, new { WorkOrderNo = "WO-A" }).Single();
            Assert.Equal("Ok", (string)Api.Post("CreateWorkOrderAssignment", new { UserId = d.WorkerId, WorkOrderId = (long)woA["ID"], OldWorkOrderId = (int)woA["OldWorkOrderId"], WorkOrderNo = "WO-A", FromDate = DateTime.Today, ToDate = DateTime.Today.AddHours(8), AssignBy = d.AdminId, WorkOrderAssignmentStatus = "Pending" }));
            return d;
        });

        private static JsonArray Jobs(int userId, object filter) => Api.Post($"GetJobDetails/{userId}", filter).AsArray();

        private static JsonArray WorkOrders(Data d, int userId, object filter, int job = 0) => Api.Post($"GetWorkOrdersByJobId/{userId}/{d.OldJobs[job]}", filter).AsArray();

        private static string[] Names(JsonArray rows, string name) => rows.Select(r => (string)r[name]).ToArray();

        [Fact]
        public void ImportSentTwiceUpdatesEachRowOnceAndSkipsAWorkOrderOfAnUnknownJob()
        {
            var d = Imported.Value;
            var divisions = Api.Get("GetAllDivision").AsArray().Where(x => d.OldDivisions.Contains((int)x["OldDivisionID"])).OrderBy(x => (int)x["ID"]);
            Assert.Equal(d.Divisions, divisions.Select(x => (string)x["Name"]));
            var job = Jobs(d.AdminId, new { ProjectManagerID = d.Pms[0] }).Where(j => d.OldJobs.Contains((int)j["OldJobId"])).ToArray();
            Assert.Equal(new[] { d.Clients[2], d.Clients[0] }, job.Select(j => (string)j["ClientName"]));
            Assert.Equal(d.DivisionB, (int)job[0]["DivisionId"]);
            var workOrders = WorkOrders(d, d.AdminId, new { OrderBy = "workOrderNo", OrderDir = "asc" });
            Assert.Equal(new[] { "WO-A", "WO-B", "WO-C" }, Names(workOrders, "Description"));
            Assert.Equal(d.OldJobs[0], (int)workOrders[0]["JobNumber"]);
            Assert.Equal(new[] { "WO-D" }, Names(WorkOrders(d, d.AdminId, new { }, 2), "Description"));
            // The skipped work order's failure is in the error log.
            Assert.Contains(Directory.GetFiles(Path.Combine(Api.Root, "src", "ErrorLog"), "*.txt", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains($"work order {d.OldWorkOrders[3]} refers to job"));
        }

        [Fact]
        public void JobDetailsFilterByDivisionClientStatusDateAndProjectManagerWithinWhatTheUserSees()
        {
            var d = Imported.Value;
            int[] Old(JsonArray rows) => rows.Select(j => (int)j["OldJobId"]).Where(d.OldJobs.Contains).ToArray();
            Assert.Equal(new[] { d.OldJobs[2], d.OldJobs[1], d.OldJobs[0] }, Old(Jobs(d.AdminId, new { })));
            Assert.Equal(new[] { d.OldJobs[1], d.OldJobs[0] }, Old(Jobs(d.OfficeId, new { })));
            Assert.Equal(new[] { d.OldJobs[2] }, Old(Jobs(d.AdminId, new { DivisionID = d.DivisionB })));
            // Division 1, "All", filters nothing.
            Assert.Equal(new[] { d.OldJobs[2], d.OldJobs[1], d.OldJobs[0] }, Old(Jobs(d.AdminId, new { DivisionID = 1 })));
            Assert.Equal(new[] { d.OldJobs[1] }, Old(Jobs(d.AdminId, new { Client = d.Clients[1] })));
            Assert.Equal(new[] { d.OldJobs[1] }, Old(Jobs(d.AdminId, new { Status = d.Statuses[1] })));
            Assert.Equal(new[] { d.OldJobs[2] }, Old(Jobs(d.AdminId, new { jobDate = new DateTime(2001, 1, 3) })));
            Assert.Equal(new[] { d.OldJobs[1] }, Old(Jobs(d.OfficeId, new { ProjectManagerID = d.Pms[1] })));
            Assert.Empty(Old(Jobs(d.OfficeId, new { Client = d.Clients[2] })));
        }

        [Fact]
        public void CalendarAndRoleBasedJobListsShowTheDivisionsJobsOrAWorkersAssignedOnes()
        {
            var d = Imported.Value;
            string[] Mine(JsonArray rows, string name) => Names(rows, name).Where(v => d.Clients.Contains(v) || d.Statuses.Contains(v)).ToArray();
            var calendar = Api.Get($"GetJobDetailForCalendar/{d.AdminId}").AsArray().Where(r => d.Clients.Contains((string)r["ClientName"]));
            Assert.Equal(new[] { "WO-A", "WO-B", "WO-C", "WO-D" }, calendar.Select(r => (string)r["WorkOrderNo"]));
            var worker = Api.Get($"GetJobDetailForCalendar/{d.WorkerId}").AsArray().Single();
            Assert.Equal(("WO-A", d.OldJobs[0], "Job 0", "#28a745"), ((string)worker["WorkOrderNo"], (int)worker["JobNumber"], (string)worker["JobName"], (string)worker["ColorCode"]));
            Assert.Equal(new[] { d.Clients[1], d.Clients[0] }, Mine(Api.Get($"GetClientForCalendar/{d.OfficeId}").AsArray(), "ClientName"));
            Assert.Equal(new[] { d.Clients[0] }, Mine(Api.Get($"GetClientForCalendar/{d.WorkerId}").AsArray(), "ClientName"));
            Assert.Equal(new[] { d.Clients[2] }, Mine(Api.Get($"GetRoleBasedJobClient/{d.AdminId}/{d.DivisionB}").AsArray(), "ClientName"));
            Assert.Equal(d.Clients.OrderBy(c => c, StringComparer.Ordinal), Mine(Api.Get($"GetRoleBasedJobClient/{d.AdminId}/0").AsArray(), "ClientName"));
            Assert.Empty(Api.Get($"GetRoleBasedJobClient/{d.OfficeId}/{d.DivisionB}").AsArray());
            Assert.Equal(new[] { d.Statuses[1], d.Statuses[0] }.OrderBy(s => s, StringComparer.Ordinal), Mine(Api.Get($"GetRoleBasedJobStatus/{d.OfficeId}").AsArray(), "Status"));
            Assert.Equal(new[] { d.Statuses[0] }, Mine(Api.Get($"GetRoleBasedJobStatus/{d.WorkerId}").AsArray(), "Status"));
        }

        [Fact]
        public void ProjectManagersOfJobsAndOfAJobsWorkOrdersAreListedOnce()
        {
            var d = Imported.Value;
            var jobs = Api.Get("GetJobsProjectManager").AsArray().Where(p => d.Pms.Contains((int)p["ID"]));
            Assert.Equal(new[] { "PM0", "PM1" }, jobs.Select(p => (string)p["UserName"]));
            var workOrders = Api.Get($"GetWorkOrderProjectManager/{d.OldJobs[0]}").AsArray();
            Assert.Equal(d.Pms, workOrders.Select(p => (int)p["ProjectManagerID"]));
            Assert.Empty(Api.Get($"GetWorkOrderProjectManager/{Api.NextOldId()}").AsArray());
        }

        [Fact]
        public void WorkOrdersOfAJobFilterSortBothWaysAndPage()
        {
            var d = Imported.Value;
            Assert.Equal(new[] { "WO-B", "WO-A", "WO-C" }.OrderBy(n => n), Names(WorkOrders(d, d.OfficeId, new { }), "WorkOrderNo").OrderBy(n => n));
            Assert.Equal(new[] { "WO-A" }, Names(WorkOrders(d, d.OfficeId, new { WorkOrderNo = "-A" }), "WorkOrderNo"));
            Assert.Equal(new[] { "WO-B", "WO-C" }, Names(WorkOrders(d, d.OfficeId, new { ProjectManagerID = d.Pms[0], OrderBy = "workOrderNo", OrderDir = "asc" }), "WorkOrderNo"));
            Assert.Equal(new[] { "WO-C", "WO-B", "WO-A" }, Names(WorkOrders(d, d.OfficeId, new { OrderBy = "workOrderNo", OrderDir = "desc" }), "WorkOrderNo"));
            Assert.Equal(new[] { "WO-C", "WO-B", "WO-A" }, Names(WorkOrders(d, d.OfficeId, new { OrderBy = "dateDue", OrderDir = "asc" }), "WorkOrderNo"));
            Assert.Equal(new[] { "WO-A", "WO-B", "WO-C" }, Names(WorkOrders(d, d.OfficeId, new { OrderBy = "dateDue", OrderDir = "desc" }), "WorkOrderNo"));
            Assert.Equal(new[] { "WO-C" }, Names(WorkOrders(d, d.OfficeId, new { OrderBy = "workOrderNo", OrderDir = "asc", Page = 2, PageSize = 2 }), "WorkOrderNo"));
            Assert.Empty(Api.Post($"GetWorkOrdersByJobId/{d.OfficeId}/{Api.NextOldId()}", new { }).AsArray());
        }

        [Fact]
        public void AWorkOrderIsFoundByItsIdAndAnUnknownOneGivesNull()
        {
            var d = Imported.Value;
            var workOrder = WorkOrders(d, d.AdminId, new { WorkOrderNo = "WO-C" }).Single();
            foreach (string action in new[] { "GetWorkOrdersByWorkOrdID", "GetWorkOrderForCalender" })
            {
                var found = Api.Get($"{action}/{(long)workOrder["ID"]}");
                Assert.Equal((d.OldWorkOrders[2], "WO-C", d.OldJobs[0]), ((int)found["OldWorkOrderId"], (string)found["WorkOrderNo"], (int)found["JobBookId"]));
                Assert.Null(Api.Get($"{action}/{int.MaxValue}"));
            }
        }

        [Fact]
        public void DivisionsOfAUserAndOfTheirCalendarFollowTheirRoleAndDivision()
        {
            var d = Imported.Value;
            foreach (string action in new[] { "GetDivisionByUser", "GetDivisionForCalendar" })
            {
                Assert.Equal(new[] { d.DivisionA }, Api.Get($"{action}/{d.OfficeId}").AsArray().Select(x => (int)x["ID"]));
                var all = Api.Get($"{action}/{d.AdminId}").AsArray().Select(x => (int)x["ID"]).ToArray();
                Assert.Contains(d.DivisionA, all);
                Assert.Contains(d.DivisionB, all);
            }
        }
    }
}
