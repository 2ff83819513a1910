using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using TorroRex.API;

namespace TorroRex.API.Tests
{
    /// <summary>Start: liveness, health report, sign-in and its refusals, documents and metrics, a start without the database.</summary>
    [Collection("Api")]
    public class StartTests
    {
        private readonly ApiFixture _api;

        public StartTests(ApiFixture api)
        {
            _api = api;
        }

        [Fact]
        public async Task Home_answers_ok()
        {
            var response = await _api.CreateClient().GetAsync("api/Home");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        }

        [Fact]
        public async Task Health_check_reports_each_check_with_its_reason()
        {
            var report = await _api.CreateClient().GetFromJsonAsync<JsonElement>("api/HealthCheck");
            var results = report.GetProperty("results").EnumerateArray()
                .ToDictionary(r => r.GetProperty("name").GetString(), r => r);

            foreach (var up in new[] { "Huawei service", "Semati service", "SMTP", "SMPP", "Etisal", "Payment Getway", "npgsql" })
                Assert.Equal("Healthy", results[up].GetProperty("status").GetString());
            Assert.Equal("Unhealthy", results["Memory"].GetProperty("status").GetString());
            Assert.Equal("Unhealthy", report.GetProperty("status").GetString());
        }

        [Fact]
        public async Task First_admin_signs_in_with_a_token()
        {
            var response = await _api.CreateClient().PostAsJsonAsync("api/open/v1/auth/key", new { login = ApiFixture.AdminLogin, password = ApiFixture.AdminPassword });

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var key = await response.Content.ReadFromJsonAsync<JsonElement>();
            Assert.True(key.GetProperty("success").GetBoolean());
            Assert.Equal(64, key.GetProperty("token").GetString().Length);
        }

        [Theory]
        [InlineData("English", "Invalid username or password.")]
        [InlineData("Arabic", "اسم المستخدم أو كلمة المرور غير صحيحة.")]
        public async Task Wrong_password_is_refused_in_the_client_language(string language, string message)
        {
            var client = _api.CreateClient();
            client.DefaultRequestHeaders.Add("X-Language", language);

            var response = await client.PostAsJsonAsync("api/open/v1/auth/key", new { login = ApiFixture.AdminLogin, password = "wrong" });

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            var error = await response.Content.ReadFromJsonAsync<JsonElement>();
            Assert.Equal("Client.InvalidUsernameOrPassword", error.GetProperty("code").GetString());
            Assert.Equal(message, error.GetProperty("message").GetString());
        }

        [Fact]
        public async Task Empty_sign_in_body_is_refused()
        {
            var response = await _api.CreateClient().PostAsync("api/open/v1/auth/key", new StringContent("", Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            var error = await response.Content.ReadFromJsonAsync<JsonElement>();
            Assert.Equal("General.RequiredField", error.GetProperty("code").GetString());
        }

        [Fact]
        public async Task Documents_and_metrics_are_served()
        {
            var client = _api.CreateClient();

            var document = await client.GetFromJsonAsync<JsonElement>("swagger/v1/swagger.json");
            var schemes = document.GetProperty("components").GetProperty("securitySchemes");
            Assert.Equal("X-SessionToken", schemes.GetProperty("HEADER").GetProperty("name").GetString());
            Assert.True(schemes.TryGetProperty("GUEST", out _));
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("swagger")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("redoc")).StatusCode);
            Assert.Contains("api_requests_total", await client.GetStringAsync("metrics"));
        }

        [Fact]
        public async Task Start_without_the_database_fails_and_mails_a_health_report()
        {
            var since = DateTime.UtcNow;
            Environment.SetEnvironmentVariable("ConnectionStrings__DefaultConnection", "Host=127.0.0.1;Port=1;Database=torrorex;Username=torrorex;Password=torrorex;Timeout=2");
            try
            {
                using var factory = new WebApplicationFactory<Startup>();
                Assert.ThrowsAny<Exception>(() => factory.CreateClient());
            }
            finally
            {
                Environment.SetEnvironmentVariable("ConnectionStrings__DefaultConnection", null);
            }

            using var sink = new HttpClient();
            var mails = await sink.GetFromJsonAsync<JsonElement>("http://127.0.0.1:5100/mail/messages?to=operations@torrorex.local");
            Assert.Contains(mails.EnumerateArray(), m => m.GetProperty("subject").GetString().Contains("DataBase")
                && m.GetProperty("received").GetDateTime() >= since.AddSeconds(-1));
        }
    }
}
