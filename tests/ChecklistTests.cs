using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

namespace SelreNor.WebAPI.Tests
{
    public class ChecklistTests
    {
        private static readonly int Admin = (int)Api.CreateUser(6)["ID"];

        private static int Save(int id, string name, long? workOrderId) =>
            Api.Post("CreateCheckListForm", new { ID = id, FormName = name, Description = "About " + name, WorkOrderID = workOrderId, UpdatedBy = Admin, Status = 1 }).GetValue<int>();

        private static int AddTask(int formId, string task) => Api.Post($"CreateNewTask/{formId}-{Admin}", new { Task = task }).GetValue<int>();

        /// <summary>
        /// A new form with the tasks given, published (saved again, which marks its version latest)
        /// unless told not.
        /// </summary>
        private static (int Id, string Name) NewForm(string[] tasks, bool publish = true, long? workOrderId = null)
        {
            string name = Api.Unique("Form");
            int id = Save(0, name, workOrderId);
            foreach (var task in tasks)
                Assert.Equal(1, AddTask(id, task));
            if (publish)
                Assert.Equal(0, Save(id, name, workOrderId));
            return (id, name);
        }

        private static long[] NewWorkOrders(int count) =>
            Api.ImportJob(Admin, Enumerable.Range(0, count).Select(i => Api.Unique("WO-")).ToArray()).Select(w => (long)w["ID"]).ToArray();

        private static JsonArray FormsForWODone(long workOrderId) => Api.Get("GetChecklistFormForWODone/" + workOrderId).AsArray();

        private static JsonArray TasksForWODone(int formId, int userId, long workOrderId) =>
            Api.Get($"GetChecklistFormTaskForWODone/{formId}/{userId}/{workOrderId}").AsArray();

        private static JsonNode[] FormTasks(int formId) => Api.Get("GetTasksByFormID/" + formId).AsArray().OrderBy(t => (int)t["TaskOrder"]).ToArray();

        private static string[] Tasks(IEnumerable<JsonNode> list) => list.Select(t => (string)t["Task"]).ToArray();

        private static JsonNode Listed(int formId) => Api.Get("GetCheckListFormList").AsArray().Single(f => (int)f["ID"] == formId);

        /// <summary>
        /// Ties the form to the work order and stores the user's answers to its tasks.
        /// </summary>
        private static void Answer(long workOrderId, int formId, int userId, params bool[] answers)
        {
            int tie = (int)FormsForWODone(workOrderId).Single(f => (int)f["ID"] == formId)["CLFWOAssignmentID"];
            var tasks = TasksForWODone(formId, userId, workOrderId);
            var body = new
            {
                CheckListUser = new { ChecklistFormWorkOrderAssignmentID = tie, UserID = userId, Comment = "All done", Status = "Submitted" },
                CheckListTaskAnswer = answers.Select((a, i) => new { TaskID = (long)tasks[i]["TaskIID"], IsAnswer = a }).ToArray()
            };
            Assert.True(Api.Post("CreateChecklistFormUserTaskAnswer", body).GetValue<bool>());
        }

        [Fact]
        public void CreatedFormIsListedAndReadById()
        {
            long workOrderId = NewWorkOrders(1)[0];
            var (id, name) = NewForm(new string[0], false, workOrderId);

            var listed = Listed(id);
            Assert.Equal(name, (string)listed["FormName"]);
            Assert.Equal("About " + name, (string)listed["FormDescription"]);
            Assert.Equal("Active", (string)listed["Status"]);
            Assert.EndsWith(" Tester", (string)listed["UpdatedBy"]);
            Assert.Equal(workOrderId, (long)listed["WorkOrderID"]);
            Assert.StartsWith("WO-", (string)listed["WorkOrderNo"]);

            var byId = Api.Get("GetCheckListFormByID/" + id);
            Assert.Equal(name, (string)byId["FormName"]);
            Assert.Equal(Admin, (int)byId["UpdatedBy"]);
            Assert.Equal(-1, Save(int.MaxValue, name, null));
        }

        [Fact]
        public void FormStatusIsChanged()
        {
            var (id, _) = NewForm(new string[0], false);
            Assert.True(Api.Post("UpdateCheckListFormStatus", new { ID = id, UpdatedBy = Admin, Status = 0 }).GetValue<bool>());
            Assert.Equal(0, (int)Api.Get("GetCheckListFormByID/" + id)["Status"]);
            Assert.Equal("Inactive", (string)Listed(id)["Status"]);
            Assert.False(Api.Post("UpdateCheckListFormStatus", new { ID = int.MaxValue, UpdatedBy = Admin, Status = 0 }).GetValue<bool>());
        }

