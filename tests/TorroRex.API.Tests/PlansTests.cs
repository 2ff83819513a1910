using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Tests
{
    /// <summary>Plans: primary and secondary plans over the billing system's offerings, the app's catalogue, balance checks and retention offers.</summary>
    [Collection("Api")]
    public class PlansTests
    {
        private const string Plan = "api/mobile/v1/plan/";
        private readonly ApiFixture _api;

        public PlansTests(ApiFixture api)
        {
            _api = api;
        }

        private static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N")[..6];

        private async Task<JsonElement> PrimaryPlan(object plan) => await (await _api.SignIn()).PostAsJsonAsync("api/PrimaryPlan", plan).Json();

        private async Task<JsonElement> SecondaryPlan(object plan) => await (await _api.SignIn()).PostAsJsonAsync("api/SecondaryPlan", plan).Json();

        private static JsonElement Find(JsonElement plans, JsonElement plan) => plans.EnumerateArray().Single(p => p.Int("id") == plan.Int("id"));

        [Fact]
        public async Task The_portal_manages_primary_plans_over_the_billing_systems_primary_offerings()
        {
            var admin = await _api.SignIn();
            Assert.Contains((await admin.GetAsync("api/PrimaryPlan/offerings").Json()).Data(), o => o.Str("offeringId") == "POST_200" && o.Str("paymentType") == "Postpaid");
            var name = Unique("Postpaid");
            var plan = await admin.PostAsJsonAsync("api/PrimaryPlan", new { nameEn = name, offeringId = "POST_200", isActive = true }).Json();
            Assert.Equal(("PKG200", 200m, "Postpaid"), (plan.Str("packageId"), plan.GetProperty("price").GetDecimal(), plan.Str("paymentType")));
            Assert.Equal("Huawei.OfferingNotFound", await admin.PostAsJsonAsync("api/PrimaryPlan", new { nameEn = name, offeringId = "ADD_SOCIAL" }).Refused());

            await admin.PutAsJsonAsync("api/PrimaryPlan", new { id = plan.Int("id"), nameEn = name, offeringId = "POST_300", isActive = true }).Json();
            Assert.Equal(300m, (await admin.GetAsync($"api/PrimaryPlan/{plan.Int("id")}").Json()).GetProperty("price").GetDecimal());
            Assert.Equal(1, (await admin.GetAsync($"api/PrimaryPlan/totals?nameEn={name}").Json()).Int("count"));
            Assert.Equal(plan.Int("id"), (await admin.GetAsync($"api/PrimaryPlan?nameEn={name}").Json()).Data().Single().Int("id"));
            await admin.DeleteAsync($"api/PrimaryPlan/{plan.Int("id")}").Json();
            Assert.Equal(0, (await admin.GetAsync($"api/PrimaryPlan/totals?nameEn={name}").Json()).Int("count"));
        }

        [Fact]
        public async Task The_portal_manages_secondary_and_roaming_plans_and_imports_below_the_line_offers()
        {
            var admin = await _api.SignIn();
            Assert.Contains((await admin.GetAsync("api/SecondaryPlan/offerings").Json()).Data(), o => o.Str("offeringId") == "ADD_ROAM_GCC");
            var name = Unique("Roaming");
            var roaming = await admin.PostAsJsonAsync("api/SecondaryPlan", new { nameEn = name, offeringId = "ADD_ROAM_GCC", planType = "Roaming" }).Json();
            Assert.Equal(1, (await admin.GetAsync($"api/SecondaryPlan/roaming/totals?nameEn={name}").Json()).Int("count"));
            Assert.Equal("Roaming", (await admin.GetAsync($"api/SecondaryPlan/roaming/all?nameEn={name}").Json()).Data().Single().Str("planType"));
            await admin.PutAsJsonAsync("api/SecondaryPlan", new { id = roaming.Int("id"), nameEn = name, offeringId = "ADD_DATA_5GB", planType = "Data" }).Json();
            var updated = await admin.GetAsync($"api/SecondaryPlan/{roaming.Int("id")}").Json();
            Assert.Equal(("Data", "PKG300"), (updated.Str("planType"), updated.Str("packageId")));
            await admin.DeleteAsync($"api/SecondaryPlan/{roaming.Int("id")}").Json();
            Assert.Equal("General.NotFound", await admin.GetAsync($"api/SecondaryPlan/{roaming.Int("id")}").Refused());

            var (client, app) = await _api.Subscriber(balance: 40);
            var sheet = CatalogIITests.Workbook(new[] { "Msisdn", "OfferingId", "NameEn", "NameAr", "Price", "ExpiryDate" },
                new[] { "966" + client.PhoneNumber, "ADD_DATA_5GB", "Stay with 5 GB", "ابق مع 5 جيجا", "15", "2030-01-01" },
                new[] { client.PhoneNumber, "ADD_ROAM_GCC", "Stay and roam", "ابق وتجول", "45", "2030-01-01" });
            await admin.PostAsync("api/SecondaryPlan/ImportBTLOffersXLS", new MultipartFormDataContent { { sheet, "file", "offers.xlsx" } }).Json();
            Assert.Equal("Upload.InvalidFileFormat", await admin.PostAsync("api/SecondaryPlan/ImportBTLOffersXLS", new MultipartFormDataContent { { new StringContent("x"), "file", "offers.csv" } }).Refused());

            var offers = (await app.GetAsync(Plan + "retention-offers").Json()).EnumerateArray().ToList();
            Assert.Equal(new[] { "Stay with 5 GB", "Stay and roam" }, offers.Select(o => o.Str("name")));
            Assert.True((await app.GetAsync($"{Plan}CheckRetentionOfferBalance?retentionOfferId={offers[0].Int("id")}").Json()).GetProperty("isBalanceEnough").GetBoolean());
            Assert.Equal(5m, (await app.GetAsync($"{Plan}CheckRetentionOfferBalance?retentionOfferId={offers[1].Int("id")}").Json()).GetProperty("missingAmount").GetDecimal());
        }

        [Fact]
        public async Task The_app_browses_primary_plans_of_a_lines_payment_type_in_its_language()
        {
            var prepaid = await PrimaryPlan(new { nameEn = Unique("Plus"), nameAr = "بلس", descriptionAr = "باقة بلس", offeringId = "PRE_PLUS", isActive = true, isOnboarding = true });
            var postpaid = await PrimaryPlan(new { nameEn = Unique("Post"), nameAr = "آجل", offeringId = "POST_200", isActive = true });
            var blue = await PrimaryPlan(new { nameEn = Unique("Blue"), offeringId = "PRE_BASIC", isActive = true, isBlue = true });
            var arabic = _api.Anonymous("Arabic");
            Assert.Equal("بلس", Find((await arabic.GetAsync(Plan + "primary/all").Json()).GetProperty("plans"), prepaid).Str("name"));
            Assert.Contains((await arabic.GetAsync(Plan + "primary/blue").Json()).GetProperty("plans").EnumerateArray(), p => p.Int("id") == blue.Int("id"));

            var (client, app) = await _api.Subscriber();
            var mine = await app.GetAsync($"{Plan}primary/all?msisdn={client.PhoneNumber}").Json();
            Assert.Equal("PRE_BASIC", mine.Str("currentOfferingId"));
            Assert.DoesNotContain(mine.GetProperty("plans").EnumerateArray(), p => p.Int("id") == postpaid.Int("id"));
            Assert.Contains((await app.GetAsync($"{Plan}primary/GetPlansByPaymentType?msisdn={client.PhoneNumber}").Json()).GetProperty("plans").EnumerateArray(), p => p.Int("id") == postpaid.Int("id"));
            Assert.Contains((await arabic.PutAsJsonAsync(Plan + "primary/GetOnboardingPrimaryPlans", new { paymentType = "Prepaid" }).Json()).GetProperty("plans").EnumerateArray(), p => p.Int("id") == prepaid.Int("id"));
            app.DefaultRequestHeaders.Add("X-Language", "Arabic");
            var details = await app.GetAsync($"{Plan}primary/getPlanDetails?planId={prepaid.Int("id")}&promoCode=WELCOME").Json();
            Assert.Equal(("باقة بلس", "WELCOME"), (details.Str("description"), details.Str("promoCode")));
            Assert.Equal("بلس", (await arabic.GetAsync($"{Plan}primary/{prepaid.Int("id")}").Json()).Str("name"));
        }

        [Fact]
        public async Task The_app_browses_add_ons_roaming_plans_and_their_categories_with_the_offer_price_passed_on()
        {
            var category = await (await _api.SignIn()).PostAsJsonAsync("api/PlanCategory", new { nameEn = Unique("Social"), nameAr = "تواصل" }).Json();
            var addon = await SecondaryPlan(new { nameEn = Unique("Social"), nameAr = "تواصل", offeringId = "ADD_SOCIAL", planType = "Addon", planCategoryId = category.Int("id"), isActive = true, isOnboarding = true });
            var data = await SecondaryPlan(new { nameEn = Unique("Data"), offeringId = "ADD_DATA_5GB", planType = "Data", isActive = true });
            var roaming = await SecondaryPlan(new { nameEn = Unique("GCC"), offeringId = "ADD_ROAM_GCC", planType = "Roaming", isActive = true });
            var more = "<Supplementary><PurchasedOffering><OfferingId>ADD_SOCIAL</OfferingId></PurchasedOffering></Supplementary>";
            var (client, app) = await _api.Subscriber("Arabic", more: more);

            Assert.True(Find((await app.GetAsync($"{Plan}secondary/all?msisdn={client.PhoneNumber}").Json()).GetProperty("data"), addon).GetProperty("isPurchased").GetBoolean());
            var dataPlans = (await app.GetAsync($"{Plan}secondary/all?isDataPlan=true").Json()).Data().Select(p => p.Int("id")).ToList();
            Assert.True(dataPlans.Contains(data.Int("id")) && !dataPlans.Contains(addon.Int("id")));
            Assert.Contains((await app.GetAsync(Plan + "roaming/all").Json()).Data(), p => p.Int("id") == roaming.Int("id"));
            Assert.Contains((await app.GetAsync($"{Plan}categories?msisdn={client.PhoneNumber}").Json()).Data(), c => c.Int("id") == category.Int("id") && c.Str("name") == "تواصل");
            Assert.Contains((await app.GetAsync($"{Plan}secondary/getOnBoardingSecondaryPlans?paymentType=Prepaid").Json()).GetProperty("plans").EnumerateArray(), p => p.Int("id") == addon.Int("id"));

            var details = await app.GetAsync($"{Plan}secondary/getPlanDetails?planId={data.Int("id")}&promoCode=DATA10&discountOfferPrice=20").Json();
            Assert.Equal((20m, "DATA10"), (details.GetProperty("discountedPrice").GetDecimal(), details.Str("promoCode")));
            Assert.Equal("Data", (await app.GetAsync($"{Plan}secondary/{data.Int("id")}").Json()).Str("planType"));
        }

        [Fact]
        public async Task A_client_reads_the_plan_of_its_own_lines_only()
        {
            var (client, app) = await _api.Subscriber();
            var own = await app.GetAsync(Plan + "primary/getPlanSubscribtionDetails").Json();
            Assert.Equal((client.PhoneNumber, "PRE_BASIC"), (own.Str("msisdn"), own.Str("offeringId")));
            var (other, _) = await _api.Subscriber(primary: "PRE_PLUS");
            Assert.Equal("Client.InvalidClientMsisdn", await app.PostAsJsonAsync(Plan + "primary/getPlanSubscribtionDetails", new { msisdn = other.PhoneNumber }).Refused());
            _api.Db(db => db.ClientLines.Add(new Entities.Database.Models.ClientLine { ClientId = client.Id, Msisdn = other.PhoneNumber, IsActive = true }));
            Assert.Equal("PRE_PLUS", (await app.PostAsJsonAsync(Plan + "primary/getPlanSubscribtionDetails", new { msisdn = other.PhoneNumber }).Json()).Str("offeringId"));
        }

        [Fact]
        public async Task A_prepaid_line_needs_the_price_in_its_balance_and_a_postpaid_line_is_billed()
        {
            var (_, poor) = await _api.Subscriber(balance: 20);
            var check = await poor.GetAsync(Plan + "CheckClientBalance?offeringId=PRE_PLUS").Json();
            Assert.Equal((false, 80m), (check.GetProperty("isBalanceEnough").GetBoolean(), check.GetProperty("missingAmount").GetDecimal()));
            Assert.True((await poor.PostAsJsonAsync(Plan + "CheckClientBalance", new { isPrimaryPlan = false, offeringId = "ADD_DATA_5GB", discountedSecondaryPlanPrice = 15 }).Json())
                .GetProperty("isBalanceEnough").GetBoolean());
            var (rich, _) = await _api.Subscriber(balance: 500);
            Assert.True((await poor.GetAsync($"{Plan}CheckClientBalance?msisdn={rich.PhoneNumber}&offeringId=PRE_PLUS").Json()).GetProperty("isBalanceEnough").GetBoolean());
            var (_, billed) = await _api.Subscriber(paymentType: "Postpaid", primary: "POST_200", balance: 0);
            Assert.True((await billed.GetAsync(Plan + "CheckClientBalance?offeringId=POST_300").Json()).GetProperty("isBalanceEnough").GetBoolean());

            var change = await poor.GetAsync($"{Plan}changePaymentTypeOrderDetails?msisdn={rich.PhoneNumber}&offeringId=POST_200").Json();
            Assert.Equal(("Postpaid", 200m, true), (change.Str("toPaymentType"), change.GetProperty("fee").GetDecimal(), change.GetProperty("canChange").GetBoolean()));
            Assert.False(string.IsNullOrEmpty((await poor.GetAsync(Plan + "GetJuniorPopupInfo").Json()).Str("title")));
        }

        [Fact]
        public async Task The_nightly_jobs_take_changed_fees_from_the_billing_system()
        {
            var primary = await PrimaryPlan(new { nameEn = Unique("Plus"), offeringId = "PRE_PLUS", isActive = true });
            var secondary = await SecondaryPlan(new { nameEn = Unique("GCC"), offeringId = "ADD_ROAM_GCC", planType = "Roaming", isActive = true });
            using var hosts = new HttpClient();
            try
            {
                (await hosts.PutAsync(ApiFixture.Bss + "offerings/PRE_PLUS?fee=110", null)).EnsureSuccessStatusCode();
                (await hosts.PutAsync(ApiFixture.Bss + "offerings/ADD_ROAM_GCC?fee=65", null)).EnsureSuccessStatusCode();
                using var scope = _api.Services.CreateScope();
                await scope.ServiceProvider.GetRequiredService<IPrimaryPlanService>().RefreshPrimaryPlans();
                await scope.ServiceProvider.GetRequiredService<ISecondaryPlanService>().RefreshSecondaryPlans();
                Assert.Equal((110m, 65m), (_api.Db(db => db.PrimaryPlans.Find(primary.Int("id")).Price), _api.Db(db => db.SecondaryPlans.Find(secondary.Int("id")).Price)));
            }
            finally
            {
                await hosts.PutAsync(ApiFixture.Bss + "offerings/PRE_PLUS?fee=100", null);
                await hosts.PutAsync(ApiFixture.Bss + "offerings/ADD_ROAM_GCC?fee=60", null);
                using var scope = _api.Services.CreateScope();
                await scope.ServiceProvider.GetRequiredService<IPrimaryPlanService>().RefreshPrimaryPlans();
                await scope.ServiceProvider.GetRequiredService<ISecondaryPlanService>().RefreshSecondaryPlans();
            }
        }
    }
}
