using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SelreNor.WebAPI.Tests
{
    /// <summary>
    /// Calls the running service as the web front end and the phone app do:
    /// /api/SelreNor/{action}/{contact}/{value}/{objectdata}, JSON in and out.
    /// </summary>
    public static class Api
    {
        private static readonly HttpClient Client = new HttpClient
        {
            BaseAddress = new Uri("http://127.0.0.1:8080/api/SelreNor/"),
            Timeout = TimeSpan.FromMinutes(3)
        };

        public static readonly string Root = FindRoot();

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "scripts")))
                dir = dir.Parent;
            return dir.FullName;
        }

        public static JsonNode Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, path));

        public static JsonNode Post(string path, object body = null) =>
            Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json") });

        public static JsonNode Send(HttpRequestMessage request)
        {
            var response = Client.Send(request);
            string text = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"{request.Method} {request.RequestUri}: {(int)response.StatusCode} {text}");
            return text.Length == 0 ? null : JsonNode.Parse(text);
        }

        /// <summary>A user's name as the service writes it: first name and the test users' last name.</summary>
        public static string Name(int userId) => (string)Get("GetUserById/" + userId)["Firstname"] + " Tester";

        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Everything the SMTP stand-in has received, waiting a little for a message that holds
        /// the text given.
        /// </summary>
        public static string Mail(string containing)
        {
            string file = Path.Combine(Root, ".run", "mail.log");
            for (int i = 0; i < 50; i++)
            {
                string text = File.Exists(file) ? File.ReadAllText(file) : "";
                if (text.Contains(containing))
                    return text;
                Thread.Sleep(100);
            }
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        private static int lastId = new Random().Next(100000, 1000000000);

        /// <summary>
        /// A new ID of the accounting system, for rows the sync program imports.
        /// </summary>
        public static int NextOldId() => Interlocked.Increment(ref lastId);

        /// <summary>
        /// Imports a division, a job in it and its work orders through ImportManagerToJobDetails, as
        /// the sync program does, and returns the job's work orders as GetWorkOrdersByJobId lists
        /// them to the user given.
        /// </summary>
        public static JsonArray ImportJob(int userId, params string[] workOrderNos)
        {
            int oldDivision = NextOldId(), oldJob = NextOldId();
            string division = Unique("Division");
            var body = new
            {
                DivisionDetailList = new[] { new { OldDivisionID = oldDivision, Name = division, Abbreviation = "DV" } },
                JobDetailList = new[] { new { OldJobId = oldJob, JobNumber = oldJob, CreatedDate = DateTime.Today, Description = "Job " + oldJob, ClientName = Unique("Client"), AddressLine1 = "1 Test St", Town = "Toowoomba", State = "QLD", PostalCode = "4350", ProjectManager = "Pat Manager", ProjectManagerID = 1, WONumber = workOrderNos.Length, Status = "Open", DivisionId = oldDivision, DivisionName = division } },
                WorkOrderDetailList = workOrderNos.Select(no => new { OldWorkOrderId = NextOldId(), JobBookId = oldJob, WorkOrderNo = no, DateDue = DateTime.Today.AddDays(7), Description = "Work order " + no, ProjectManager = "Pat Manager", Status = "Open", IsActive = true, ProjectManagerID = 1 }).ToArray()
            };
            Post("ImportManagerToJobDetails", body);
            return Post($"GetWorkOrdersByJobId/{userId}/{oldJob}", new { }).AsArray();
        }

        /// <summary>
        /// Creates a user through CreateUser and finds it in GetAllEmployee.
        /// </summary>
        public static JsonNode CreateUser(int roleId, string password = "Secret1!", int? divisionId = null)
        {
            string first = Unique("Tess");
            var user = new { Firstname = first, Lastname = "Tester", EmailAddress = first.ToLower() + "@example.com", Password = password, PhoneNumber = "0400000000", IsActive = true, RoleId = roleId, DivisionId = divisionId };
            if (Post("CreateUser", user).GetValue<bool>() != true)
                throw new InvalidOperationException("CreateUser refused " + first);
            foreach (var employee in Get("GetAllEmployee").AsArray())
                if ((string)employee["EmailAddress"] == user.EmailAddress)
                    return employee;
            throw new InvalidOperationException("no employee " + first);
        }
    }
}
