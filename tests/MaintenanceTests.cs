using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

namespace SelreNor.WebAPI.Tests
{
    public class MaintenanceTests
    {
        private static readonly DateTime From = new DateTime(2030, 1, 2, 8, 0, 0);

        /// <summary>Users, an imported job with two work orders, a type and a part type, made once.</summary>
        private class Scene
        {
            public readonly JsonNode AdminUser = Api.CreateUser(6), Manager = Api.CreateUser(1), Worker1 = Api.CreateUser(4), Worker2 = Api.CreateUser(5);
            public readonly JsonArray WorkOrders;
            public readonly int TypeId, PartId;
            public readonly string Type = Api.Unique("Leak"), Part = Api.Unique("Tap");

            public int Admin => (int)AdminUser["ID"];

            public Scene()
            {
                WorkOrders = Api.ImportJob(Admin, Api.Unique("WO-"), Api.Unique("WO-"));
                Api.Post("CreateMaintenanceType", new { Title = Type, IsActive = true });
                Api.Post("CreateMaintenancePartType", new { Title = Part, IsActive = true });
                TypeId = IdOf("MaintenanceType", Type);
                PartId = IdOf("MaintenancePartType", Part);
            }
        }

        private static int IdOf(string kind, string title) => (int)Api.Get("Get" + kind).AsArray().Single(t => (string)t["Title"] == title)["ID"];

        /// <summary>The imported job of the work orders, as GetJobDetails lists it.</summary>
        private static JsonNode JobOf(JsonArray wos) => Api.Post($"GetJobDetails/{Shared.Value.Admin}", new { }).AsArray().Single(j => (int)j["OldJobId"] == (int)wos[0]["JobBookId"]);

        private static readonly Lazy<Scene> Shared = new Lazy<Scene>(() => new Scene());

        private static int Raise(JsonNode wo, int userId) =>
            (int)Api.Post("CreateMaintenance", new { WorkOrderId = (long)wo["ID"], WorkOrderNo = (string)wo["WorkOrderNo"], MaintenanceTypeId = Shared.Value.TypeId, MaintenancePartTypeId = Shared.Value.PartId, Status = "Pending", UserID = userId, Description = "Leaking tap" });

        private static int Assign(JsonNode wo, int mtId, JsonNode worker, string description = "Fix the tap")
        {
            Assert.Equal("Ok", (string)Api.Post("CreateMaintenanceAssignment", new { UserId = (int)worker["ID"], WorkOrderId = (long)wo["ID"], Description = description, RateType = 1, Rate = 40, FromDate = From, ToDate = From.AddHours(8), MaintenanceStatus = "Pending", AssignBy = Shared.Value.Admin, MaintenanceID = mtId }));
            return (int)Api.Get("GetMaintenanceAssignment/" + mtId).AsArray().Single(a => (int)a["UserId"] == (int)worker["ID"] && !(bool)a["IsDeleted"])["ID"];
        }

        /// <summary>A request raised by the admin on a work order of the scene, assigned to both workers.</summary>
        private static (JsonNode Wo, int Mt, int First, int Second) AssignedToBoth(int index, string description = "Fix the tap")
        {
            var wo = Shared.Value.WorkOrders[index];
            int mt = Raise(wo, Shared.Value.Admin);
            return (wo, mt, Assign(wo, mt, Shared.Value.Worker1, description), Assign(wo, mt, Shared.Value.Worker2, description));
        }

        private static bool GetBool(string path) => Api.Get(path).GetValue<bool>();

        private static bool PostBool(string path, object body = null) => Api.Post(path, body).GetValue<bool>();

        private static string Name(JsonNode user) => (string)user["Firstname"] + " Tester";

        private static int[] Ids(JsonNode list) => list.AsArray().Select(n => (int)n["ID"]).ToArray();

        /// <summary>Checks that a message the SMTP stand-in took holds all the texts and is filled in.</summary>
        private static void Message(params string[] texts)
        {
            string message = null;
            for (int i = 0; i < 20 && message == null; i++, Thread.Sleep(100))
                message = Api.Mail(texts[0]).Split("MESSAGE FOLLOWS").LastOrDefault(m => texts.All(m.Contains));
            Assert.NotNull(message);
            Assert.DoesNotContain("$$", message);
        }

        private static bool Upload(string action, params (string, string)[] fields)
        {
            var form = new MultipartFormDataContent();
            foreach (var (name, value) in fields)
                form.Add(new StringContent(value), name);
            form.Add(new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "photo.jpg");
            return Api.Send(new HttpRequestMessage(HttpMethod.Post, action) { Content = form }).GetValue<bool>();
        }

