using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.API;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;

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
        public const string Bss = "http://127.0.0.1:5100/huawei/";
        public const string Semati = "http://127.0.0.1:5100/semati/";

        /// <summary>The activation's IAM token call reaches the program's own token endpoint in the test server.</summary>
        protected override void ConfigureWebHost(Microsoft.AspNetCore.Hosting.IWebHostBuilder builder) =>
            builder.ConfigureServices(services => services.AddHttpClient("Iam").ConfigurePrimaryHttpMessageHandler(() => Server.CreateHandler()));

        /// <summary>Something the operator provisions in the billing system's stand-in (subscribers, numbers, SIM cards).</summary>
        public static async Task Provide(string what, string xml)
        {
            using var hosts = new HttpClient();
            (await hosts.PostAsync(Bss + what, new StringContent(xml, Encoding.UTF8, "application/xml"))).EnsureSuccessStatusCode();
        }

        /// <summary>A number the operator has free in the billing system.</summary>
        public static async Task<string> FreeNumber(string tier = "Silver")
        {
            var msisdn = "53" + Random.Shared.Next(1000000, 9999999);
            await Provide("numbers", $"<Number><Msisdn>{msisdn}</Msisdn><Tier>{tier}</Tier><SimType>Physical</SimType><Status>Available</Status></Number>");
            return msisdn;
        }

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

        /// <summary>A client whose session is put straight into the database, for kinds of session no endpoint issues yet.</summary>
        public HttpClient WithSession(SessionToken session, string language = null)
        {
            session.Token = Guid.NewGuid().ToString("N");
            session.ExpiresAt = session.ExpiresAt == default ? DateTime.UtcNow.AddHours(1) : session.ExpiresAt;
            Db(db => db.SessionTokens.Add(session));
            var client = CreateClient();
            client.DefaultRequestHeaders.Add("X-SessionToken", session.Token);
            if (language != null)
                client.DefaultRequestHeaders.Add("X-Language", language);
            return client;
        }

        public HttpClient Anonymous(string language)
        {
            var client = CreateClient();
            client.DefaultRequestHeaders.Add("X-Language", language);
            return client;
        }

        /// <summary>A client made in the database with a password, and an app client signed in as it.</summary>
        public async Task<(Client Client, HttpClient App)> NewClient(string language = "English")
        {
            var phone = "5" + Random.Shared.Next(10000000, 99999999);
            var client = Db(db => db.Clients.Add(new Client
            {
                Guid = Guid.NewGuid(), FirstName = "Test", LastName = phone, Email = phone + "@clients.local", PhoneNumber = phone,
                PasswordHash = TorroRex.Common.Helpers.PasswordHelper.Hash("Client@123"), RegistrationDate = DateTime.UtcNow
            }).Entity);
            var app = await SignIn(phone, "Client@123");
            app.DefaultRequestHeaders.Add("X-Language", language);
            return (client, app);
        }

        /// <summary>A line the operator provisions in the billing system's stand-in.</summary>
        public static async Task Provision(string msisdn, string paymentType = "Prepaid", string primary = "PRE_BASIC", decimal balance = 100, string more = "")
        {
            var xml = $"<Subscriber><Msisdn>{msisdn}</Msisdn><SubscriberId>S{msisdn}</SubscriberId><CustomerId>C{msisdn}</CustomerId><AccountId>A{msisdn}</AccountId>"
                + $"<PaymentType>{paymentType}</PaymentType><PrimaryOfferingId>{primary}</PrimaryOfferingId><Balance>{balance}</Balance>"
                + $"<Customer><FirstName>Line</FirstName><LastName>{msisdn}</LastName><IdNumber>1{msisdn}</IdNumber></Customer>{more}</Subscriber>";
            await Provide("subscribers", xml);
        }

        /// <summary>A client of the app whose number is a subscriber.</summary>
        public async Task<(Client Client, HttpClient App)> Subscriber(string language = "English", string paymentType = "Prepaid", string primary = "PRE_BASIC", decimal balance = 100, string more = "")
        {
            var (client, app) = await NewClient(language);
            await Provision(client.PhoneNumber, paymentType, primary, balance, more);
            return (client, app);
        }

        /// <summary>A person in the line registry, with the numbers registered to them.</summary>
        public static async Task<string> Person(params string[] numbers)
        {
            var idNumber = "1" + Random.Shared.Next(100000000, 999999999);
            using var hosts = new HttpClient();
            (await hosts.PostAsJsonAsync(Semati + "persons", new { idNumber, name = "Person " + idNumber, nationality = "SA", numbers })).EnsureSuccessStatusCode();
            return idNumber;
        }

        public static async Task<string> Sim()
        {
            var iccid = "89966" + Random.Shared.NextInt64(10_000_000_000_000, 99_999_999_999_999);
            await Provide("sims", $"<Sim><IccId>{iccid}</IccId><Status>Available</Status><SimType>Physical</SimType></Sim>");
            return iccid;
        }

        /// <summary>An order of the client's that the delivery partner has delivered, as it reports it.</summary>
        public async Task<JsonElement> Delivered(HttpClient app, object order, string kind = "createOrder")
        {
            var created = await app.PostAsJsonAsync("api/mobile/v1/delivery/" + kind, order).Json();
            await CreateClient().PutAsJsonAsync("api/mobile/v1/delivery/updateOrder", new { orderId = created.Str("orderId"), status = "delivered" }).Json();
            return created;
        }

        /// <summary>Starts the client's identity confirmation and gives the identity app's answer, sent back as its callback would be.</summary>
        public async Task<string> Confirm(HttpClient app, string idNumber, string answer = "complete")
        {
            var transId = (await app.PostAsJsonAsync("api/mobile/v1/individual/InitiateActivationProcess", new { idNumber }).Json()).Str("transId");
            using var hosts = new HttpClient();
            var identity = await hosts.PostAsync($"{Semati}nafath/{transId}/{answer}", null).Json();
            (await CreateClient().PostAsJsonAsync("api/mobile/v1/individual/callbackbackup", new { response = identity.Str("response") })).EnsureSuccessStatusCode();
            return transId;
        }

        /// <summary>The figure a check of the program's health report ends its description with.</summary>
        public async Task<int> HealthFigure(string check)
        {
            var report = await CreateClient().GetFromJsonAsync<JsonElement>("api/HealthCheck");
            return int.Parse(report.GetProperty("results").EnumerateArray().Single(r => r.Str("name") == check).Str("description").Split(' ').Last());
        }

        /// <summary>The last code the stand-in SMS centre or mail sink received for a number or address.</summary>
        public async Task<string> LastCode(string target)
        {
            using var hosts = new HttpClient();
            var messages = await hosts.GetFromJsonAsync<JsonElement[]>(target.Contains('@')
                ? "http://127.0.0.1:5100/mail/messages?to=" + target : "http://127.0.0.1:5100/sms/messages?to=" + target);
            var text = messages.Last().GetProperty(target.Contains('@') ? "body" : "text").GetString();
            return System.Text.RegularExpressions.Regex.Match(text, @"\d{6}").Value;
        }

        /// <summary>Works on the program's database and saves.</summary>
        public T Db<T>(Func<TorroRexOperationsDB, T> work)
        {
            using var scope = Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<TorroRexOperationsDB>();
            var result = work(db);
            db.SaveChanges();
            return result;
        }
    }

    public static class HttpExtensions
    {
        /// <summary>The JSON body of a successful answer.</summary>
        public static async Task<JsonElement> Json(this Task<HttpResponseMessage> request)
        {
            var response = await request;
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode}: {body}");
            return body.Length == 0 ? default : JsonDocument.Parse(body).RootElement;
        }

        /// <summary>The error code of a refused answer, checking its status.</summary>
        public static async Task<string> Refused(this Task<HttpResponseMessage> request, int status = 400)
        {
            var response = await request;
            Assert.Equal(status, (int)response.StatusCode);
            return (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetString();
        }

        public static string Str(this JsonElement json, string name) => json.GetProperty(name).GetString();

        public static int Int(this JsonElement json, string name) => json.GetProperty(name).GetInt32();

        public static IEnumerable<JsonElement> Data(this JsonElement list) => list.GetProperty("data").EnumerateArray();
    }

    [CollectionDefinition("Api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }
}
