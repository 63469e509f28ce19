using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

namespace SelreNor.WebAPI.Tests
{
    public class StaffTests
    {
        // A 1x1 PNG, as the front end sends a profile image.
        private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC";

        private static int Id(JsonNode node) => (int)node["ID"];

        private static int[] Ids(string path) => Api.Get(path).AsArray().Select(Id).ToArray();

        private static JsonNode Login(string email, string password, string deviceToken = "") =>
            Api.Post($"EmployeeLogin/{email}/{password}", new { DeviceToken = deviceToken, DeviceType = 2 });

        /// <summary>
        /// A job imported into a new division, with its first work order (project manager
        /// "Pat Manager", ID 1); the new division is the one with the highest ID.
        /// </summary>
        private static (int Division, JsonNode WorkOrder) NewJob()
        {
            var workOrder = Api.ImportJob(Id(Api.CreateUser(6)), Api.Unique("WO-"))[0];
            return (Api.Get("GetAllDivision").AsArray().Max(Id), workOrder);
        }

        [Fact]
        public void ExistingUserIsUpdatedWithProfileImageAndEmailCheckAnswers()
        {
            var user = Api.CreateUser(4);
            string email = (string)user["EmailAddress"];
            Assert.True(Api.Post("CreateUser", new { ID = Id(user), Firstname = "Renamed", Lastname = "Tester", EmailAddress = email, IsActive = true, RoleId = 4, ProfileImage = Png }).GetValue<bool>());

            string image = "img-" + Id(user) + ".jpg";
            Assert.True(File.Exists(Path.Combine(Api.Root, "src", "Content", "ProfileImage", image)));
            var updated = Api.Get("GetUserById/" + Id(user));
            Assert.Equal("Renamed", (string)updated["Firstname"]);
            Assert.Equal(image, (string)updated["ProfileImage"]);
            Assert.Equal((string)user["datCommenced"], (string)updated["datCommenced"]);

            Assert.False(Api.Get($"CheckUserEmailExist/{email}/null").GetValue<bool>());
            Assert.True(Api.Get($"CheckUserEmailExist/{email}/{Id(user)}").GetValue<bool>());
            Assert.True(Api.Get($"CheckUserEmailExist/{Api.Unique("free")}@example.com/null").GetValue<bool>());
        }

        [Fact]
        public void LoginDeviceIsListedAndRemoved()
        {
            var user = Api.CreateUser(4, "Dev1ce");
            string token = Api.Unique("device");
            Assert.Equal(Id(user), Id(Login((string)user["EmailAddress"], "Dev1ce", token)));

            var device = Assert.Single(Api.Get("GetUserDevice/" + Id(user)).AsArray());
            Assert.Equal(token, (string)device["DeviceToken"]);
            Assert.Equal(2, (int)device["DeviceType"]);

            Assert.True(Api.Post($"RemoveUserDevice/{Id(user)}/{token}").GetValue<bool>());
            Assert.Empty(Api.Get("GetUserDevice/" + Id(user)).AsArray());
        }

        [Fact]
        public void ResetPasswordMailsATokenThatResetsOnce()
        {
            var user = Api.CreateUser(5);
            string email = (string)user["EmailAddress"];
            Assert.True(Api.Post("ResetPasswordRequest/" + email).GetValue<bool>());
            Assert.False(Api.Post($"ResetPasswordRequest/{Api.Unique("nobody")}@example.com").GetValue<bool>());

            string token = (string)Api.Get("GetUserById/" + Id(user))["ResetPasswordToken"];
            string mail = Api.Mail("reset-password?token=" + token);
            Assert.Contains("reset-password?token=" + token, mail);
            Assert.Contains("Password Reset Request", mail);
            Assert.Contains("Hello " + (string)user["Firstname"] + " Tester", mail);

            Assert.True(Api.Post("IsValidPasswordToken/" + token).GetValue<bool>());
            Assert.False(Api.Post("IsValidPasswordToken/" + Api.Unique("TOKEN")).GetValue<bool>());
            Assert.True(Api.Post($"ResetPassword/N3wPass/{token}").GetValue<bool>());
            Assert.Equal(Id(user), Id(Login(email, "N3wPass")));
            Assert.False(Api.Post("IsValidPasswordToken/" + token).GetValue<bool>());
            Assert.False(Api.Post($"ResetPassword/Again1/{token}").GetValue<bool>());
        }