        [Fact]
        public void RequestsAreRaisedApprovedAndRejected()
        {
            var s = Shared.Value;
            int a = Raise(s.WorkOrders[0], (int)s.Manager["ID"]), b = Raise(s.WorkOrders[1], s.Admin);
            Assert.True(a > 0 && b > a);
            Assert.True(PostBool($"UpdateMaintenanceStatus/{a},{b}", new { Status = "Approved" }));
            Assert.True(PostBool($"UpdateMaintenanceStatus/{b}", new { Status = "Rejected", CompleteDescription = "Not ours" }));
            Assert.False(PostBool("UpdateMaintenanceStatus/0", new { Status = "Approved" }));

            var approved = Api.Get("GetMaintenanceByID/" + a);
            Assert.Equal(("Approved", s.Type, s.Part, Name(s.Manager)), ((string)approved["Status"], (string)approved["MTypeTitle"], (string)approved["MPartTypeTitle"], (string)approved["Username"]));
            var rejected = Api.Get("GetMaintenanceByID/" + b);
            Assert.Equal(("Rejected", "Not ours"), ((string)rejected["Status"], (string)rejected["CompleteDescription"]));
        }

        [Fact]
        public void RequestsAreFoundByFilterCreatorAndWorkOrder()
        {
            var s = Shared.Value;
            int manager = (int)s.Manager["ID"];
            int a = Raise(s.WorkOrders[0], manager), b = Raise(s.WorkOrders[1], s.Admin);
            Api.Post($"UpdateMaintenanceStatus/{b}", new { Status = "Approved" });
            string client = (string)JobOf(s.WorkOrders)["ClientName"];

            int[] Mine(JsonNode list) => Ids(list).Intersect(new[] { a, b }).OrderBy(i => i).ToArray();

            Assert.Equal(new[] { a, b }, Mine(Api.Post("GetMaintenanceDetails", new { ClientName = client, MTypeID = s.TypeId, MPartTypeID = s.PartId })));
            Assert.Equal(new[] { a }, Mine(Api.Post("GetMaintenanceDetails", new { ClientName = client, RaisedBy = manager })));
            Assert.Equal(new[] { b }, Mine(Api.Post("GetMaintenanceDetails", new { ClientName = client, Status = "Approved" })));
            foreach (var filter in new object[] { new { MTypeID = int.MaxValue }, new { MPartTypeID = int.MaxValue }, new { ClientName = client + "x" } })
                Assert.Empty(Mine(Api.Post("GetMaintenanceDetails", filter)));
            Assert.Equal(new[] { a }, Mine(Api.Get("GetMaintenanceCreatedBy/" + manager)));
            Assert.Equal(new[] { b }, Mine(Api.Get("GetMaintenanceByWONumber/" + (string)s.WorkOrders[1]["WorkOrderNo"])));
        }

        [Fact]
        public void TypesAndPartTypesAreKeptByTitle()
        {
            foreach (string kind in new[] { "MaintenanceType", "MaintenancePartType" })
            {
                string title = Api.Unique("Kind");
                Assert.True(GetBool($"{kind}Exist/{title}/0"));
                Assert.True(PostBool("Create" + kind, new { Title = title, Description = "First", IsActive = true }));
                // A second one with the title taken is refused; the row's own title passes an edit.
                Assert.False(GetBool($"{kind}Exist/{title}/0"));
                int id = IdOf(kind, title);
                Assert.True(GetBool($"{kind}Exist/{title}/{id}"));

                Assert.True(PostBool("Create" + kind, new { ID = id, Title = title + "R", Description = "Renamed", IsActive = true }));
                var active = Api.Get("GetActive" + kind).AsArray().Single(t => (int)t["ID"] == id);
                Assert.Equal((title + "R", "Renamed"), ((string)active["Title"], (string)active["Description"]));

                Assert.True(PostBool($"Delete{kind}/{id}"));
                Assert.DoesNotContain(id, Ids(Api.Get("GetActive" + kind)));
                Assert.False((bool)Api.Get("Get" + kind).AsArray().Single(t => (int)t["ID"] == id)["IsActive"]);
                Assert.False(PostBool($"Delete{kind}/0"));
            }
        }

