using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace SelreNor.WebAPI.Tests
{
    /// <summary>
    /// Pushes and SMS, as the stand-in of both services records them in .run/messages.log.
    /// </summary>
    public class MessagingTests
    {
        private static readonly DateTime From = new DateTime(2030, 3, 4, 8, 0, 0);

        private static JsonNode[] Messages(string kind, string containing)
        {
            string file = Path.Combine(Api.Root, ".run", "messages.log");
            var lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            return lines.Select(l => JsonNode.Parse(l)).Where(m => (string)m["kind"] == kind && ((string)m["text"] ?? "").Contains(containing)).ToArray();
        }

        private static (int Manager, JsonNode Worker, string Token, JsonNode Other, JsonNode Wo) Scene()
        {
            int manager = (int)Api.CreateUser(1)["ID"];
            var worker = Api.CreateUser(4, "pw");
            string token = Api.Unique("device-");
            Api.Post($"EmployeeLogin/{worker["EmailAddress"]}/pw", new { DeviceToken = token, DeviceType = 1 });
            var other = Api.CreateUser(4);
            var wo = Api.ImportJob(manager, Api.Unique("WO-"))[0];
            return (manager, worker, token, other, wo);
        }

        [Fact]
        public void WorkOrderAssignmentPushesToTheDevicesOfTheWorkerOnly()
        {
            var s = Scene();
            foreach (var user in new[] { s.Worker, s.Other })
                Assert.Equal("Ok", (string)Api.Post("CreateWorkOrderAssignment", new { UserId = (int)user["ID"], WorkOrderId = (long)s.Wo["ID"], OldWorkOrderId = (int)s.Wo["OldWorkOrderId"], WorkOrderNo = (string)s.Wo["WorkOrderNo"], FromDate = From, ToDate = From.AddHours(8), AssignBy = s.Manager }));

            var pushes = Messages("push", (string)s.Wo["WorkOrderNo"]);
            var push = Assert.Single(pushes);
            Assert.Equal(s.Token, (string)push["to"]);
            Assert.Equal("Work Order Assigned", (string)push["title"]);
            Assert.Equal($"{Api.Name(s.Manager)} assigned {s.Wo["WorkOrderNo"]} Work Order to {Api.Name((int)s.Worker["ID"])}", (string)push["text"]);

            // A worker who assigns themselves is named twice.
            var own = Api.ImportJob(s.Manager, Api.Unique("WO-"))[0];
            Assert.Equal("Ok", (string)Api.Post("CreateWorkOrderAssignment", new { UserId = (int)s.Worker["ID"], WorkOrderId = (long)own["ID"], OldWorkOrderId = (int)own["OldWorkOrderId"], WorkOrderNo = (string)own["WorkOrderNo"], FromDate = From, ToDate = From.AddHours(8), AssignBy = (int)s.Worker["ID"] }));
            Assert.Equal($"{Api.Name((int)s.Worker["ID"])} assigned {own["WorkOrderNo"]} Work Order to {Api.Name((int)s.Worker["ID"])}", (string)Assert.Single(Messages("push", (string)own["WorkOrderNo"]))["text"]);
        }

        [Fact]
        public void MaintenanceAssignmentPushesToTheWorkersDevice()
        {
            var s = Scene();
            int mt = (int)Api.Post("CreateMaintenance", new { WorkOrderId = (long)s.Wo["ID"], WorkOrderNo = (string)s.Wo["WorkOrderNo"], MaintenanceTypeId = 1, MaintenancePartTypeId = 1, Status = "Pending", UserID = s.Manager, Description = "Leak" });
            // The assigner here is created after the worker.
            int assigner = (int)Api.CreateUser(2)["ID"];
            Assert.Equal("Ok", (string)Api.Post("CreateMaintenanceAssignment", new { UserId = (int)s.Worker["ID"], WorkOrderId = (long)s.Wo["ID"], MaintenanceID = mt, FromDate = From, ToDate = From.AddHours(4), MaintenanceStatus = "Pending", AssignBy = assigner }));

            var push = Assert.Single(Messages("push", (string)s.Wo["WorkOrderNo"] + " Maintenance"));
            Assert.Equal(s.Token, (string)push["to"]);
            Assert.Equal("Maintenance Assigned", (string)push["title"]);
            Assert.Equal($"{Api.Name(assigner)} assigned {s.Wo["WorkOrderNo"]} Maintenance to {Api.Name((int)s.Worker["ID"])}", (string)push["text"]);

            // A worker who assigns themselves is named twice.
            int own = (int)Api.Post("CreateMaintenance", new { WorkOrderId = (long)s.Wo["ID"], WorkOrderNo = (string)s.Wo["WorkOrderNo"], MaintenanceTypeId = 1, MaintenancePartTypeId = 1, Status = "Pending", UserID = s.Manager, Description = "Drip" });
            Assert.Equal("Ok", (string)Api.Post("CreateMaintenanceAssignment", new { UserId = (int)s.Worker["ID"], WorkOrderId = (long)s.Wo["ID"], MaintenanceID = own, FromDate = From, ToDate = From.AddHours(4), MaintenanceStatus = "Pending", AssignBy = (int)s.Worker["ID"] }));
            Assert.Contains(Messages("push", (string)s.Wo["WorkOrderNo"] + " Maintenance"), m => (string)m["text"] == $"{Api.Name((int)s.Worker["ID"])} assigned {s.Wo["WorkOrderNo"]} Maintenance to {Api.Name((int)s.Worker["ID"])}");
        }

        [Fact]
        public void AssignmentRequestsGoOutBySmsToTheWorkersPhone()
        {
            var s = Scene();
            string no = (string)s.Wo["WorkOrderNo"];
            var assignment = new { UserId = (int)s.Worker["ID"], WorkOrderId = (long)s.Wo["ID"], OldWorkOrderId = (int)s.Wo["OldWorkOrderId"], WorkOrderNo = no, FromDate = From, ToDate = From.AddHours(8), AssignBy = s.Manager };
            Api.Post("CreateWorkOrderAssignment", assignment);
            Assert.True(Api.Post("SendEmailWorkOrderAssignment", new[] { assignment }).GetValue<bool>());
            int mt = (int)Api.Post("CreateMaintenance", new { WorkOrderId = (long)s.Wo["ID"], WorkOrderNo = no, MaintenanceTypeId = 1, MaintenancePartTypeId = 1, Status = "Pending", UserID = s.Manager });
            var maintenance = new { UserId = (int)s.Worker["ID"], WorkOrderId = (long)s.Wo["ID"], MaintenanceID = mt, FromDate = From, ToDate = From.AddHours(4), AssignBy = s.Manager };
            Api.Post("CreateMaintenanceAssignment", maintenance);
            Assert.True(Api.Post("SendEmailMaintenanceAssignment", new[] { maintenance }).GetValue<bool>());

            var sms = Messages("sms", no);
            Assert.Equal(new[] { no + " Work order has been assigned to you.", no + " Maintenance has been assigned to you." }, sms.Select(m => (string)m["text"]));
            Assert.All(sms, m => Assert.Equal((string)s.Worker["PhoneNumber"], (string)m["to"]));
            Assert.All(sms, m => Assert.StartsWith("+61", (string)m["from"]));
        }
    }
}