        [Fact]
        public void ChangePasswordNeedsTheOldOne()
        {
            var user = Api.CreateUser(2, "Old1pass");
            // Stored salted and hashed: not the password in Base64, and not alike for the same password.
            Assert.NotEqual(Convert.ToBase64String(Encoding.UTF8.GetBytes("Old1pass")), (string)user["Password"]);
            Assert.NotEqual((string)user["Password"], (string)Api.CreateUser(2, "Old1pass")["Password"]);
            Assert.Equal("Success", Api.Post($"ChangePasswordByUserID/{Id(user)}/Old1pass/New1pass").GetValue<string>());
            Assert.Equal("Incorrect", Api.Post($"ChangePasswordByUserID/{Id(user)}/Old1pass/Other1").GetValue<string>());
            Assert.Equal(Id(user), Id(Login((string)user["EmailAddress"], "New1pass")));
            Assert.Null(Login((string)user["EmailAddress"], "Old1pass"));
        }

        [Fact]
        public void AutocompleteListsUsersWithNameAndRole()
        {
            var users = new[] { Api.CreateUser(3), Api.CreateUser(4) };
            var list = Api.Get("GetAutocompleteUser").AsArray();
            foreach (var user in users)
            {
                var entry = list.Single(u => Id(u) == Id(user));
                Assert.Equal((string)user["Firstname"] + " Tester", (string)entry["UserName"]);
                Assert.Equal((string)user["RoleName"], (string)entry["RoleName"]);
            }
        }

        [Fact]
        public void RoleBasedUsersAreThoseOfTheDivisionsSeenOrTheWorkerAlone()
        {
            int division = NewJob().Division;
            int manager = Id(Api.CreateUser(1, divisionId: division)), worker = Id(Api.CreateUser(4, divisionId: division));
            int office = Id(Api.CreateUser(2, divisionId: 1)), elsewhere = Id(Api.CreateUser(3));

            Assert.Equal(new[] { manager, worker }.OrderBy(i => i), Ids("GetRoleBasedUser/" + manager).OrderBy(i => i));
            Assert.Equal(new[] { worker }, Ids("GetRoleBasedUser/" + worker));
            Assert.Contains(worker, Ids("GetRoleBasedUser/" + office));
            Assert.DoesNotContain(worker, Ids("GetRoleBasedUser/" + elsewhere));
            var entry = Api.Get("GetRoleBasedUser/" + worker)[0];
            Assert.Equal(4, (int)entry["RoleId"]);
            Assert.EndsWith(" Tester", (string)entry["UserName"]);
        }

        [Fact]
        public void ProjectManagersForCalendarAreThoseOfTheWorkOrdersSeen()
        {
            var (division, workOrder) = NewJob();
            int pm = Id(Api.CreateUser(3, divisionId: division)), worker = Id(Api.CreateUser(4, divisionId: division));
            int manager = Id(Api.CreateUser(1));

            var seen = Assert.Single(Api.Get("GetProjectManagerForCalendar/" + pm).AsArray());
            Assert.Equal("Pat Manager", (string)seen["ProjectManager"]);
            Assert.Equal(1, (long)seen["ID"]);
            Assert.Empty(Api.Get("GetProjectManagerForCalendar/" + manager).AsArray());
            Assert.Empty(Api.Get("GetProjectManagerForCalendar/" + worker).AsArray());

            Assert.Equal("Ok", Api.Post("CreateWorkOrderAssignment", new { UserId = worker, WorkOrderId = (long)workOrder["ID"], OldWorkOrderId = (int)workOrder["OldWorkOrderId"], WorkOrderNo = (string)workOrder["WorkOrderNo"], FromDate = DateTime.Today, ToDate = DateTime.Today.AddDays(1), AssignBy = pm, WorkOrderAssignmentStatus = "Sent" }).GetValue<string>());
            Assert.Equal("Pat Manager", (string)Assert.Single(Api.Get("GetProjectManagerForCalendar/" + worker).AsArray())["ProjectManager"]);
        }