        [Fact]
        public void RequestIsAssignedToTwoWorkersMailedAndUnassigned()
        {
            var s = Shared.Value;
            string description = Api.Unique("Replace the washer ");
            var (wo, mt, first, second) = AssignedToBoth(0, description);
            // Assigning the same worker again updates the open assignment.
            Assert.Equal(first, Assign(wo, mt, s.Worker1, description + "!"));
            var list = Api.Get("GetMaintenanceAssignment/" + mt);
            Assert.Equal(new[] { first, second }, Ids(list).OrderBy(i => i));
            Assert.Contains(second, Ids(Api.Get("GetMaintenanceAssignmentForUser/" + s.Worker2["ID"])));
            var note = Api.Get("GetNotification/" + s.Worker2["ID"]).AsArray().Single(n => (string)n["NotificationType"] == "Maintenance" && (int)n["RecordID"] == second);
            Assert.Equal(((string)wo["WorkOrderNo"], (long)wo["ID"]), ((string)note["WorkOrderNo"], (long)note["MasterId"]));

            Assert.True(PostBool("SendEmailMaintenanceAssignment", list));
            foreach (var (worker, text) in new[] { (s.Worker1, description + "!"), (s.Worker2, description) })
                Message(text, "To: " + worker["EmailAddress"], $"Subject: {wo["WorkOrderNo"]} - Maintenance Assignment Request", Name(worker), "1 Test St,Toowoomba,QLD,4350", "02/01/2030 08:00", "02/01/2030 16:00");
            Assert.False(PostBool("SendEmailMaintenanceAssignment", new object[0]));

            // Both answer whether the assignment is deleted.
            Assert.Equal((false, false), (GetBool("IsMaintenanceAssignment/" + second), GetBool("IsDeletedMaintenanceAssignment/" + second)));
            Assert.True(PostBool("DeleteMaintenanceAssignment/" + second));
            Assert.Equal((true, true), (GetBool("IsMaintenanceAssignment/" + second), GetBool("IsDeletedMaintenanceAssignment/" + second)));
            Assert.DoesNotContain(second, Ids(Api.Get("GetMaintenanceAssignmentForUser/" + s.Worker2["ID"])));
        }

        [Fact]
        public void WorkerAnswersFromTheAppAreMailedToTheAssigner()
        {
            var s = Shared.Value;
            var (wo, mt, first, second) = AssignedToBoth(0);
            string number = $"MT{mt} {wo["WorkOrderNo"]}";

            foreach (var (id, status, subject, word, worker) in new[] { (first, "Accepted", "Maintenance Accepted", "accepted", s.Worker1), (second, "Declined", "Maintenance Rejected", "rejected", s.Worker2), (first, "Completed", "Maintenance is Completed", number, s.Worker1) })
            {
                Assert.True(PostBool($"UpdateMaintenanceStatusforApp/{id}/{status}"));
                Message(number, "Subject: " + subject, "To: " + s.AdminUser["EmailAddress"], "Cc: " + worker["EmailAddress"], word, Name(worker));
            }

            Assert.Equal(new[] { "Completed", "Declined" }, Api.Get("GetMaintenanceAssignment/" + mt).AsArray().OrderBy(a => (int)a["ID"]).Select(a => (string)a["MaintenanceStatus"]));
            Assert.False(PostBool("UpdateMaintenanceStatusforApp/0/Accepted"));
            // The completion's row has no category; the rest of the work order's trail stays.
            Assert.Contains($"Maintenance on {wo["WorkOrderNo"]} assigned to {Name(s.Worker1)}", Api.Get("GetActivityTracker/" + wo["WorkOrderNo"]).AsArray().Select(t => (string)t["DescriptionFormat"]));
        }

        [Fact]
        public void SendingOneWorkersRequestStampsTheirAssignmentOnly()
        {
            var s = Shared.Value;
            var wo = Api.ImportJob(s.Admin, Api.Unique("WO-"))[0];
            int mt = Raise(wo, s.Admin), first = Assign(wo, mt, s.Worker1), second = Assign(wo, mt, s.Worker2);
            var list = Api.Get("GetMaintenanceAssignment/" + mt).AsArray();
            bool[] Stamped()
            {
                var assignments = Api.Get("GetMaintenanceAssignment/" + mt).AsArray();
                return new[] { first, second }.Select(id => assignments.Single(a => (int)a["ID"] == id)["SendDateTime"] != null).ToArray();
            }

            Assert.True(PostBool("SendEmailMaintenanceAssignment", list.Where(a => (int)a["ID"] == second)));
            Assert.Equal(new[] { false, true }, Stamped());
            Assert.True(PostBool("SendEmailMaintenanceAssignment", list));
            Assert.Equal(new[] { true, true }, Stamped());
        }

