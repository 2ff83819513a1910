using System.Net.Http.Json;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Tests
{
    /// <summary>Line services: trouble tickets, call screening, shared benefits, eSIM, suspension and cancellation, ads, junior lines.</summary>
    [Collection("Api")]
    public class LineServicesTests
    {
        private const string Tickets = "api/mobile/v1/huawei/etisalTroubleTickets/";
        private const string Screen = "api/mobile/v1/client/CallScreen/";
        private const string Shared = "api/mobile/v1/SharedBenefits/";
        private const string User = "api/mobile/v1/user/";
        private const string Units = "<FreeUnits><FreeUnit><Code>DATA</Code><Total>4096</Total><Used>0</Used><ExpiryDate>2030-01-01T00:00:00</ExpiryDate></FreeUnit></FreeUnits>";
        private readonly ApiFixture _api;

        public LineServicesTests(ApiFixture api)
        {
            _api = api;
        }

        private static string NewNumber() => "5" + Random.Shared.Next(10000000, 99999999);

        private async Task<int> ShareableData(decimal maxAmount = 2048)
        {
            var data = _api.Db(db => db.FreeUnits.Where(f => f.Code == "DATA").Min(f => f.Id));
            return (await (await _api.SignIn()).PostAsJsonAsync("api/SharedBenefits", new { freeUnitId = data, minAmount = 100, maxAmount, isActive = true }).Json()).Int("id");
        }

        [Fact]
        public async Task Trouble_tickets_are_opened_in_the_billing_system_and_found_by_filters_and_serial_number()
        {
            var (client, app) = await _api.Subscriber();
            var ticket = await app.PostAsJsonAsync("api/mobile/v1/huawei/troubleTickets/createTroubleTicket", new { description = "no internet", caseType = "customer report" }).Json();
            await app.PostAsJsonAsync("api/mobile/v1/huawei/troubleTickets/createTroubleTicket", new { description = "wrong bill", caseType = "billing" }).Json();

            var list = await app.PostAsJsonAsync("api/mobile/v1/huawei/troubleTickets/queryTroubleTicketList", new { statusList = "Open, Closed", caseType = "customer report" }).Json();
            Assert.Equal(ticket.Str("serialNumber"), list.GetProperty("tickets").EnumerateArray().Single().Str("serialNumber"));
            Assert.Equal(client.PhoneNumber, (await app.GetAsync($"api/mobile/v1/huawei/troubleTickets/queryTroubleTicketDetail?serialNumber={ticket.Str("serialNumber")}").Json()).Str("msisdn"));
        }

        [Fact]
        public async Task An_Etisal_ticket_is_opened_along_the_path_lists_and_read_back_by_its_owner_only()
        {
            var (client, app) = await _api.NewClient("Arabic");
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            Assert.Contains("Complaint", (await app.GetAsync(Tickets + "requestTypes").Json()).Data().Select(t => t.GetString()));
            var line = (await app.GetAsync(Tickets + "lineTypes?requestType=Complaint").Json()).Data().First().Int("id");
            var main = (await app.GetAsync($"{Tickets}mainRequests?requestType=Complaint&lineTypeId={line}").Json()).Data().First().Int("id");
            var sub1 = (await app.GetAsync($"{Tickets}subRequest1List?requestType=Complaint&lineTypeId={line}&mainRequestId={main}").Json()).Data().First().Int("id");
            var sub2 = (await app.GetAsync($"{Tickets}subRequest2List?requestType=Complaint&lineTypeId={line}&mainRequestId={main}&subRequest1Id={sub1}").Json()).Data().Single();

            var id = (await app.PostAsJsonAsync(Tickets, new { requestType = "Complaint", lineTypeId = line, mainRequestId = main, subRequest1Id = sub1, subRequest2Id = sub2.Int("id") }).Json())
                .GetProperty("id").GetInt64();
            Assert.Equal("Etisal.InvalidPath", await app.PostAsJsonAsync(Tickets, new { requestType = "Complaint", lineTypeId = line, mainRequestId = main }).Refused());
            Assert.Equal(id, (await app.GetAsync(Tickets).Json()).Data().Single().GetProperty("id").GetInt64());
            var details = await app.GetAsync(Tickets + id).Json();
            Assert.Equal((client.PhoneNumber, sub2.Str("name"), "MobileApp"), (details.Str("msisdn"), details.Str("subRequest2"), details.Str("deviceType")));
            var (_, other) = await _api.NewClient();
            Assert.Equal("General.NotFound", await other.GetAsync(Tickets + id).Refused());
        }

        [Fact]
        public async Task Etisal_reports_refunds_and_line_deletions_are_opened_on_the_clients_number()
        {
            var (_, app) = await _api.NewClient();
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            var type = (await app.GetAsync(Tickets + "Get330330Report").Json()).EnumerateArray().First().Str("key");
            var report = (await app.GetAsync($"{Tickets}Get330330ReportRequests?key={type}").Json()).EnumerateArray().First().Str("key");
            await app.PostAsJsonAsync(Tickets + "create330330TroubleTicket", new { caseType = type, caseSubType = report }).Json();
            Assert.Equal("General.InvalidData", await app.PostAsJsonAsync(Tickets + "create330330TroubleTicket", new { caseType = type, caseSubType = "Other" }).Refused());
            await app.PostAsJsonAsync(Tickets + "createRefundTroubleTicket", new { amount = 20, iban = "SA0380000000608010167519" }).Json();
            await app.GetAsync(Tickets + "createDeleteMyLineTroubleTicket").Json();
            Assert.Equal(new[] { "DeleteMyLine", "Refund", "330330" }, (await app.GetAsync(Tickets).Json()).Data().Select(t => t.Str("kind")));
        }

        [Fact]
        public async Task Screening_and_country_blocks_change_the_lines_offerings_and_numbers_are_blocked_for_good_or_a_while()
        {
            var (client, app) = await _api.Subscriber();
            await app.PostAsJsonAsync(Screen + "Subscribe", new { screeningType = "SPAM" }).Json();
            Assert.True((await app.GetAsync(Screen + "GetBlockingStatus").Json()).Data().Single(o => o.Str("screeningType") == "SPAM").GetProperty("isSubscribed").GetBoolean());
            var country = (await app.GetAsync(Screen + "AllCountries").Json()).Data().First().Str("offerId");
            await app.PostAsJsonAsync(Screen + "BlockCountry", new { countryOfferId = country }).Json();
            Assert.Equal(country, (await app.GetAsync(Screen + "GetBlockedCountries").Json()).Data().Single().Str("offerId"));
            await app.PostAsJsonAsync(Screen + "UnBlockCountry", new { countryOfferId = country }).Json();
            Assert.Empty((await app.GetAsync(Screen + "GetBlockedCountries").Json()).Data());

            await app.PostAsJsonAsync(Screen + "BlockNumber", new { blockedNumber = "0555000111" }).Json();
            await app.PostAsJsonAsync(Screen + "ManageNumber", new { blockedNumber = "555000222", blockedUntil = DateTime.UtcNow.AddDays(1) }).Json();
            Assert.Equal("General.InvalidData", await app.PostAsJsonAsync(Screen + "ManageNumber", new { blockedNumber = "555000333", blockedUntil = DateTime.UtcNow.AddDays(-1) }).Refused());
            _api.Db(db => db.CallScreenBlacklists.Add(new CallScreenBlacklist { ClientId = client.Id, Msisdn = client.PhoneNumber, BlockedNumber = "555000444", BlockedUntil = DateTime.UtcNow.AddMinutes(-1) }));
            Assert.Equal(new[] { ("555000111", true), ("555000222", false) },
                (await app.GetAsync(Screen + "GetBlacklist").Json()).Data().Select(b => (b.Str("blockedNumber"), b.GetProperty("isBlockedPermanently").GetBoolean())));
            await app.PostAsJsonAsync(Screen + "UnBlockNumber", new { blockedNumber = "555000111" }).Json();
            Assert.Equal("General.NotFound", await app.PostAsJsonAsync(Screen + "UnBlockNumber", new { blockedNumber = "555000111" }).Refused());
        }

        [Fact]
        public async Task A_client_shares_a_benefit_the_portal_made_shareable_and_both_numbers_see_it()
        {
            var benefit = await ShareableData();
            var (donor, app) = await _api.Subscriber("Arabic", more: Units);
            var (receiver, receiverApp) = await _api.Subscriber();
            Assert.Equal(receiver.PhoneNumber, (await app.PostAsJsonAsync(Shared + "validate", new { transfereeMsisdn = "0" + receiver.PhoneNumber }).Json()).Str("transfereeMsisdn"));

            await app.PostAsJsonAsync(Shared + "share", new { transfereeMsisdn = receiver.PhoneNumber, benefitId = benefit, amount = 1024 }).Json();
            async Task<decimal> Available(HttpClient client) =>
                (await client.GetAsync(Shared + "currentShare").Json()).EnumerateArray().Single(b => b.Int("benefitId") == benefit).GetProperty("available").GetDecimal();
            Assert.Equal((3072m, 1024m), (await Available(app), await Available(receiverApp)));
            var sent = (await app.PostAsJsonAsync(Shared + "history", new { }).Json()).Data().Single();
            var received = (await receiverApp.PostAsJsonAsync(Shared + "history", new { }).Json()).Data().Single();
            Assert.Equal((receiver.PhoneNumber, "Sent", donor.PhoneNumber, "Received"), (sent.Str("phoneNumber"), sent.Str("action"), received.Str("phoneNumber"), received.Str("action")));
            var detail = (await app.PostAsJsonAsync(Shared + "historyDetails", new { phoneNumber = receiver.PhoneNumber }).Json()).EnumerateArray().Single();
            Assert.Equal(("البيانات", 1024m), (detail.Str("name"), detail.GetProperty("amount").GetDecimal()));
            Assert.Equal(1024m, (await app.GetAsync($"{Shared}Details?action=Sent&phoneNumber={receiver.PhoneNumber}").Json()).GetProperty("benefits").EnumerateArray().Single()
                .GetProperty("amount").GetDecimal());
        }

        [Fact]
        public async Task Benefits_are_not_shared_with_the_own_number_a_suspended_line_or_beyond_the_most_amount()
        {
            var benefit = await ShareableData(1024);
            var (donor, app) = await _api.Subscriber(more: Units);
            var (receiver, receiverApp) = await _api.Subscriber();
            Assert.Equal("SharedBenefits.InvalidTransferee", await app.PostAsJsonAsync(Shared + "validate", new { transfereeMsisdn = donor.PhoneNumber }).Refused());
            await receiverApp.PostAsJsonAsync(User + "TempSuspenAndResumeLine", new { suspend = true }).Json();
            Assert.Equal("SharedBenefits.InvalidTransferee",
                await app.PostAsJsonAsync(Shared + "share", new { transfereeMsisdn = receiver.PhoneNumber, benefitId = benefit, amount = 1024 }).Refused());
            await receiverApp.PostAsJsonAsync(User + "TempSuspenAndResumeLine", new { suspend = false }).Json();
            Assert.Equal("General.InvalidData", await app.PostAsJsonAsync(Shared + "share", new { transfereeMsisdn = receiver.PhoneNumber, benefitId = benefit, amount = 2048 }).Refused());
        }

        [Fact]
        public async Task The_portal_manages_shareable_benefits_and_the_nightly_job_removes_deleted_ones()
        {
            var admin = await _api.SignIn();
            var id = await ShareableData();
            var data = _api.Db(db => db.SharedBenefits.Find(id).FreeUnitId);
            await admin.PutAsJsonAsync("api/SharedBenefits", new { id, freeUnitId = data, minAmount = 50, maxAmount = 500, isActive = false }).Json();
            var benefit = await admin.GetAsync($"api/SharedBenefits/{id}").Json();
            Assert.Equal(("DATA", 50m, false), (benefit.Str("freeUnitCode"), benefit.GetProperty("minAmount").GetDecimal(), benefit.GetProperty("isActive").GetBoolean()));
            var inactive = (await admin.GetAsync("api/SharedBenefits/totals?isActive=false").Json()).Int("count");

            await admin.DeleteAsync($"api/SharedBenefits/{id}").Json();
            Assert.Equal("General.NotFound", await admin.GetAsync($"api/SharedBenefits/{id}").Refused());
            Assert.Equal(inactive - 1, (await admin.GetAsync("api/SharedBenefits/totals?isActive=false").Json()).Int("count"));
            using (var scope = _api.Services.CreateScope())
                await scope.ServiceProvider.GetRequiredService<IBenefitService>().DeleteBenefitsJob();
            Assert.False(_api.Db(db => db.SharedBenefits.Any(b => b.Id == id)));
        }

        [Fact]
        public async Task A_client_reads_the_eSIM_of_its_number_and_its_eSIM_numbers()
        {
            var (client, app) = await _api.Subscriber();
            var iccid = "89966" + Random.Shared.NextInt64(10_000_000_000_000, 99_999_999_999_999);
            using (var hosts = new HttpClient())
                (await hosts.PostAsync(ApiFixture.Bss + "sims", new StringContent($"<Sim><IccId>{iccid}</IccId><Status>Active</Status><Msisdn>{client.PhoneNumber}</Msisdn>"
                    + $"<SimType>ESim</SimType><ActivationCode>LPA:1$smdp.local${iccid}</ActivationCode></Sim>", Encoding.UTF8, "application/xml"))).EnsureSuccessStatusCode();

            var info = await app.GetAsync("api/mobile/v1/esimInformation/getEsimInfo").Json();
            Assert.Equal((iccid, true, $"LPA:1$smdp.local${iccid}"), (info.Str("iccId"), info.GetProperty("isEsim").GetBoolean(), info.Str("activationCode")));
            Assert.Equal(client.PhoneNumber, (await app.GetAsync("api/mobile/v1/esimInformation/getEsimNumbers").Json()).EnumerateArray().Single().Str("msisdn"));
            var (other, _) = await _api.Subscriber();
            Assert.Equal("Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo", await app.GetAsync($"api/mobile/v1/esimInformation/getEsimInfo?msisdn={other.PhoneNumber}").Refused());
        }

        [Fact]
        public async Task A_client_suspends_and_resumes_its_line_changes_its_customer_profile_and_cancels_only_its_own_line()
        {
            var (client, app) = await _api.Subscriber();
            async Task<string> Status() => (await app.PostAsync($"{User}GetLineSuspensionStatus?msisdn={client.PhoneNumber}", null).Json()).Str("status");
            await app.PostAsJsonAsync(User + "TempSuspenAndResumeLine", new { suspend = true }).Json();
            Assert.Equal("Suspended", await Status());
            Assert.Equal("Huawei.InvalidStatus", await app.PostAsJsonAsync(User + "TempSuspenAndResumeLine", new { suspend = true }).Refused());
            await app.PostAsJsonAsync(User + "TempSuspenAndResumeLine", new { suspend = false }).Json();
            Assert.Equal("Active", await Status());

            HttpRequestMessage Change(string msisdn) => new HttpRequestMessage(HttpMethod.Get, User + "changeProfile") { Content = JsonContent.Create(new { msisdn, email = "new@line.local" }) };
            Assert.Equal("0", (await app.SendAsync(Change("966" + client.PhoneNumber)).Json()).Str("resultCode"));
            var (other, _) = await _api.Subscriber();
            Assert.Equal("General.Unauthorized", await _api.CreateClient().SendAsync(Change(other.PhoneNumber)).Refused(401));
            Assert.Equal("Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo", await app.SendAsync(Change(other.PhoneNumber)).Refused());
            Assert.Equal("new@line.local", (await app.GetAsync("api/mobile/v1/huawei/customer/customerInformation").Json()).Str("email"));

            var reason = (await app.PostAsync(User + "GetCancelLineReasons", null).Json()).EnumerateArray().First().Int("id");
            Assert.Equal("Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo", await app.PostAsJsonAsync(User + "CancelSim", new { msisdn = other.PhoneNumber, reasonId = reason }).Refused());
            await app.PostAsJsonAsync(User + "CancelSim", new { msisdn = client.PhoneNumber, reasonId = reason }).Json();
            Assert.Equal("Terminated", await Status());
        }

        [Fact]
        public async Task Ads_are_enabled_for_the_clients_own_number_only()
        {
            var (client, app) = await _api.NewClient();
            var ads = await app.PostAsJsonAsync("api/mobile/v1/T2/Enable", new { phoneNumber = "966" + client.PhoneNumber }).Json();
            Assert.Equal((client.PhoneNumber, true), (ads.Str("msisdn"), ads.GetProperty("enabled").GetBoolean()));
            Assert.Equal("Client.Msisdn_doesnt_match_the_client_profile_owner", await app.PostAsJsonAsync("api/mobile/v1/T2/Enable", new { phoneNumber = NewNumber() }).Refused());
        }

        [Fact]
        public async Task The_junior_jobs_join_an_activated_junior_line_to_its_parents_package_and_take_it_off_once_cancelled()
        {
            var (parent, app) = await _api.Subscriber();
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            await _api.Delivered(app, new { itemToBeDeliveredName = "BlueJunior", msisdn = parent.PhoneNumber, details = new { latitude = 24.7, longitude = 46.7 } });
            await ApiFixture.FreeNumber("Free");
            var junior = (await app.PostAsJsonAsync(User + "activateJuniorSim", new { iccId = await ApiFixture.Sim() }).Json()).Str("msisdn");
            var failing = _api.Db(db => db.JuniorPackageRequests.Add(new JuniorPackageRequest
            {
                ParentMsisdn = parent.PhoneNumber, JuniorMsisdn = NewNumber(), OfferingId = "JUNIOR_PKG", Operation = JuniorPackageOperation.Subscribe, Status = QueueStatus.Pending, CreatedAt = DateTime.UtcNow
            }).Entity);
            using var scope = _api.Services.CreateScope();
            var blue = scope.ServiceProvider.GetRequiredService<IBlueHuaweiService>();
            var offerings = scope.ServiceProvider.GetRequiredService<IOfferingHuaweiService>();

            await blue.SubscribeToJunior();
            Assert.Contains(await offerings.QueryPurchasedSupplementaryOfferings(junior), o => o.OfferingId == "JUNIOR_PKG");
            Assert.Equal((QueueStatus.Pending, 1, "Huawei.SubscriberNotFound"), _api.Db(db =>
                (db.JuniorPackageRequests.Find(failing.Id).Status, db.JuniorPackageRequests.Find(failing.Id).Retries, db.JuniorPackageRequests.Find(failing.Id).LastError)));

            var reason = (await app.PostAsync(User + "GetCancelLineReasons", null).Json()).EnumerateArray().First().Int("id");
            await app.PostAsJsonAsync(User + "CancelSim", new { msisdn = junior, reasonId = reason }).Json();
            await blue.UnSubscribeFromJunior();
            Assert.Empty(await offerings.QueryPurchasedSupplementaryOfferings(junior));
        }
    }
}
