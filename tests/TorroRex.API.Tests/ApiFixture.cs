using System.Net.Http.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using TorroRex.API;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorroRex.API.Tests
{
    /// <summary>
    /// The program as it runs (real Startup, PostgreSQL and the stand-in hosts), started once for all tests.
    /// </summary>
    public class ApiFixture : WebApplicationFactory<Startup>
    {
        public const string AdminLogin = "admin";
        public const string AdminPassword = "Admin@12345";

        /// <summary>A client signed in through auth/key with the given account.</summary>
        public async Task<HttpClient> SignIn(string login = AdminLogin, string password = AdminPassword)
        {
            var client = CreateClient();
            var response = await client.PostAsJsonAsync("api/open/v1/auth/key", new { login, password });
            response.EnsureSuccessStatusCode();
            var key = await response.Content.ReadFromJsonAsync<Dictionary<string, object>>();
            client.DefaultRequestHeaders.Add("X-SessionToken", key["token"].ToString());
            return client;
        }
    }

    [CollectionDefinition("Api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }
}