        [Fact]
        public void TakenFormNameIsRefused()
        {
            var (id, name) = NewForm(new string[0], false);
            Assert.False(Api.Get($"CheckChkListFormListExist/{name}/0").GetValue<bool>());
            Assert.True(Api.Get($"CheckChkListFormListExist/{name}/{id}").GetValue<bool>());
            Assert.True(Api.Get($"CheckChkListFormListExist/{Api.Unique("Form")}/0").GetValue<bool>());
        }

        [Fact]
        public void TasksAreAddedInOrderAndDeleted()
        {
            var (id, _) = NewForm(new[] { "One", "Two", "Three" }, false);
            var tasks = FormTasks(id);
            Assert.Equal(new[] { "One", "Two", "Three" }, Tasks(tasks));
            Assert.Equal(new[] { 1, 2, 3 }, tasks.Select(t => (int)t["TaskOrder"]));

            Assert.True(Api.Post("DeleteCheckListFormTask/" + (long)tasks[1]["ID"]).GetValue<bool>());
            Assert.Equal(new[] { "One", "Three" }, Tasks(FormTasks(id)));
            Assert.Null(Api.Get("GetTasksByFormID/" + int.MaxValue));
            Assert.Equal(0, AddTask(int.MaxValue, "None"));
        }

        [Fact]
        public void TaskOnAPublishedFormMakesANewVersionAndTiedWorkOrdersKeepTheirs()
        {
            var workOrders = NewWorkOrders(2);
            var (id, name) = NewForm(new[] { "Helmet" });
            int first = (int)FormTasks(id)[0]["ChecklistFormVersionID"];
            Assert.Contains(FormsForWODone(workOrders[0]), f => (int)f["ID"] == id);

            Assert.Equal(1, AddTask(id, "Gloves"));
            var tasks = FormTasks(id);
            Assert.Equal(new[] { "Helmet", "Gloves" }, Tasks(tasks));
            Assert.All(tasks, t => Assert.NotEqual(first, (int)t["ChecklistFormVersionID"]));
            Assert.Equal(0, Save(id, name, null));

            var before = TasksForWODone(id, Admin, workOrders[0]);
            Assert.Equal(new[] { "Helmet" }, Tasks(before));
            Assert.Equal(first, (int)before[0]["ChklistFormVersionID"]);
            Assert.Contains(FormsForWODone(workOrders[1]), f => (int)f["ID"] == id);
            Assert.Equal(new[] { "Helmet", "Gloves" }, Tasks(TasksForWODone(id, Admin, workOrders[1])));
        }

        [Fact]
        public void ActiveFormsAreTiedToTheWorkOrderOnce()
        {
            var workOrders = NewWorkOrders(2);
            var (open, _) = NewForm(new[] { "A" });
            var (own, _) = NewForm(new[] { "A" }, workOrderId: workOrders[0]);
            var (elsewhere, _) = NewForm(new[] { "A" }, workOrderId: workOrders[1]);
            var (draft, _) = NewForm(new[] { "A" }, false);
            var (inactive, _) = NewForm(new[] { "A" });
            Api.Post("UpdateCheckListFormStatus", new { ID = inactive, UpdatedBy = Admin, Status = 0 });

            var tied = FormsForWODone(workOrders[0]);
            var ids = tied.Select(f => (int)f["ID"]).ToList();
            Assert.Contains(open, ids);
            Assert.Contains(own, ids);
            Assert.DoesNotContain(elsewhere, ids);
            Assert.DoesNotContain(draft, ids);
            Assert.DoesNotContain(inactive, ids);
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.Equal(tied.Select(f => (int)f["CLFWOAssignmentID"]), FormsForWODone(workOrders[0]).Select(f => (int)f["CLFWOAssignmentID"]));
        }

