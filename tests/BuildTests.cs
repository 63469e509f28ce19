using System.Linq;
using System.Net.Http;
using Xunit;

namespace SelreNor.WebAPI.Tests
{
    public class BuildTests
    {
        [Fact]
        public void IsConnectedAnswersTrue()
        {
            Assert.True(Api.Get("IsConnected").GetValue<bool>());
        }

        [Fact]
        public void CountriesAndTheirStatesAreListed()
        {
            var australia = Api.Get("GetCountries").AsArray().Single(c => (string)c["Title"] == "Australia");
            var states = Api.Get("GetStates/" + (int)australia["ID"]).AsArray();
            Assert.Contains(states, s => (string)s["Abbreviation"] == "QLD");
            Assert.All(states, s => Assert.Equal((int)australia["ID"], (int)s["CountryId"]));
        }

        [Fact]
        public void UsersRolesAreTheRolesOfCommonRoles()
        {
            var roles = Api.Get("GetUsersRoles").AsArray();
            Assert.Equal(Enumerable.Range(1, 6), roles.Select(r => (int)r["ID"]).OrderBy(i => i));
        }

        [Fact]
        public void CreatedUserGetsWelcomeMailIsListedAndLogsIn()
        {
            var user = Api.CreateUser(4, "Pa55word");
            string email = (string)user["EmailAddress"];

            string mail = Api.Mail(email);
            Assert.Contains(email, mail);
            Assert.Contains((string)user["Firstname"] + " Tester", mail);
            Assert.Contains("reset-password?token=", mail);
            Assert.DoesNotContain("$$", mail);

            var byId = Api.Get("GetUserById/" + (int)user["ID"]);
            Assert.Equal(email, (string)byId["EmailAddress"]);

            var login = Api.Post($"EmployeeLogin/{email}/Pa55word", new { DeviceToken = "", DeviceType = 1 });
            Assert.Equal((int)user["ID"], (int)login["ID"]);
            Assert.Null(Api.Post($"EmployeeLogin/{email}/wrong", new { DeviceToken = "", DeviceType = 1 }));
        }

        [Fact]
        public void SecondUserWithTheSameEmailIsRefused()
        {
            var user = Api.CreateUser(4);
            Assert.False(Api.Post("CreateUser", new { Firstname = "Other", Lastname = "One", EmailAddress = (string)user["EmailAddress"], Password = "x", IsActive = true, RoleId = 4 }).GetValue<bool>());
        }

        [Fact]
        public void CorsPreflightIsAnsweredWithTheAllowHeaders()
        {
            var preflight = new HttpRequestMessage(HttpMethod.Options, "CreateUser");
            preflight.Headers.Add("Origin", "http://front.example");
            preflight.Headers.Add("Access-Control-Request-Method", "POST");
            var response = new HttpClient { BaseAddress = new System.Uri("http://127.0.0.1:8080/api/SelreNor/") }.Send(preflight);
            Assert.True(response.IsSuccessStatusCode);
            Assert.Equal("*", response.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Contains("POST", response.Headers.GetValues("Access-Control-Allow-Methods").Single());
            Assert.Contains("Content-Type", response.Headers.GetValues("Access-Control-Allow-Headers").Single());
        }
    }
}
