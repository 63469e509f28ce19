using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace SelreNor.WebAPI.Tests
{
    /// <summary>
    /// Work order assignments, their e-mails, documents, activity trail and notifications. Each
    /// test imports its own work order (a unique number) and assigns its own workers to it, on
    /// behalf of an Office user of division 1 ("All").
    /// </summary>
    public class AssignmentTests
    {
        private class Order
        {
            public int OfficeId, Worker1, Worker2;
            public string OfficeName, No;
            public long Id;
            public int OldId, JobBookId;
        }

        private static Order NewOrder()
        {
            var office = Api.CreateUser(2, divisionId: 1);
            var o = new Order { OfficeId = (int)office["ID"], OfficeName = (string)office["Firstname"] + " Tester", No = Api.Unique("WO-") };
            o.Worker1 = (int)Api.CreateUser(4)["ID"];
            o.Worker2 = (int)Api.CreateUser(4)["ID"];
            var wo = Api.ImportJob(o.OfficeId, o.No).Single();
            (o.Id, o.OldId, o.JobBookId) = ((long)wo["ID"], (int)wo["OldWorkOrderId"], (int)wo["JobBookId"]);
            return o;
        }

        private static string Assign(Order o, int worker, string description = "Fit cabinets") =>
            (string)Api.Post("CreateWorkOrderAssignment", new { UserId = worker, WorkOrderId = o.Id, OldWorkOrderId = o.OldId, WorkOrderNo = o.No, Description = description, RateType = 1, Rate = 50m, FromDate = new DateTime(2030, 1, 7, 8, 0, 0), ToDate = new DateTime(2030, 1, 7, 16, 0, 0), WorkOrderAssignmentStatus = "Created", AssignBy = o.OfficeId });

        private static JsonArray Assignments(Order o) => Api.Get("GetWorkOrderAssignment/" + o.Id).AsArray();

        private static int AssignmentId(Order o, int worker) => (int)Assignments(o).Single(a => (int)a["UserId"] == worker)["ID"];

        private static int[] Trail(Order o, int worker)
        {
            string name = Api.Name(worker);
            return Api.Get("GetActivityTracker/" + o.No).AsArray().Where(t => (string)t["UserName"] == name).Select(t => (int)t["CategoryID"]).ToArray();
        }

        private static string[] Sentences(Order o) => Api.Get("GetActivityTracker/" + o.No).AsArray().Select(t => (string)t["DescriptionFormat"]).ToArray();

        private static bool SendRequests(Order o, params int[] workers) =>
            Api.Post("SendEmailWorkOrderAssignment", workers.Select(w => new { UserId = w, WorkOrderId = o.Id, Description = "Fit cabinets", FromDate = new DateTime(2030, 1, 7, 8, 0, 0), ToDate = new DateTime(2030, 1, 7, 16, 0, 0) })).GetValue<bool>();

        private static bool[] Stamped(Order o)
        {
            var assignments = Assignments(o);
            return new[] { o.Worker1, o.Worker2 }.Select(w => assignments.Single(a => (int)a["UserId"] == w)["SendDateTime"] != null).ToArray();
        }

        /// <summary>The one message the SMTP stand-in took that holds the text given.</summary>
        private static string Message(string containing) =>
            Api.Mail(containing).Split("---------- MESSAGE FOLLOWS ----------").Single(m => m.Contains(containing));

        [Fact]
        public void AssigningAWorkerStoresItMarksJobAndWorkOrderAndLogsAndNotifies()
        {
            var o = NewOrder();
            Assert.Equal("Ok", Assign(o, o.Worker1));

            var assignment = Assignments(o).Single();
            Assert.Equal((o.Worker1, "Created", Api.Name(o.Worker1)), ((int)assignment["UserId"], (string)assignment["WorkOrderAssignmentStatus"], (string)assignment["UserName"]));
            Assert.True((bool)Api.Get("GetWorkOrderForCalender/" + o.Id)["IsAssigned"]);
            Assert.False((bool)Api.Post("GetJobDetails/" + o.OfficeId, new { }).AsArray().Single(j => (int)j["OldJobId"] == o.JobBookId)["IsNew"]);
            Assert.Equal(new[] { 1 }, Trail(o, o.Worker1));
            var note = Api.Get("GetNotification/" + o.Worker1).AsArray().Single();
            Assert.Equal(("WorkOrder", (int)assignment["ID"], o.No, o.Id, false), ((string)note["NotificationType"], (int)note["RecordID"], (string)note["WorkOrderNo"], (long)note["MasterId"], (bool)note["IsView"]));

            // The same worker again: the open assignment is rewritten, with no new activity or notification.
            Assert.Equal("Ok", Assign(o, o.Worker1, "Fit cabinets again"));
            Assert.Equal("Fit cabinets again", (string)Assignments(o).Single()["Description"]);
            Assert.Equal(new[] { 1 }, Trail(o, o.Worker1));
            Assert.Single(Api.Get("GetNotification/" + o.Worker1).AsArray());
        }

        [Fact]
        public void AssignmentsAreReadByWorkOrderAndUserAndOnTheCalendarByRole()
        {
            var o = NewOrder();
            Assign(o, o.Worker1);
            Assign(o, o.Worker2);
            int id = AssignmentId(o, o.Worker1);

            Assert.Equal(new[] { id }, Api.Get("GetWorkOrderAssignmentForUser/" + o.Worker1).AsArray().Select(a => (int)a["ID"]));
            Assert.Equal(id, (int)Api.Get($"GetWorkOrderAssignmentByWOID/{o.Worker1}/{o.Id}")["ID"]);
            Assert.True(Api.Get($"IsWorkOrderAssignment/{o.Worker1}/{o.Id}").GetValue<bool>());
            Assert.False(Api.Get($"IsWorkOrderAssignment/{o.OfficeId}/{o.Id}").GetValue<bool>());

            // The office user of division 1 sees both, a worker only their own, a manager of no division neither.
            JsonNode[] Calendar(int userId) => Api.Get("GetWorkOrderAssignmentForCalendar/" + userId).AsArray().Where(a => (long)a["WorkOrderId"] == o.Id).ToArray();
            var seen = Calendar(o.OfficeId).Single(a => (int)a["ID"] == id);
            Assert.Equal((o.No, o.OfficeName, Api.Name(o.Worker1), "Fit cabinets"), ((string)seen["WorkOrderNo"], (string)seen["AssignBy"], (string)seen["Username"], (string)seen["Description"]));
            Assert.Equal(2, Calendar(o.OfficeId).Length);
            Assert.Equal(new[] { id }, Calendar(o.Worker1).Select(a => (int)a["ID"]));
            Assert.Empty(Calendar((int)Api.CreateUser(1)["ID"]));
        }

        [Fact]
        public void WorkerAcceptsCompletesOrRejectsAndTheManagerIsMailed()
        {
            var o = NewOrder();
            Assign(o, o.Worker1);
            Assign(o, o.Worker2);
            int first = AssignmentId(o, o.Worker1), second = AssignmentId(o, o.Worker2);

            Assert.True(Api.Post($"UpdateWorkOrderAssignmentStatus/{first}/Accepted").GetValue<bool>());
            Assert.True(Api.Post($"UpdateWorkOrderAssignmentStatus/{first}/Completed").GetValue<bool>());
            Assert.True(Api.Post($"UpdateWorkOrderAssignmentStatus/{second}/Declined").GetValue<bool>());
            Assert.False(Api.Post("UpdateWorkOrderAssignmentStatus/0/Accepted").GetValue<bool>());

            Assert.Equal(new[] { "Completed", "Declined" }, new[] { first, second }.Select(id => (string)Assignments(o).Single(a => (int)a["ID"] == id)["WorkOrderAssignmentStatus"]));
            Assert.Equal(new[] { 1, 6, 5 }, Trail(o, o.Worker1));
            Assert.Equal(new[] { 1, 7 }, Trail(o, o.Worker2));
            foreach (var (worker, text, subject) in new[] { (o.Worker1, " has accepted ", "Job Accepted"), (o.Worker1, " completed ", "Job is Completed"), (o.Worker2, " has rejected ", "Job Rejected") })
            {
                string mail = Message(Api.Name(worker) + text + o.No);
                Assert.Contains("Subject: " + subject, mail);
                Assert.Contains("Hello " + o.OfficeName, mail);
                Assert.DoesNotContain("$$", mail);
            }
        }

        [Fact]
        public void DeletedAssignmentIsFlaggedLoggedAndNoLongerCounts()
        {
            var o = NewOrder();
            Assign(o, o.Worker1);
            int id = AssignmentId(o, o.Worker1);
            Assert.False(Api.Get("IsDeletedWorkOrderAssignment/" + id).GetValue<bool>());

            Assert.True(Api.Post("DeleteWorkOrderAssignment/" + id).GetValue<bool>());
            Assert.True(Api.Get("IsDeletedWorkOrderAssignment/" + id).GetValue<bool>());
            Assert.Equal("Deleted", (string)Assignments(o).Single()["WorkOrderAssignmentStatus"]);
            Assert.False(Api.Get($"IsWorkOrderAssignment/{o.Worker1}/{o.Id}").GetValue<bool>());
            Assert.Empty(Api.Get("GetWorkOrderAssignmentForCalendar/" + o.Worker1).AsArray());
            Assert.Equal(new[] { 1, 2 }, Trail(o, o.Worker1));
        }

        [Fact]
        public void AssignmentRequestIsMailedToEachWorker()
        {
            var o = NewOrder();
            Assign(o, o.Worker1);
            Assign(o, o.Worker2);
            Assert.True(SendRequests(o, o.Worker1, o.Worker2));
            Assert.Equal(new[] { true, true }, Stamped(o));

            foreach (int worker in new[] { o.Worker1, o.Worker2 })
            {
                string mail = Message($"Hello {Api.Name(worker)}, work order {o.No}");
                Assert.Contains($"Subject: {o.No} - Work Order Assignment Request", mail);
                Assert.Contains("1 Test St,Toowoomba,QLD,4350", mail);
                Assert.Contains("07/01/2030 08:00", mail);
                Assert.Contains("Pat Manager", mail);
                Assert.DoesNotContain("$$", mail);
                Assert.Equal(new[] { 1, 22 }, Trail(o, worker));
                var sentences = Sentences(o);
                Assert.Contains($"{o.No} assigned to {Api.Name(worker)}", sentences);
                Assert.Contains($"Request for {o.No} sent to {Api.Name(worker)}", sentences);
            }

            // One worker's request of several stamps that worker's assignment only.
            var other = NewOrder();
            Assign(other, other.Worker1);
            Assign(other, other.Worker2);
            Assert.True(SendRequests(other, other.Worker2));
            Assert.Equal(new[] { false, true }, Stamped(other));
        }

        [Fact]
        public void DocumentIsUploadedListedLoggedAndDeletedWithItsFile()
        {
            var o = NewOrder();
            Assert.True(Upload(o, o.No, "plan.txt"));
            // Each file of one request is recorded.
            Assert.True(Upload(o, o.No, "notes.txt", "list.txt"));

            var docs = Api.Get("GetWorkOrderDocuments/" + o.Id).AsArray();
            Assert.Equal(3, docs.Count);
            var doc = docs.Single(d => ((string)d["FileName"]).StartsWith("plan_"));
            string name = (string)doc["FileName"], file = Path.Combine(Api.Root, "src", "Content", "WorkOrderDocs", o.No, name);
            Assert.StartsWith("plan_", name);
            Assert.Equal("plan", File.ReadAllText(file));
            Assert.EndsWith($"/WorkOrderDocs/{o.No}/{name}", (string)doc["FilePath"]);
            // The document trail names each upload.
            Assert.Equal(docs.Select(d => $"{Api.Name(o.Worker1)} uploaded {d["FileName"]} to {o.No}").OrderBy(t => t),
                Api.Get("GetActivityTrackerDocument/" + o.No).AsArray().Select(t => (string)t["DescriptionFormat"]).OrderBy(t => t));
            // So does the whole trail.
            Assert.Equal(docs.Select(d => $"{Api.Name(o.Worker1)} uploaded {d["FileName"]} to {o.No}").OrderBy(t => t), Sentences(o).OrderBy(t => t));

            // A second delete of the same document, once its folder is gone, answers true as well.
            foreach (var d in docs.Append(doc))
                Assert.True(Api.Post($"DeleteWorkOrderDocuments/{d["ID"]}/{o.No}/{d["FileName"]}").GetValue<bool>());
            Assert.Empty(Api.Get("GetWorkOrderDocuments/" + o.Id).AsArray());
            Assert.False(Directory.Exists(Path.GetDirectoryName(file)));
        }

        [Fact]
        public void UploadWithAPathForWorkOrderNoOrWithoutAFileIsRefused()
        {
            var o = NewOrder();
            Assert.False(Upload(o, "../" + o.No, "plan.txt"));
            Assert.False(Directory.Exists(Path.Combine(Api.Root, "src", "Content", o.No)));
            Assert.False(Upload(o, o.No));
            // A page the web server would run is not taken.
            Assert.False(Upload(o, o.No, "plan.aspx"));
            Assert.Empty(Api.Get("GetWorkOrderDocuments/" + o.Id).AsArray());
        }

        private static bool Upload(Order o, string workOrderNo, params string[] fileNames)
        {
            var form = new MultipartFormDataContent();
            foreach (var (key, value) in new[] { ("WorkOrderId", o.Id.ToString()), ("OldWorkOrderId", o.OldId.ToString()), ("WorkOrderNo", workOrderNo), ("UploadBy", o.Worker1.ToString()) })
                form.Add(new StringContent(value), key);
            foreach (var fileName in fileNames)
                form.Add(new ByteArrayContent("plan"u8.ToArray()), fileName, fileName);
            return Api.Send(new HttpRequestMessage(HttpMethod.Post, "AddWorkOrderDocuments") { Content = form }).GetValue<bool>();
        }

        [Fact]
        public void NotificationIsMarkedReadOneAtATime()
        {
            var o = NewOrder();
            Assign(o, o.Worker1);
            var note = Api.Get("GetNotification/" + o.Worker1).AsArray().Single();
            Assert.Equal(1, (int)note["DisplayOrder"]);

            Assert.True(Api.Post($"UpdateNotification/{note["ID"]}/{o.Worker1}").GetValue<bool>());
            Assert.True((bool)Api.Get("GetNotification/" + o.Worker1).AsArray().Single()["IsView"]);
            Assert.False(Api.Post($"UpdateNotification/{int.MaxValue}/{o.Worker1}").GetValue<bool>());
        }
    }
}