        [Fact]
        public void EveryRoleHasOneAccessRowPerModule()
        {
            for (int role = 1; role <= 6; role++)
            {
                var rows = Api.Get("GetUserAccessRole/" + role).AsArray();
                Assert.Equal(16, rows.Select(r => (string)r["ModuleName"]).Distinct().Count());
                Assert.Equal(16, rows.Count);
                Assert.All(rows, r => Assert.Equal(role, (int)r["RoleID"]));
                Assert.Contains(rows, r => (string)r["ModuleName"] == "EmployeeDetail");
            }
            Assert.Empty(Api.Get("GetUserAccessRole/99").AsArray());
        }

        [Fact]
        public void StaffSyncStagesComparesAndApplies()
        {
            int oldDivision = Api.NextOldId(), oldKnown = Api.NextOldId(), oldNew = Api.NextOldId();
            string division = Api.Unique("Staff"), known = Api.Unique("Kim"), newcomer = Api.Unique("Noel");
            Assert.True(Api.Post("CreateUser", new { OldEmpId = oldKnown, Firstname = known, Lastname = "Sync", EmailAddress = known + "@example.com", Password = "Sync1pass", PhoneNumber = "0400000000", IsActive = true, RoleId = 4 }).GetValue<bool>());

            Api.Post("ImportManagerToStagEmployeeDetail", new object[]
            {
                new { OldEmpId = oldKnown, Firstname = known, Lastname = "Sync", EmailAddress = known + "@example.com", PhoneNumber = "0499999999", DivisionId = oldDivision, Status = "Active",
                      DivisionDetailList = new[] { new { OldDivisionID = oldDivision, Name = division, Abbreviation = "ST" } } },
                new { OldEmpId = oldNew, Firstname = newcomer, Lastname = "Sync", EmailAddress = newcomer + "@example.com", PhoneNumber = "0411111111", DivisionId = oldDivision, Status = "Active" }
            });
            var lastSync = DateTime.Parse((string)Api.Get("GetLastSyncDetail/1")["LastSyncDate"]);
            var sydney = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "Australia/Sydney");
            Assert.InRange(lastSync, sydney.AddMinutes(-5), sydney.AddMinutes(1));

            var staged = Api.Get("GetSyncEmployee").AsArray();
            var changed = staged.Single(s => (int)s["OldEmpId"] == oldKnown);
            Assert.Equal("Updated", (string)changed["UserStatus"]);
            Assert.Equal("0499999999", (string)changed["PhoneNumber"]);
            Assert.Equal("0400000000", (string)changed["edPhoneNumber"]);
            Assert.Equal(known, (string)changed["edFirstname"]);
            Assert.Equal(division, (string)changed["DivisionName"]);
            Assert.Equal("", (string)changed["Password"]);
            var added = staged.Single(s => (int)s["OldEmpId"] == oldNew);
            Assert.Equal("New", (string)added["UserStatus"]);
            Assert.Null((int?)added["EmployeeId"]);

            Assert.True(Api.Get("StageUserSync").GetValue<bool>());
            var employees = Api.Get("GetAllEmployee").AsArray();
            var updated = employees.Single(e => (int)e["OldEmpId"] == oldKnown);
            Assert.Equal((int)changed["EmployeeId"], Id(updated));
            Assert.Equal("0499999999", (string)updated["PhoneNumber"]);
            Assert.Equal(division, (string)updated["DivisionName"]);
            var created = employees.Single(e => (int)e["OldEmpId"] == oldNew);
            Assert.Equal(newcomer, (string)created["Firstname"]);
            Assert.Equal(division, (string)created["DivisionName"]);
            Assert.DoesNotContain(Api.Get("GetSyncEmployee").AsArray(), s => (int)s["OldEmpId"] == oldKnown || (int)s["OldEmpId"] == oldNew);

            // A list in which no one carries divisions is staged too.
            Api.Post("ImportManagerToStagEmployeeDetail", new object[] { new { OldEmpId = oldNew, Firstname = newcomer, Lastname = "Sync", EmailAddress = newcomer + "@example.com", PhoneNumber = "0422222222", DivisionId = oldDivision, Status = "Active" } });
            Assert.Equal("Updated", (string)Api.Get("GetSyncEmployee").AsArray().Single(s => (int)s["OldEmpId"] == oldNew)["UserStatus"]);
        }
    }
}
