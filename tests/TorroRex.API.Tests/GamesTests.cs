using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Common.Configuration;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.API.Tests
{
    /// <summary>Games and tools: game configurations, the game app, event tickets, videos and the developer tools.</summary>
    [Collection("Api")]
    public class GamesTests
    {
        private const string Gaming = "api/mobile/v1/gaming/";
        private const string Tools = "api/DeveloperTools/";
        private readonly ApiFixture _api;

        public GamesTests(ApiFixture api)
        {
            _api = api;
        }

        /// <summary>A game paid with the Blue benefit, and a client whose line has 50 of it.</summary>
        private async Task<(int Game, Client Client, HttpClient App)> BlueGame()
        {
            var benefit = int.Parse(_api.Services.GetRequiredService<ConfigurationSettings>().BlueConfig.BenifitId);
            var code = _api.Db(db => db.FreeUnits.Find(benefit).Code);
            var game = (await (await _api.SignIn()).PostAsJsonAsync("api/Gaming", new { nameEn = "Spin " + Guid.NewGuid().ToString("N")[..4], benefitId = benefit, cost = 10, isActive = true })
                .Json(), 0).Item2;
            game = _api.Db(db => db.GameConfigurations.Where(g => g.BenefitId == benefit).Max(g => g.Id));
            var (client, app) = await _api.Subscriber(more: $"<FreeUnits><FreeUnit><Code>{code}</Code><Total>50</Total><Used>0</Used><ExpiryDate>2030-01-01T00:00:00</ExpiryDate></FreeUnit></FreeUnits>");
            _api.Db(db => db.Clients.Find(client.Id).Email = client.PhoneNumber + "@winners.local");
            return (game, client, app);
        }

        /// <summary>The program started again with a setting changed through its environment, as its start reads it.</summary>
        private WebApplicationFactory<Startup> With(string setting, string value)
        {
            Environment.SetEnvironmentVariable(setting, value);
            try
            {
                var factory = _api.WithWebHostBuilder(_ => { });
                _ = factory.Server;
                return factory;
            }
            finally
            {
                Environment.SetEnvironmentVariable(setting, null);
            }
        }

        /// <summary>The game app's session for a game, asked for by the signed-in client's app.</summary>
        private async Task<HttpClient> GameSession(HttpClient app, int game)
        {
            var token = (await app.PostAsJsonAsync(Gaming + "gameToken", new { gameId = game }).Json()).Str("token");
            var session = _api.CreateClient();
            session.DefaultRequestHeaders.Add("X-SessionToken", token);
            return session;
        }

        [Fact]
        public async Task The_portal_manages_game_configurations()
        {
            var admin = await _api.SignIn();
            var name = "Quiz " + Guid.NewGuid().ToString("N")[..6];
            var data = _api.Db(db => db.FreeUnits.Min(f => f.Id));
            await admin.PostAsJsonAsync("api/Gaming", new { nameEn = name, benefitId = data, cost = 5, isActive = true }).Json();
            Assert.Equal("General.NotFound", await admin.PostAsJsonAsync("api/Gaming", new { nameEn = name, benefitId = -1, cost = 5 }).Refused());
            var game = (await admin.GetAsync($"api/Gaming?nameEn={name}").Json()).Data().Single();
            await admin.PutAsJsonAsync("api/Gaming", new { id = game.Int("id"), nameEn = name, benefitId = data, cost = 7, isActive = false }).Json();
            var details = await admin.GetAsync($"api/Gaming/{game.Int("id")}").Json();
            Assert.Equal((7m, false), (details.GetProperty("cost").GetDecimal(), details.GetProperty("isActive").GetBoolean()));
            Assert.False(string.IsNullOrEmpty(details.Str("benefitCode")));
            Assert.Equal(1, (await admin.GetAsync($"api/Gaming/totals?nameEn={name}").Json()).Int("count"));
            await admin.DeleteAsync($"api/Gaming/{game.Int("id")}").Json();
            Assert.Equal(0, (await admin.GetAsync($"api/Gaming/totals?nameEn={name}").Json()).Int("count"));
        }

        [Fact]
        public async Task A_client_plays_with_its_benefit_and_a_Blue_win_books_free_event_tickets()
        {
            var (game, client, app) = await BlueGame();
            var session = await GameSession(app, game);
            Assert.Equal("General.TbiIntgFailedCheckHomeAddressCoverage", await app.PostAsJsonAsync(Gaming + "pay", new { }).Refused());
            Assert.Equal(40m, (await session.PostAsJsonAsync(Gaming + "pay", new { }).Json()).GetProperty("remaining").GetDecimal());
            Assert.Equal(game, (await session.GetAsync(Gaming + "player").Json()).GetProperty("transactions").EnumerateArray().Single().Int("gameConfigurationId"));
            Assert.Equal(_api.Services.GetRequiredService<ConfigurationSettings>().BlueConfig.BenifitId, (await app.GetAsync(Gaming + "GetBlueGameID").Json()).Str("benefitId"));

            var won = await session.PostAsJsonAsync(Gaming + "winning", new { email = "winner@clients.local", gender = "M" }).Json();
            Assert.Equal("Recieved", won.Str("status"));
            var ticket = _api.Db(db => db.WebookTickets.Single(t => t.ClientId == client.Id));
            foreach (var reader in new[] { app, session })
                Assert.DoesNotContain((await reader.GetAsync($"api/mobile/v1/Webook/AvailableEvent?msisdn={client.PhoneNumber}").Json()).GetProperty("events").EnumerateArray(),
                    e => e.Str("id") == ticket.EventId);

            await session.DeleteAsync(Gaming + "gameToken").Json();
            Assert.Equal(HttpStatusCode.Unauthorized, (await session.GetAsync(Gaming + "player")).StatusCode);
        }

        [Fact]
        public async Task A_win_keeps_a_pending_ticket_record_while_event_tickets_are_disabled()
        {
            var (game, client, clientApp) = await BlueGame();
            var session = await GameSession(clientApp, game);
            await session.PostAsJsonAsync(Gaming + "pay", new { }).Json();
            using var disabled = With("DisabledServices__IsWebookTicketsDisabled", "true");
            var app = disabled.CreateClient();
            app.DefaultRequestHeaders.Add("X-SessionToken", session.DefaultRequestHeaders.GetValues("X-SessionToken").Single());
            await app.PostAsJsonAsync(Gaming + "winning", new { email = "later@clients.local", gender = "F" }).Json();
            var pending = _api.Db(db => db.BlueIDsTickets.Single(t => t.ClientId == client.Id));
            Assert.Equal((false, Gender.Female, client.PhoneNumber), (pending.IsConfirmed, pending.Gender, pending.Msisdn));
            Assert.False(_api.Db(db => db.WebookTickets.Any(t => t.ClientId == client.Id)));
        }

        [Fact]
        public async Task The_app_lists_the_video_services_videos_and_its_header_video()
        {
            var (_, app) = await _api.NewClient("Arabic");
            Assert.Equal(2, (await app.GetAsync("api/mobile/v1/videos/All").Json()).GetProperty("videos").GetArrayLength());
            var header = await app.GetAsync("api/mobile/v1/videos/GetHeaderVideo").Json();
            Assert.Equal(("900100", "تعرّف على خطك الجديد"), (header.Str("videoID"), header.Str("videoText")));
        }

        [Fact]
        public async Task The_developer_tools_answer_from_real_data()
        {
            var (client, app) = await _api.Subscriber();
            var tools = _api.CreateClient();
            tools.DefaultRequestHeaders.Add("X-SessionToken", app.DefaultRequestHeaders.GetValues("X-SessionToken").Single());
            await _api.CreateClient().PostAsJsonAsync("api/mobile/v1/verfiy/sendEmailConfirmationCode", new { email = client.Email }).Json();
            Assert.NotEmpty((await tools.GetAsync(Tools + "GetOTPCode").Json()).EnumerateArray());
            Assert.Contains("1234", await (await tools.PostAsJsonAsync(Tools + "SendConfirmationCode/getAutoPaymentSMS", new { phoneNumber = client.PhoneNumber })).Content.ReadAsStringAsync());
            (await tools.GetAsync(Tools + "GetIPValues")).EnsureSuccessStatusCode();
            Assert.Equal(100m, decimal.Parse(await tools.GetStringAsync($"{Tools}QueryClientBalance?phoneNumber={client.PhoneNumber}")));
            Assert.Equal("General.NotFound", await tools.GetAsync($"{Tools}GetNextDateOfBillAutoPayment?msisdn={client.PhoneNumber}&setForNextPayment=true").Refused());
            Assert.Equal("A" + client.PhoneNumber, (await tools.GetAsync($"{Tools}AccountInfo?msisdn={client.PhoneNumber}").Json()).Str("accountId"));
            Assert.Equal("Data", (await tools.GetAsync($"{Tools}GetSimUsage?msisdn=500000001&Day=2&Month=12&Year=2026").Json()).EnumerateArray().Single().Str("type"));
            Assert.Equal("1000000001", await tools.GetStringAsync($"{Tools}GetNationalityId?phoneNumber=500000001"));
            var enums = (await tools.GetAsync(Tools + "SystemEnums").Json()).GetProperty("constantEnums").EnumerateArray().Select(e => e.Str("enumName")).ToList();
            Assert.Contains("SessionTokenType", enums);
            Assert.Contains("PlanType", enums);

            var number = await ApiFixture.FreeNumber();
            await app.GetAsync($"api/mobile/v1/huawei/inventory/operateMsisdn?operationType=Pick&msisdn={number}").Json();
            Assert.Equal("Available", (await tools.PostAsJsonAsync(Tools + "UnpickMsisdnList/unpickMsisdnList", new[] { number }).Json()).EnumerateArray().Single().Str("result"));
            var sheet = CatalogIITests.Workbook(new[] { "Msisdn", "DescriptionEn", "MonthlyAmount" }, new[] { client.PhoneNumber, "Imported", "99" });
            await tools.PostAsync(Tools + "ImportCommitmentsFromExcel", new MultipartFormDataContent { { sheet, "file", "commitments.xlsx" } }).Json();
            Assert.Equal(99m, (await app.GetAsync("api/mobile/v1/commitment/Details").Json()).GetProperty("monthlyAmount").GetDecimal());
            _api.Db(db => db.OtoOrders.Add(new OtoOrder { OrderId = "TR" + client.PhoneNumber, ClientId = client.Id, BoughtItemName = "ExtraSIM", MSISDN = client.PhoneNumber, AddedDate = DateTime.UtcNow }));
            await tools.GetAsync($"{Tools}DeleteExtraSimOrders?userEmail={client.Email}").Json();
            Assert.False(_api.Db(db => db.OtoOrders.Any(o => o.ClientId == client.Id)));

            var phone = "5" + Random.Shared.Next(10000000, 99999999);
            Assert.Equal("General.UnAuthorized", await _api.CreateClient().PostAsJsonAsync(Tools + "CreateCustomer/CreateCustomer", new { phoneNumber = phone }).Refused());
            Assert.False((await tools.GetAsync($"{Tools}CheckCustomer/CheckCustomer?phoneNumber={phone}").Json()).GetProperty("exists").GetBoolean());
            await tools.PostAsJsonAsync(Tools + "CreateCustomer/CreateCustomer", new { phoneNumber = phone, name = "Fan" }).Json();
            await tools.PutAsJsonAsync(Tools + "ActivateCustomer/ActivateCustomer", new { phoneNumber = phone }).Json();
            await tools.PutAsJsonAsync(Tools + "UpdateCustomer/UpdateCustomer", new { phoneNumber = phone, name = "Fan", promoterCode = "P1" }).Json();
            Assert.Equal("Active", (await tools.GetAsync($"{Tools}CheckCustomer/CheckCustomer?phoneNumber={phone}").Json()).Str("status"));
            Assert.Equal("Inactive", (await tools.PutAsJsonAsync(Tools + "DeactivateCustomer/DeactivateCustomer", new { phoneNumber = phone }).Json()).Str("status"));

            var (junior, _) = await _api.Subscriber();
            var relation = $"parentMsisdn={client.PhoneNumber}&jouniorMsisdn={junior.PhoneNumber}";
            (await tools.PostAsync($"{Tools}Relation/Relation?{relation}&freeUnitOfferId=ADD_SOCIAL&freeUnitType=DATA&measureUnit=MB", null)).EnsureSuccessStatusCode();
            (await tools.PostAsync($"{Tools}FNFGroup/FNFGroup?{relation}&operationType=Add", null)).EnsureSuccessStatusCode();
            (await tools.PostAsync($"{Tools}paymentRelation/paymentRelation?{relation}&actionType=Add", null)).EnsureSuccessStatusCode();
            (await tools.PostAsync($"{Tools}DeletRelation/DeletRelation?{relation}&freeUnitType=DATA", null)).EnsureSuccessStatusCode();
            Assert.Equal("Huawei.NotSubscribed", await tools.PostAsync($"{Tools}DeletRelation/DeletRelation?{relation}&freeUnitType=DATA", null).Refused());

            var (game, winner, winnerApp) = await BlueGame();
            var booking = await (await GameSession(winnerApp, game)).PostAsJsonAsync(Tools + "FreeTickets/FreeTickets", new { msisdn = winner.PhoneNumber, name = "Winner" }).Json();
            Assert.Equal(2, booking.GetProperty("tickets").GetArrayLength());
        }

        [Fact]
        public async Task The_developer_tools_are_refused_in_production()
        {
            using var production = With("General__Environment", "Production");
            Assert.Equal("General.DevelopmentOnlyServicesException", await production.CreateClient().GetAsync(Tools + "SystemEnums").Refused());
        }
    }
}