        [Fact]
        public void DocumentsAreUploadedListedAndRemoved()
        {
            var s = Shared.Value;
            var wo = s.WorkOrders[0];
            string no = (string)wo["WorkOrderNo"];
            int mt = Raise(wo, s.Admin), assignment = Assign(wo, mt, s.Worker1);
            foreach (string folder in new[] { no, "../x" })
                Assert.Equal(folder == no, Upload("AddMaintenanceDocument", ("MaintenanceID", mt.ToString()), ("UserId", s.Worker1["ID"].ToString()), ("WorkOrderNo", folder)));

            var doc = Api.Get("GetMaintenanceDocument/" + mt).AsArray().Single();
            string name = (string)doc["FileName"];
            Assert.EndsWith($"/MaintenanceDocs/{no}/{name}", (string)doc["FilePath"]);
            Assert.Equal(Name(s.Worker1), (string)doc["Username"]);
            Assert.Equal((int)doc["ID"], Ids(Api.Get("GetMaintenanceDocumentByAssignID/" + assignment)).Single());
            string file = Path.Combine(Api.Root, "src", "Content", "MaintenanceDocs", no, name);
            Assert.True(File.Exists(file));

            Assert.True(PostBool($"RemoveMaintenanceDocument/{doc["ID"]}/{no}/{name}"));
            Assert.Empty(Api.Get("GetMaintenanceDocument/" + mt).AsArray());
            Assert.False(File.Exists(file));
            // A second remove, once the folder is gone, answers true as well.
            Assert.True(PostBool($"RemoveMaintenanceDocument/{doc["ID"]}/{no}/{name}"));
        }

        [Fact]
        public void TaskDocumentIsUploadedMailedAndListed()
        {
            var s = Shared.Value;
            var wo = s.WorkOrders[1];
            int mt = Raise(wo, s.Admin), assignment = Assign(wo, mt, s.Worker2);
            string note = Api.Unique("Washer replaced ");
            Assert.True(Upload("CreateMaintenanceTaskDocument", ("MtAssignmentID", assignment.ToString()), ("TaskDescription", note)));

            Message(note, "Subject:  Maintenance Raised", "To: " + s.AdminUser["EmailAddress"], "Cc: " + s.Worker2["EmailAddress"], $"MT{mt}", s.Type, s.Part, Name(s.Worker2));

            var doc = Api.Get("GetMaintenanceTaskDocumentForApp/" + assignment).AsArray().Single();
            Assert.Equal((note, mt), ((string)doc["MaintenanceTaskNote"], (int)doc["MaintenanceID"]));
            Assert.True(File.Exists(Path.Combine(Api.Root, "src", "Content", "MaintenanceTaskDocs", (string)doc["FileName"])));
            var web = Api.Get("GetMaintenanceTaskDocumentForWeb/" + mt).AsArray().Single();
            Assert.Equal((int)doc["ID"], Ids(web["MaintenanceTaskDocumentList"]).Single());
        }

        private static string[][] Lists(int user) => new[] { "GetWorkOrderForMaintenance", "GetAssignWorkOrderForMaintenance", "GetClientForMaintenance", "GetRaisedByForMaintenance", "GetAssignWOUserForMaintenance" }
            .Select(list => Api.Get($"{list}/{user}").AsArray().Select(row => row[list.Contains("Client") ? "ClientName" : "ID"].ToString()).ToArray()).ToArray();

        [Fact]
        public void MaintenanceListsFollowTheRoles()
        {
            var s = Shared.Value;
            var wos = Api.ImportJob(s.Admin, Api.Unique("WO-"), Api.Unique("WO-"));
            var job = JobOf(wos);
            var manager = Api.CreateUser(1, divisionId: (int)job["DivisionId"]);
            var worker = Api.CreateUser(4, divisionId: (int)job["DivisionId"]);
            Assign(wos[0], Raise(wos[0], (int)manager["ID"]), worker);
            Raise(wos[1], s.Admin);
            Assert.Equal("Ok", (string)Api.Post("CreateWorkOrderAssignment", new { UserId = (int)worker["ID"], WorkOrderId = (long)wos[1]["ID"], OldWorkOrderId = (int)wos[1]["OldWorkOrderId"], FromDate = From, ToDate = From.AddHours(8), AssignBy = s.Admin }));
            string wo0 = wos[0]["ID"].ToString(), wo1 = wos[1]["ID"].ToString(), client = (string)job["ClientName"], raiser = manager["ID"].ToString(), assignee = worker["ID"].ToString();
            string[][] all = { new[] { wo0, wo1 }, new[] { wo0, wo1 }, new[] { client }, new[] { raiser, s.Admin.ToString() }, new[] { assignee } };

            // The system admin and a manager of the job's division see them all; a manager of another division none.
            foreach (int user in new[] { s.Admin, (int)manager["ID"] })
                Assert.All(Lists(user).Zip(all), pair => Assert.Subset(pair.First.ToHashSet(), pair.Second.ToHashSet()));
            Assert.All(Lists((int)Api.CreateUser(1, divisionId: 1)["ID"]).Zip(all), pair => Assert.Empty(pair.First.Intersect(pair.Second)));
            // A worker: the work orders assigned to them, the requests assigned to them, and themselves.
            Assert.Equal(new[] { new[] { wo1 }, new[] { wo0 }, new[] { client }, new[] { raiser }, new[] { assignee } }, Lists((int)worker["ID"]));
        }
    }
}
