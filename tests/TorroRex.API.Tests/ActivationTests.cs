using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Entities.Database.Models;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Tests
{
    /// <summary>Activation: eligibility, the line registry, identity confirmation, Absher, the IAM token and SIM activations.</summary>
    [Collection("Api")]
    public class ActivationTests
    {
        private const string Individual = "api/mobile/v1/individual/";
        private const string User = "api/mobile/v1/user/";
        private readonly ApiFixture _api;

        public ActivationTests(ApiFixture api)
        {
            _api = api;
        }

        private async Task<(Client Client, HttpClient App)> Client()
        {
            var (client, app) = await _api.Subscriber();
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            return (client, app);
        }

        [Fact]
        public async Task A_person_is_eligible_below_the_most_lines_and_a_clients_number_is_verified_against_its_national_id()
        {
            var (client, app) = await Client();
            var idNumber = await ApiFixture.Person(client.PhoneNumber);
            Assert.True((await app.PostAsJsonAsync("api/mobile/v1/eligibility/check", new { idNumber }).Json()).GetProperty("isEligible").GetBoolean());
            var full = await ApiFixture.Person("590000001", "590000002", "590000003", "590000004");
            Assert.Equal("Semati.NotEligible", await app.PostAsJsonAsync("api/mobile/v1/eligibility/check", new { idNumber = full }).Refused());

            Assert.False((await app.GetAsync("api/mobile/v1/eligibility/mobileVerify").Json()).GetProperty("isVerified").GetBoolean());
            Assert.Equal("Activation.NationalIdMismatch", await app.PostAsJsonAsync(User + "changeNationality", new { nationalId = full }).Refused());
            await app.PostAsJsonAsync(User + "changeNationality", new { nationalId = idNumber }).Json();
            Assert.True((await app.GetAsync("api/mobile/v1/eligibility/mobileVerify").Json()).GetProperty("isVerified").GetBoolean());
        }

        [Fact]
        public async Task A_new_number_then_its_SIM_card_are_registered_to_a_person()
        {
            var (_, app) = await Client();
            var idNumber = await ApiFixture.Person();
            var number = await ApiFixture.FreeNumber();
            Assert.Equal(1, (await app.PostAsJsonAsync(Individual + "mobileNumber", new { idNumber, msisdn = number }).Json()).Int("lines"));
            await app.PostAsJsonAsync(Individual + "sim", new { idNumber, msisdn = number, iccId = await ApiFixture.Sim() }).Json();
            Assert.Equal("Semati.NumberNotRegistered", await app.PostAsJsonAsync(Individual + "sim", new { idNumber, msisdn = await ApiFixture.FreeNumber(), iccId = await ApiFixture.Sim() }).Refused());
        }

        [Fact]
        public async Task A_client_confirms_its_identity_and_activates_its_delivered_SIM_once()
        {
            var (client, app) = await Client();
            var iccId = await ApiFixture.Sim();
            Assert.Equal("Activation.IdentityNotVerified", await app.PostAsJsonAsync(User + "activate-sim", new { iccId }).Refused());
            var idNumber = await ApiFixture.Person();
            var transId = await _api.Confirm(app, idNumber);
            Assert.Equal("Completed", (await app.PostAsJsonAsync(Individual + "CheckActivationStatus", new { transId }).Json()).Str("status"));
            Assert.Equal(1, _api.Db(db => db.SematiTokens.Count(t => t.TransactionId == transId)));
            Assert.Equal("Activation.NoOrderToActivate", await app.PostAsJsonAsync(User + "activate-sim", new { iccId }).Refused());

            var number = await ApiFixture.FreeNumber("Free");
            await _api.Delivered(app, new { itemToBeDeliveredName = "SIM", msisdn = number, numberTier = "Free", details = new { latitude = 24.7, longitude = 46.7 } });
            var activated = await app.PostAsJsonAsync(User + "activate-sim", new { iccId }).Json();
            Assert.Equal((true, number), (activated.GetProperty("activationSuccessfull").GetBoolean(), activated.Str("msisdn")));
            Assert.Equal("PRE_BASIC", (await app.GetAsync($"api/mobile/v1/huawei/offering/purchasedPrimaryOffering?phoneNumber={number}").Json()).Str("offeringId"));
            Assert.Equal(idNumber, _api.Db(db => db.Clients.Find(client.Id).NationalId));

            await _api.Delivered(app, new { itemToBeDeliveredName = "SIM", msisdn = await ApiFixture.FreeNumber("Free"), numberTier = "Free", details = new { latitude = 24.7, longitude = 46.7 } });
            var again = await app.PostAsJsonAsync(User + "activate-sim", new { iccId });
            Assert.Equal(HttpStatusCode.BadRequest, again.StatusCode);
            Assert.Equal("Huawei.SimInUse", (await again.Content.ReadFromJsonAsync<JsonElement>()).Str("code"));
        }

        [Fact]
        public async Task A_rejected_identity_confirmation_lets_no_SIM_be_activated()
        {
            var (_, app) = await Client();
            var transId = await _api.Confirm(app, await ApiFixture.Person(), "reject");
            Assert.Equal("Rejected", (await app.PostAsJsonAsync(Individual + "CheckActivationStatus", new { transId }).Json()).Str("status"));
            Assert.Equal("Activation.IdentityNotVerified", await app.PostAsJsonAsync(User + "activate-sim", new { iccId = await ApiFixture.Sim() }).Refused());
            (await _api.CreateClient().PostAsJsonAsync(Individual + "LogCallback", new { response = "logged" })).EnsureSuccessStatusCode();
        }

        [Fact]
        public async Task Absher_verifies_a_clients_id_through_to_the_citizens_answer()
        {
            var (_, app) = await Client();
            Assert.NotNull((await app.PostAsync("api/mobile/v1/absher/GenerateToken", null).Json()).Str("accessToken"));
            var requestId = (await app.PostAsJsonAsync("api/mobile/v1/absher/CreateVerficationRequest", new { idNumber = "1000000001" }).Json()).Str("requestId");
            Assert.Equal("Pending", (await app.PostAsJsonAsync("api/mobile/v1/absher/InitiateActivationRequest", new { requestId }).Json()).Str("status"));
            Assert.Equal("Absher.InvalidStatus", await app.PostAsJsonAsync("api/mobile/v1/absher/InitiateActivationRequest", new { requestId }).Refused());
            using (var hosts = new HttpClient())
                (await hosts.PostAsync($"http://127.0.0.1:5100/absher/verifications/{requestId}/approve", null)).EnsureSuccessStatusCode();
            Assert.Equal("Approved", (await app.PostAsJsonAsync("api/mobile/v1/absher/CheckActivationStatus", new { requestId }).Json()).Str("status"));
        }

        [Fact]
        public async Task The_fake_IAM_endpoint_answers_a_token_request_with_a_bearer_token()
        {
            var token = await _api.CreateClient().PostAsync("api/mobile/v1/fakeIam/idhub/oidc/v1/token",
                new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "client_credentials", ["client_id"] = "any" })).Json();
            Assert.Equal(("Bearer", 300), (token.Str("token_type"), token.Int("expires_in")));
        }

        [Fact]
        public async Task Extra_SIMs_are_retried_by_the_job_and_replacement_SIMs_are_activated_on_the_clients_line()
        {
            var (client, app) = await _api.Subscriber(paymentType: "Postpaid", primary: "POST_200");
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            var details = new { latitude = 24.7, longitude = 46.7 };
            await _api.Delivered(app, new { itemToBeDeliveredName = "ExtraSIM", msisdn = client.PhoneNumber, details });
            var failed = await app.PostAsJsonAsync(User + "activateExtraSim", new { iccId = "8996600000000000000" });
            Assert.Equal(HttpStatusCode.BadRequest, failed.StatusCode);
            var activation = _api.Db(db => db.ExtraSimActivations.Single(a => a.ClientId == client.Id));
            _api.Db(db => db.ExtraSimActivations.Find(activation.Id).IccId = ApiFixture.Sim().Result);
            await ApiFixture.FreeNumber("Free");
            using (var scope = _api.Services.CreateScope())
                await scope.ServiceProvider.GetRequiredService<IOnboardingService>().RetryExtraSimActivation();
            var extra = _api.Db(db => db.ExtraSimActivations.Find(activation.Id));
            Assert.Equal((Entities.Enums.QueueStatus.Done, 1), (extra.Status, extra.Retries));
            Assert.True(_api.Db(db => db.ClientLines.Any(l => l.ClientId == client.Id && l.Type == Entities.Enums.LineType.ExtraSim && l.Msisdn == extra.Msisdn && l.PaymentType == Entities.Enums.PaymentType.Postpaid)));

            var replacement = await _api.Delivered(app, new { itemToBeDeliveredName = "SimReplacement", msisdn = client.PhoneNumber, details });
            Assert.Equal(client.PhoneNumber, (await app.PostAsJsonAsync(User + "activateSimReplacement", new { orderId = replacement.Str("orderId"), iccId = await ApiFixture.Sim() }).Json()).Str("msisdn"));
        }

        [Fact]
        public async Task The_activations_health_check_counts_recent_identity_confirmations()
        {
            var (_, app) = await Client();
            await app.PostAsJsonAsync(Individual + "InitiateActivationProcess", new { idNumber = await ApiFixture.Person() }).Json();
            var results = (await _api.CreateClient().GetFromJsonAsync<JsonElement>("api/HealthCheck")).GetProperty("results").EnumerateArray().ToDictionary(r => r.Str("name"));
            Assert.True(int.Parse(results["Activations"].GetProperty("data").GetProperty("data").GetString()) >= 1);
            Assert.Equal("Healthy", results["Semati service"].Str("status"));
        }
    }
}
