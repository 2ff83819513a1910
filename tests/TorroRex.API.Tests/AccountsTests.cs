using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using ClosedXML.Excel;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Tests
{
    /// <summary>Accounts: admin users, access rules, profile, settings, lookups, app version, file jobs.</summary>
    [Collection("Api")]
    public class AccountsTests
    {
        private readonly ApiFixture _api;

        public AccountsTests(ApiFixture api)
        {
            _api = api;
        }

        private async Task<(string Login, int Id)> AddAdministrator(HttpClient admin, params string[] claims)
        {
            var login = "user" + Guid.NewGuid().ToString("N")[..8];
            var response = await admin.PostAsJsonAsync("api/Administrator", new { login, password = "Pass@123", name = "Test " + login, claims });
            response.EnsureSuccessStatusCode();
            return (login, (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("id").GetInt32());
        }

        [Fact]
        public async Task Admin_adds_lists_exports_and_edits_admin_users()
        {
            var admin = await _api.SignIn();
            var (login, id) = await AddAdministrator(admin, "Users_ListAccess");

            var rows = await admin.GetFromJsonAsync<JsonElement>($"api/Administrator?login={login}");
            Assert.Equal(login, rows.EnumerateArray().Single().GetProperty("login").GetString());
            Assert.Equal(1, (await admin.GetFromJsonAsync<JsonElement>($"api/Administrator/totals?login={login}")).GetProperty("count").GetInt32());

            var edit = await admin.PutAsJsonAsync($"api/Administrator/{id}", new { name = "Renamed", claims = new[] { "Users_ListAccess", "Users_AddNewAccess" } });
            Assert.Equal(HttpStatusCode.OK, edit.StatusCode);
            var details = await admin.GetFromJsonAsync<JsonElement>($"api/Administrator/{id}");
            Assert.Equal("Renamed", details.GetProperty("name").GetString());
            Assert.Equal(2, details.GetProperty("claims").GetArrayLength());
            Assert.False(details.TryGetProperty("password", out _));

            using var workbook = new XLWorkbook(await admin.GetStreamAsync($"api/Administrator/xls?login={login}"));
            var sheet = workbook.Worksheet("administrators");
            Assert.Equal("Login", sheet.Cell(1, 2).GetString());
            Assert.Equal(login, sheet.Cell(2, 2).GetString());
            Assert.True(sheet.Cell(3, 2).IsEmpty());
        }

        [Fact]
        public async Task Access_rules_refuse_with_401_and_let_anonymous_actions_through()
        {
            var admin = await _api.SignIn();
            var (viewer, _) = await AddAdministrator(admin, "Users_ListAccess");
            var viewerClient = await _api.SignIn(viewer, "Pass@123");

            Assert.Equal(HttpStatusCode.OK, (await viewerClient.GetAsync("api/Administrator")).StatusCode);
            var missingClaim = await viewerClient.PostAsJsonAsync("api/Administrator", new { login = "x", password = "y" });
            Assert.Equal(HttpStatusCode.Unauthorized, missingClaim.StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await _api.CreateClient().GetAsync("api/Administrator")).StatusCode);

            using var scope = _api.Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<TorroRexOperationsDB>();
            var tokens = new Dictionary<string, SessionToken>
            {
                ["General.Unauthorized"] = new SessionToken { Type = SessionTokenType.MobileApp, Claims = Enum.GetValues<AdminClaimType>().ToList() },
                ["General.SessionExpired"] = new SessionToken { Type = SessionTokenType.Admin, Claims = Enum.GetValues<AdminClaimType>().ToList(), ExpiresAt = DateTime.UtcNow.AddMinutes(-1) },
                ["General.Auth_GuestUserNotAllowedException"] = new SessionToken { Type = SessionTokenType.Admin, IsGuest = true, Claims = Enum.GetValues<AdminClaimType>().ToList() },
            };
            foreach (var (code, token) in tokens)
            {
                token.Token = Guid.NewGuid().ToString("N");
                token.ExpiresAt = token.ExpiresAt == default ? DateTime.UtcNow.AddHours(1) : token.ExpiresAt;
                db.SessionTokens.Add(token);
                await db.SaveChangesAsync();
                var client = _api.CreateClient();
                client.DefaultRequestHeaders.Add("X-SessionToken", token.Token);
                var response = await client.GetAsync("api/Administrator");
                Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
                Assert.Equal(code, (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetString());
            }

            Assert.Equal(HttpStatusCode.OK, (await _api.CreateClient().GetAsync("api/mobile/v1/lookup?name=ServiceLanguage")).StatusCode);
        }

        [Fact]
        public async Task User_reads_profile_and_changes_password()
        {
            var (login, id) = await AddAdministrator(await _api.SignIn(), "Users_ListAccess");
            var user = await _api.SignIn(login, "Pass@123");

            var profile = await user.GetFromJsonAsync<JsonElement>("api/Profile");
            Assert.Equal(id, profile.GetProperty("id").GetInt32());
            var claims = (await (await _api.SignIn()).GetFromJsonAsync<JsonElement>("api/Profile")).GetProperty("claims").EnumerateArray().Select(c => c.GetString()).ToList();
            Assert.Equal(claims.Distinct(), claims);

            var wrongOld = await user.PostAsJsonAsync("api/Profile/changePassword", new { oldPassword = "nope", password = "New@123", confirmPassword = "New@123" });
            Assert.Equal(HttpStatusCode.BadRequest, wrongOld.StatusCode);
            var change = await user.PostAsJsonAsync("api/Profile/changePassword", new { oldPassword = "Pass@123", password = "New@123", confirmPassword = "New@123" });
            Assert.Equal(HttpStatusCode.OK, change.StatusCode);

            await _api.SignIn(login, "New@123");
            var old = await _api.CreateClient().PostAsJsonAsync("api/open/v1/auth/key", new { login, password = "Pass@123" });
            Assert.Equal(HttpStatusCode.BadRequest, old.StatusCode);
        }

        [Fact]
        public async Task Admin_manages_settings_read_through_the_cache()
        {
            var admin = await _api.SignIn();
            var key = "Setting" + Guid.NewGuid().ToString("N")[..8];
            var created = await (await admin.PostAsJsonAsync("api/settings", new { key, value = "1" })).Content.ReadFromJsonAsync<JsonElement>();
            var id = created.GetProperty("id").GetInt32();
            async Task<string> Read() => (await admin.GetFromJsonAsync<JsonElement>($"api/settings/{id}")).GetProperty("value").GetString();
            async Task ChangeInDatabase(string value)
            {
                using var scope = _api.Services.CreateScope();
                var db = scope.ServiceProvider.GetRequiredService<TorroRexOperationsDB>();
                (await db.GlobalSettings.FindAsync(id)).Value = value;
                await db.SaveChangesAsync();
            }

            Assert.Equal("1", await Read());
            Assert.Equal(1, (await admin.GetFromJsonAsync<JsonElement>($"api/settings?key={key}")).GetProperty("count").GetInt32());
            Assert.Equal("General.AlreadyExists", await admin.PostAsJsonAsync("api/settings", new { key, value = "x" }).Refused());
            var other = (await admin.PostAsJsonAsync("api/settings", new { key = key + "b", value = "x" }).Json()).Int("id");
            Assert.Equal("General.AlreadyExists", await admin.PutAsJsonAsync("api/settings", new { id = other, key, value = "x" }).Refused());
            await ChangeInDatabase("2");
            Assert.Equal("1", await Read());
            await admin.PostAsJsonAsync("api/settings/clearSelectedKeys", new[] { key });
            Assert.Equal("2", await Read());
            await ChangeInDatabase("3");
            await admin.GetAsync("api/settings/clearCache");
            Assert.Equal("3", await Read());

            await admin.PutAsJsonAsync("api/settings", new { id, key, value = "4" });
            Assert.Equal("4", await Read());
            Assert.Equal(HttpStatusCode.OK, (await admin.DeleteAsync($"api/settings/{id}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await admin.GetAsync($"api/settings/{id}")).StatusCode);
        }

        [Fact]
        public async Task Lookup_lists_enum_labels_in_the_client_language()
        {
            async Task<JsonElement> Lookup(string name, string language)
            {
                var client = _api.CreateClient();
                client.DefaultRequestHeaders.Add("X-Language", language);
                var response = await client.GetAsync($"api/mobile/v1/lookup?name={name}");
                return await response.Content.ReadFromJsonAsync<JsonElement>();
            }

            var persons = await Lookup("absherpersontype", "Arabic");
            Assert.Equal(new[] { "مواطن", "مقيم أو حامل هوية وطنية" }, persons.EnumerateArray().Select(e => e.GetProperty("label").GetString()));
            var languages = await Lookup("ServiceLanguage", "English");
            Assert.Equal(new[] { "English", "Arabic" }, languages.EnumerateArray().Select(e => e.GetProperty("label").GetString()));
            Assert.Equal("Unknown lookup name: Nothing", (await Lookup("Nothing", "English")).GetProperty("message").GetString());
        }

        [Theory]
        [InlineData("1.9.5", true)]
        [InlineData("2.1.0", false)]
        public async Task App_version_tells_whether_an_update_is_required(string version, bool required)
        {
            var client = _api.CreateClient();
            client.DefaultRequestHeaders.Add("X-OperatingSystem", "Android");
            client.DefaultRequestHeaders.Add("X-AndroidType", "Huawei");
            client.DefaultRequestHeaders.Add("X-AppVersion", version);

            var answer = await client.GetFromJsonAsync<JsonElement>("api/mobile/v1/appVersion/updateRequired");

            Assert.Equal(required, answer.GetProperty("updateRequired").GetBoolean());
        }

        [Fact]
        public async Task File_jobs_archive_old_logs_and_empty_the_bill_folder()
        {
            var logs = Directory.CreateTempSubdirectory("logs").FullName;
            File.WriteAllText(Path.Combine(logs, "old.log"), "old");
            File.SetLastWriteTime(Path.Combine(logs, "old.log"), DateTime.Now.AddDays(-10));
            File.WriteAllText(Path.Combine(logs, "today.log"), "new");
            var bills = Directory.CreateTempSubdirectory("bills").FullName;
            File.WriteAllText(Path.Combine(bills, "bill.pdf"), "pdf");
            Directory.CreateDirectory(Path.Combine(bills, "2026"));

            using var scope = _api.Services.CreateScope();
            await scope.ServiceProvider.GetRequiredService<IArchivingLogsService>().ArchiveLogs(logs, "Day", 7);
            await scope.ServiceProvider.GetRequiredService<IBillFilesSettingsService>().DeleteAllBillFiles(bills);

            var archive = Directory.GetFiles(logs, "*.zip").Single();
            using (var zip = ZipFile.OpenRead(archive))
                Assert.Equal("old.log", zip.Entries.Single().Name);
            Assert.Equal(new[] { "today.log" }, Directory.GetFiles(logs, "*.log").Select(Path.GetFileName));
            Assert.Empty(Directory.EnumerateFileSystemEntries(bills));
        }
    }
}
