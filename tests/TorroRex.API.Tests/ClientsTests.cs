using System.Net.Http.Json;
using System.Text.Json;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.API.Tests
{
    /// <summary>Clients: SMS, codes, early access, the admin's clients, the app's account and its parts.</summary>
    [Collection("Api")]
    public class ClientsTests
    {
        private readonly ApiFixture _api;

        public ClientsTests(ApiFixture api)
        {
            _api = api;
        }

        private static string NewPhone() => "9665" + Random.Shared.Next(10000000, 99999999);

        private HttpClient Guest() => _api.WithSession(new SessionToken { Type = SessionTokenType.MobileApp, IsGuest = true });

        [Fact]
        public async Task The_SMS_provider_sends_through_the_SMS_centre_and_asks_for_clients()
        {
            var (client, _) = await _api.NewClient();
            var provider = await _api.SignIn("smsprovider", "SmsProvider@12345");
            var to = NewPhone();

            var sent = await provider.PostAsJsonAsync("api/SMS/send", new { msisdn = to, message = "رمز 123456" }).Json();
            using var hosts = new HttpClient();
            var received = (await hosts.GetFromJsonAsync<JsonElement[]>("http://127.0.0.1:5100/sms/messages?to=" + to)).Single();
            Assert.Equal((sent.Str("data"), "رمز 123456"), (received.Str("id"), received.Str("text")));
            Assert.True(await provider.GetFromJsonAsync<bool>($"api/SMS/isPresent?msisdn={client.PhoneNumber}"));
            Assert.False(await provider.GetFromJsonAsync<bool>($"api/SMS/isPresent?msisdn={to}"));
            Assert.Equal("General.Unauthorized", await (await _api.SignIn()).GetAsync($"api/SMS/isPresent?msisdn={to}").Refused(401));
        }

        [Fact]
        public async Task A_code_is_accepted_once_while_it_is_the_latest_and_not_expired()
        {
            var client = _api.CreateClient();
            var email = Guid.NewGuid().ToString("N")[..10] + "@verify.local";
            async Task<string> Send()
            {
                await client.PostAsJsonAsync("api/mobile/v1/verfiy/sendEmailConfirmationCode", new { email }).Json();
                return await _api.LastCode(email);
            }
            Task<HttpResponseMessage> Verify(string code) => client.PostAsJsonAsync("api/mobile/v1/verfiy/verifyCode", new { email, code });

            var first = await Send();
            var second = await Send();
            if (first != second)
                Assert.Equal("Otp.InvalidCode", await Verify(first).Refused());
            await Verify(second).Json();
            Assert.Equal("Otp.InvalidCode", await Verify(second).Refused());

            var expiring = await Send();
            _api.Db(db => db.OTPCodes.Where(c => c.Target == email).OrderByDescending(c => c.Id).First().ExpiresAt = DateTime.UtcNow.AddMinutes(-1));
            Assert.Equal("Otp.InvalidCode", await Verify(expiring).Refused());
        }

        [Fact]
        public async Task Early_access_numbers_are_managed_and_get_a_limited_session_by_passcode()
        {
            var admin = await _api.SignIn();
            var phone = NewPhone();
            var code = await admin.PostAsJsonAsync("api/EarlyAccessCode", new { phoneNumber = phone, expiryDate = DateTime.UtcNow.AddDays(30) }).Json();
            var (first, second) = (NewPhone(), NewPhone());
            var sheet = CatalogIITests.Workbook(new[] { "PhoneNumber", "ExpiryDate" }, new[] { first, DateTime.UtcNow.AddDays(-1).ToString("s") }, new[] { second, DateTime.UtcNow.AddDays(10).ToString("s") });
            await admin.PostAsync("api/EarlyAccessCode/import", new MultipartFormDataContent { { sheet, "file", "codes.xlsx" } }).Json();
            Assert.Equal(1, (await admin.GetAsync($"api/EarlyAccessCode/totals?phoneNumber={second}").Json()).Int("count"));
            Assert.Equal("Upload.ExcelFormatMismatch", await admin.PostAsync("api/EarlyAccessCode/import", new MultipartFormDataContent { { new StringContent("x"), "file", "codes.csv" } }).Refused());
            await admin.PutAsJsonAsync("api/EarlyAccessCode", new { id = code.Int("id"), expiryDate = DateTime.UtcNow.AddDays(60) }).Json();

            var app = _api.CreateClient();
            await app.PostAsJsonAsync("api/mobile/v1/accessCode/request", new { phoneNumber = phone }).Json();
            Assert.Equal("Otp.InvalidCode", await app.PostAsJsonAsync("api/mobile/v1/accessCode/verify", new { phoneNumber = phone, passcode = "x" }).Refused());
            var session = await app.PostAsJsonAsync("api/mobile/v1/accessCode/verify", new { phoneNumber = phone, passcode = await _api.LastCode(phone) }).Json();
            Assert.True(session.GetProperty("isEnabled").GetBoolean());
            var guest = _api.CreateClient();
            guest.DefaultRequestHeaders.Add("X-SessionToken", session.Str("token"));
            Assert.Equal("General.Auth_GuestUserNotAllowedException", await guest.GetAsync("api/mobile/v1/career/totals").Refused(401));
            await guest.GetAsync("api/mobile/v1/career/all").Json();

            await app.PostAsJsonAsync("api/mobile/v1/accessCode/request", new { phoneNumber = first }).Json();
            var expired = await app.PostAsJsonAsync("api/mobile/v1/accessCode/verify", new { phoneNumber = first, passcode = await _api.LastCode(first) }).Json();
            Assert.False(expired.GetProperty("isEnabled").GetBoolean());
        }

        [Fact]
        public async Task Admin_sees_clients_mails_their_reset_code_and_the_portal_sets_nationality()
        {
            var (client, _) = await _api.NewClient();
            _api.Db(db => db.ClientLines.Add(new ClientLine { ClientId = client.Id, Msisdn = client.PhoneNumber, Type = LineType.Primary, IsActive = true }));
            var admin = await _api.SignIn();

            Assert.Equal(client.Id, (await admin.GetAsync($"api/Client?phoneNumber={client.PhoneNumber}").Json()).Data().Single().Int("id"));
            Assert.Equal(1, (await admin.GetAsync($"api/Client/totals?email={client.Email}").Json()).Int("count"));
            await admin.PostAsJsonAsync("api/Client/sendChangePasswordEmail", new { clientId = client.Id }).Json();
            Assert.Equal(6, (await _api.LastCode(client.Email)).Length);

            var portal = _api.CreateClient();
            Assert.Equal("General.Unauthorized", await portal.PostAsJsonAsync("api/Client/changeNationality", new { phoneNumber = client.PhoneNumber, nationalityId = 1 }).Refused(401));
            portal.DefaultRequestHeaders.Add("X-Api-Key", "portal-event-key");
            var saudi = _api.Db(db => db.Nationalities.Single(n => n.Code == "SA").Id);
            await portal.PostAsJsonAsync("api/Client/changeNationality", new { phoneNumber = client.PhoneNumber, nationalityId = saudi }).Json();

            var details = await admin.GetAsync($"api/Client/{client.Id}").Json();
            Assert.Equal("Saudi", details.Str("nationalityNameEn"));
            Assert.Equal(client.PhoneNumber, details.GetProperty("lines").EnumerateArray().Single().Str("msisdn"));
        }

        [Fact]
        public async Task A_client_reads_its_account_and_lines_changes_its_password_and_logs_out()
        {
            var (client, app) = await _api.NewClient("Arabic");
            var extra = NewPhone();
            _api.Db(db =>
            {
                db.ClientLines.Add(new ClientLine { ClientId = client.Id, Msisdn = client.PhoneNumber, Type = LineType.Primary, IsActive = true });
                return db.ClientLines.Add(new ClientLine { ClientId = client.Id, Msisdn = extra, MainMsisdn = client.PhoneNumber, IccId = "8996600001", Type = LineType.ExtraSim, IsActive = true });
            });

            await app.PostAsJsonAsync("api/mobile/v1/user/updateCustomerProfile", new { firstName = "Huda", email = client.Email, language = "Arabic" }).Json();
            Assert.Equal("Huda", (await app.GetAsync("api/mobile/v1/user/profile").Json()).Str("firstName"));
            Assert.Equal("Huda", (await app.GetAsync("api/mobile/v1/user/lightProfile").Json()).Str("firstName"));
            Assert.Equal(2, (await app.GetAsync("api/mobile/v1/user/Clientprofile").Json()).GetProperty("lines").GetArrayLength());
            Assert.Equal(client.PhoneNumber, (await app.GetAsync("api/mobile/v1/user/defaultPhoneNumber").Json()).Str("phoneNumber"));
            Assert.Equal(extra, (await app.GetAsync("api/mobile/v1/user/myExtraSIMs").Json()).EnumerateArray().Single().Str("msisdn"));
            var allowed = await app.GetAsync($"api/mobile/v1/user/allowedExtraSimInfo?msisdn={client.PhoneNumber}").Json();
            Assert.Equal((2, 1, true), (allowed.Int("allowedExtraSims"), allowed.Int("activeExtraSims"), allowed.GetProperty("canAddExtraSim").GetBoolean()));
            Assert.Equal("Client.InvalidClientMsisdn", await app.GetAsync($"api/mobile/v1/user/allowedExtraSimInfo?msisdn={extra}").Refused());
            Assert.Equal("8996600001", (await app.GetAsync($"api/mobile/v1/user/GetActiveExtraSim?msisdn={client.PhoneNumber}").Json()).Str("iccId"));

            await app.PostAsJsonAsync("api/mobile/v1/user/changePassword", new { oldPassword = "Client@123", password = "Changed@1", confirmPassword = "Changed@1" }).Json();
            var again = await _api.SignIn(client.Email, "Changed@1");
            await app.PostAsync("api/mobile/v1/user/logout", null).Json();
            Assert.Equal("General.SessionExpired", await again.GetAsync("api/mobile/v1/user/profile").Refused(401));
        }

        [Fact]
        public async Task A_client_resets_its_password_with_a_mailed_code()
        {
            var (client, _) = await _api.NewClient();
            var app = _api.CreateClient();
            await app.PostAsJsonAsync("api/mobile/v1/user/sendPasswordResetCode", new { email = client.Email }).Json();
            var reset = await app.PostAsJsonAsync("api/mobile/v1/user/verifyPasswordResetCode", new { email = client.Email, code = await _api.LastCode(client.Email) }).Json();

            await app.PostAsJsonAsync("api/mobile/v1/user/resetPassword", new { token = reset.Str("token"), password = "Reset@123", confirmPassword = "Reset@123" }).Json();
            Assert.Equal("Otp.InvalidCode", await app.PostAsJsonAsync("api/mobile/v1/user/resetPassword", new { token = reset.Str("token"), password = "Again@123", confirmPassword = "Again@123" }).Refused());
            await _api.SignIn(client.PhoneNumber, "Reset@123");
        }

        [Fact]
        public async Task Addresses_belong_to_their_client_and_one_is_for_shipping()
        {
            var (_, app) = await _api.NewClient();
            var home = await app.PostAsJsonAsync("api/mobile/v1/client/addresses", new { name = "Home", city = "Riyadh" }).Json();
            var work = await app.PostAsJsonAsync("api/mobile/v1/client/addresses", new { name = "Work", city = "Jeddah", isDefaultShipping = true }).Json();
            Assert.True(home.GetProperty("isDefaultShipping").GetBoolean());

            Assert.Equal("Work", (await app.GetAsync("api/mobile/v1/client/addresses/shipping").Json()).Str("name"));
            Assert.False((await app.GetAsync($"api/mobile/v1/client/addresses/{home.Int("id")}").Json()).GetProperty("isDefaultShipping").GetBoolean());
            await app.PutAsJsonAsync("api/mobile/v1/client/addresses", new { id = home.Int("id"), name = "Home", city = "Dammam" }).Json();
            Assert.Equal(new[] { "Dammam", "Jeddah" }, (await app.GetAsync("api/mobile/v1/client/addresses").Json()).EnumerateArray().Select(a => a.Str("city")));

            var (_, other) = await _api.NewClient();
            Assert.Equal("General.NotFound", await other.GetAsync($"api/mobile/v1/client/addresses/{work.Int("id")}").Refused());
            Assert.Equal("General.NotFound", await other.DeleteAsync($"api/mobile/v1/client/addresses?id={work.Int("id")}").Refused());
            await app.DeleteAsync($"api/mobile/v1/client/addresses?id={work.Int("id")}").Json();
        }

        [Fact]
        public async Task Devices_are_registered_from_the_headers()
        {
            var (client, app) = await _api.NewClient();
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            app.DefaultRequestHeaders.Add("X-OperatingSystem", "iOS");
            app.DefaultRequestHeaders.Add("X-AppVersion", "2.1.0");
            var token = Guid.NewGuid().ToString("N");

            var device = await app.PostAsJsonAsync("api/mobile/v1/client/ClientDeviceDetails", new { token }).Json();
            Assert.Equal(("iPhone", "2.1.0", client.Id), (device.Str("deviceType"), device.Str("currentVersion"), device.Int("clientId")));
            Assert.Equal(token, (await app.GetAsync("api/mobile/v1/client/ClientDeviceDetails/ClientId").Json()).Data().Single().Str("token"));
            Assert.Equal("General.Unauthorized", await app.GetAsync("api/mobile/v1/client/ClientDeviceDetails/all").Refused(401));
            Assert.Contains((await (await _api.SignIn()).GetAsync("api/mobile/v1/client/ClientDeviceDetails/all").Json()).Data(), d => d.Str("token") == token);
            var other = Guid.NewGuid().ToString("N");
            await app.PostAsJsonAsync("api/mobile/v1/client/ClientDeviceDetails", new { token = other }).Json();
            Assert.True(await app.DeleteFromJsonAsync<bool>($"api/mobile/v1/client/ClientDeviceDetails/{token}"));
            Assert.Equal(other, (await app.GetAsync("api/mobile/v1/client/ClientDeviceDetails/ClientId").Json()).Data().Single().Str("token"));
        }

        [Fact]
        public async Task A_security_pin_is_set_and_checked_by_the_client_and_by_a_guest()
        {
            var (client, app) = await _api.NewClient();
            Assert.Equal("SecurityPIN.NotSet", await app.PostAsJsonAsync("api/mobile/v1/SecurityPIN/validate", new { pin = "1234" }).Refused());
            await app.PostAsJsonAsync("api/mobile/v1/SecurityPIN/set", new { pin = "4321" }).Json();

            await app.PostAsJsonAsync("api/mobile/v1/SecurityPIN/validate", new { pin = "4321" }).Json();
            Assert.Equal("SecurityPIN.InvalidPIN", await app.PostAsJsonAsync("api/mobile/v1/SecurityPIN/validate", new { pin = "1111" }).Refused());
            Assert.Equal("General.InvalidRequest", await app.PostAsJsonAsync("api/mobile/v1/SecurityPIN/set", new { pin = "12" }).Refused());
            await Guest().PostAsJsonAsync("api/mobile/v1/SecurityPIN/guestValidatePIN", new { phoneNumber = client.PhoneNumber, pin = "4321" }).Json();
        }

        [Fact]
        public async Task Secondary_lines_are_added_with_a_code_and_managed_by_their_owner()
        {
            var (owner, app) = await _api.NewClient();
            var (member, memberApp) = await _api.NewClient();
            await app.PostAsJsonAsync("api/mobile/v1/secondaryLine/validate", new { msisdn = member.PhoneNumber }).Json();
            Assert.Equal("Otp.InvalidCode", await app.PostAsJsonAsync("api/mobile/v1/secondaryLine/add", new { msisdn = member.PhoneNumber, name = "Son", code = "000" }).Refused());
            var line = await app.PostAsJsonAsync("api/mobile/v1/secondaryLine/add", new { msisdn = member.PhoneNumber, name = "Son", code = await _api.LastCode(member.PhoneNumber) }).Json();
            Assert.Equal("General.AlreadyExists", await app.PostAsJsonAsync("api/mobile/v1/secondaryLine/validate", new { msisdn = owner.PhoneNumber }).Refused());

            await app.PostAsJsonAsync("api/mobile/v1/secondaryLine/validate", new { msisdn = "966500000000" }).Json();
            var other = await app.PostAsJsonAsync("api/mobile/v1/secondaryLine/add", new { msisdn = "966500000000", name = "Office", code = await _api.LastCode("966500000000") }).Json();
            await app.PutAsJsonAsync($"api/mobile/v1/secondaryLine/setDefault/{other.Int("id")}", new { }).Json();
            await app.PutAsJsonAsync($"api/mobile/v1/secondaryLine/{line.Int("id")}", new { msisdn = member.PhoneNumber, name = "My son" }).Json();
            var lines = (await app.GetAsync("api/mobile/v1/secondaryLine/mySecondaryLines").Json()).EnumerateArray().ToList();
            Assert.Equal(new[] { ("My son", false), ("Office", true) }, lines.Select(l => (l.Str("name"), l.GetProperty("isDefault").GetBoolean())));

            Assert.Equal(owner.PhoneNumber, (await memberApp.GetAsync("api/mobile/v1/secondaryLine/myPrimaryLines").Json()).EnumerateArray().Single().Str("ownerPhoneNumber"));
            Assert.Equal("General.NotFound", await memberApp.DeleteAsync($"api/mobile/v1/secondaryLine/{line.Int("id")}").Refused());
            await memberApp.DeleteAsync($"api/mobile/v1/secondaryLine/deleteMyLine/{line.Int("id")}").Json();
            await app.DeleteAsync($"api/mobile/v1/secondaryLine/{other.Int("id")}").Json();
            Assert.Empty((await app.GetAsync("api/mobile/v1/secondaryLine/mySecondaryLines").Json()).EnumerateArray());
        }

        [Fact]
        public async Task Contact_requests_are_kept_and_mailed_to_care()
        {
            var subject = Guid.NewGuid().ToString("N");
            await Guest().PostAsJsonAsync("api/mobile/v1/contactUs", new { name = "Omar", email = "omar@x.local", subject, message = "Please call me" }).Json();

            Assert.Equal("Please call me", _api.Db(db => db.ContactUsRequests.Single(c => c.Subject == subject).Message));
            using var hosts = new HttpClient();
            var mails = await hosts.GetFromJsonAsync<JsonElement[]>("http://127.0.0.1:5100/mail/messages?to=care@torrorex.local");
            Assert.Contains(mails, m => m.Str("subject").EndsWith(subject) && m.Str("body").Contains("Please call me"));
        }

        [Fact]
        public async Task A_sim_card_is_checked_against_the_line_the_billing_system_activated_it_on()
        {
            var (client, app) = await _api.Subscriber(paymentType: "Postpaid", primary: "POST_200");
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            await _api.Delivered(app, new { itemToBeDeliveredName = "ExtraSIM", msisdn = client.PhoneNumber, details = new { latitude = 24.7, longitude = 46.7 } });
            await ApiFixture.FreeNumber("Free");
            var iccId = await ApiFixture.Sim();
            var msisdn = (await app.PostAsJsonAsync("api/mobile/v1/user/activateExtraSim", new { iccId }).Json()).Str("msisdn");

            async Task<string> Check(string card, string number) =>
                await (await app.PostAsJsonAsync("api/mobile/v1/SimCard/validateSimCard", new { iccId = card, msisdn = number })).Content.ReadFromJsonAsync<string>();
            Assert.Equal(("Matched", "Mismatch", "NotFound"), (await Check(iccId, "966" + msisdn), await Check(iccId, client.PhoneNumber), await Check("1", msisdn)));
        }

        [Fact]
        public async Task Ad_network_callbacks_are_kept_and_listed_to_the_CMS_with_its_key()
        {
            var token = Guid.NewGuid().ToString("N")[..8];
            await _api.CreateClient().GetAsync($"api/mobile/v1/adjust/adjust-callback?eventToken={token}&activityKind=install&deviceId=d1").Json();

            var cms = await _api.SignIn();
            Assert.Equal("General.Unauthorized", await cms.PostAsJsonAsync("api/mobile/v1/adjust/events", new { eventToken = token }).Refused(401));
            cms.DefaultRequestHeaders.Add("X-Api-Key", "adjust-event-key");
            var stored = (await cms.PostAsJsonAsync("api/mobile/v1/adjust/events", new { eventToken = token }).Json()).Data().Single();
            Assert.Equal(("install", "d1"), (stored.Str("activityKind"), stored.Str("deviceId")));
            Assert.Contains("eventToken=" + token, stored.Str("data"));
        }

        [Fact]
        public async Task A_client_reads_the_commitment_of_its_number()
        {
            var (client, app) = await _api.NewClient("Arabic");
            await (await _api.SignIn()).PostAsJsonAsync("api/Commitment", new { msisdn = "966" + client.PhoneNumber, descriptionAr = "التزام الجهاز", startDate = DateTime.UtcNow.AddMonths(-2),
                endDate = DateTime.UtcNow.AddMonths(10).AddDays(1), monthlyAmount = 100, earlyTerminationFee = 400 }).Json();

            var commitment = await app.GetAsync("api/mobile/v1/commitment/Details").Json();
            Assert.Equal(("التزام الجهاز", 11, 400m), (commitment.Str("description"), commitment.Int("remainingMonths"), commitment.GetProperty("earlyTerminationFee").GetDecimal()));
            Assert.Equal("General.NotFound", await app.GetAsync($"api/mobile/v1/commitment/Details?msisdn={NewPhone()}").Refused());
        }

        [Fact]
        public async Task Registration_and_code_health_checks_count_from_the_data()
        {
            var before = await _api.HealthFigure("Registrations");
            var phones = new[] { NewPhone(), NewPhone() };
            foreach (var phoneNumber in phones)
                await Guest().PostAsJsonAsync("api/mobile/v1/huawei/utility/orderSummary", new { phoneNumber, itemToBeDeliveredName = "SimReplacement", itemToBeDeliveredUniqueId = "SIM_REPLACEMENT" }).Json();
            Assert.Equal(before + 2, await _api.HealthFigure("Registrations"));
            Assert.Equal(1, (await (await _api.SignIn()).GetAsync($"api/Client/totals?phoneNumber={phones[0]}").Json()).Int("count"));

            var report = await _api.CreateClient().GetFromJsonAsync<JsonElement>("api/HealthCheck");
            var results = report.GetProperty("results").EnumerateArray().Where(r => r.TryGetProperty("description", out _)).ToDictionary(r => r.Str("name"), r => r.Str("description"));
            Assert.StartsWith("OTP Requests Numbers: ", results["Otp Orders"]);
        }
    }
}