        [Fact]
        public void WorkerAnswersAreStoredAndReadBack()
        {
            var worker = Api.CreateUser(4);
            int user = (int)worker["ID"];
            long workOrderId = NewWorkOrders(1)[0];
            var (id, name) = NewForm(new[] { "Helmet", "Boots" });
            Assert.Empty(Api.Get($"GetChecklistFormWOAssignmentTaskAnswer/{workOrderId}/{id}/{user}").AsArray());
            Answer(workOrderId, id, user, true, false);

            var tasks = TasksForWODone(id, user, workOrderId);
            Assert.Equal(new bool?[] { true, false }, tasks.Select(t => (bool?)t["IsAnswer"]));
            Assert.Equal("All done", (string)tasks[0]["Comment"]);
            int header = (int)tasks[0]["ChecklistFormWOAssignmentUserID"];
            Assert.Null(TasksForWODone(id, Admin, workOrderId)[0]["IsAnswer"]);

            var change = new
            {
                CheckListUser = new { ID = header, ChecklistFormWorkOrderAssignmentID = (int)FormsForWODone(workOrderId).Single(f => (int)f["ID"] == id)["CLFWOAssignmentID"], UserID = user, Comment = "Fixed", Status = "Submitted" },
                CheckListTaskAnswer = new[] { new { ID = (int)tasks[1]["ChecklistFormUserTaskAnswerID"], ChklistFormWOAssigmnetUserID = header, TaskID = (long)tasks[1]["TaskIID"], IsAnswer = true } }
            };
            Assert.True(Api.Post("CreateChecklistFormUserTaskAnswer", change).GetValue<bool>());

            var answers = Api.Get($"GetChecklistFormWOAssignmentTaskAnswer/{workOrderId}/{id}/{user}").AsArray();
            Assert.Equal(new[] { "Helmet", "Boots" }, Tasks(answers));
            Assert.All(answers, a => Assert.True((bool)a["IsAnswer"]));
            Assert.All(answers, a => Assert.Equal(name, (string)a["FormName"]));
            Assert.Equal((string)worker["Firstname"] + " Tester", (string)answers[0]["UserName"]);
            Assert.Equal("Submitted", (string)answers[0]["Status"]);
        }

        [Fact]
        public void SubmittedFormsOfAWorkOrderAreListedWithTheirWorker()
        {
            var worker = Api.CreateUser(5);
            long workOrderId = NewWorkOrders(1)[0];
            var (id, name) = NewForm(new[] { "Weld" });
            Answer(workOrderId, id, (int)worker["ID"], true);

            var listed = Api.Get("GetChecklistFormWorkOrderAssignment/" + workOrderId).AsArray().Single();
            Assert.Equal(id, (int)listed["ID"]);
            Assert.Equal(name, (string)listed["FormName"]);
            Assert.Equal((int)worker["ID"], (int)listed["UserID"]);
            Assert.Equal((string)worker["Firstname"] + " Tester", (string)listed["UserName"]);
            Assert.Equal("Submitted", (string)listed["Status"]);
            Assert.NotNull(listed["SubmitedDate"]);
            // A work order ID past 32767 is taken as it is: nothing submitted there, the active form tied.
            Assert.Empty(Api.Get("GetChecklistFormWorkOrderAssignment/99999").AsArray());
            Assert.Contains(FormsForWODone(99999), f => (int)f["ID"] == id);
        }

        [Fact]
        public void DocumentIsUploadedListedAndDeletedWithItsFile()
        {
            var (id, _) = NewForm(new string[0], false);
            long workOrderId = NewWorkOrders(1)[0];
            var upload = new MultipartFormDataContent
            {
                { new StringContent(id.ToString()), "ChecklistFormID" },
                { new StringContent(Admin.ToString()), "UploadBy" },
                { new StringContent(workOrderId.ToString()), "WorkOrderId" },
                { new ByteArrayContent(Encoding.UTF8.GetBytes("checked")), "file", "list.txt" }
            };
            Assert.True(Api.Send(new HttpRequestMessage(HttpMethod.Post, "AddChecklistDocument") { Content = upload }).GetValue<bool>());
            var noFile = new MultipartFormDataContent { { new StringContent(id.ToString()), "ChecklistFormID" } };
            Assert.False(Api.Send(new HttpRequestMessage(HttpMethod.Post, "AddChecklistDocument") { Content = noFile }).GetValue<bool>());

            string list = $"GetChecklistDocument/{id}/{Admin}/{workOrderId}";
            var document = Api.Get(list).AsArray().Single();
            string file = (string)document["FileName"];
            string path = Path.Combine(Api.Root, "src", "Content", "ChecklistDocument", file);
            Assert.StartsWith("list_", file);
            Assert.EndsWith("/ChecklistDocument/" + file, (string)document["FilePath"]);
            Assert.Equal("checked", File.ReadAllText(path));
            Assert.Empty(Api.Get($"GetChecklistDocument/{id}/{int.MaxValue}/{workOrderId}").AsArray());

            Assert.True(Api.Post($"DeleteChecklistDocument/{(int)document["ID"]}/{file}").GetValue<bool>());
            Assert.Empty(Api.Get(list).AsArray());
            Assert.False(File.Exists(path));
        }
    }
}
