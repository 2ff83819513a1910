using System.Net.Http.Json;
using System.Text.Json;
using ClosedXML.Excel;

namespace TorroRex.API.Tests
{
    /// <summary>Promotions: promo-code batches and pools, generated codes, the app's codes, promo offers, acquisition and referral codes.</summary>
    [Collection("Api")]
    public class PromotionsTests
    {
        private const string Admin = "api/admin/PromoCode/";
        private const string Codes = "api/mobile/v1/PromoCode/";
        private const string Offers = "api/mobile/v1/PromoOffers/";
        private const string Referral = "api/mobile/v1/ReferralCode/";
        private readonly ApiFixture _api;

        public PromotionsTests(ApiFixture api)
        {
            _api = api;
        }

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..5].ToUpperInvariant();

        private async Task<int> Plan(string offeringId = "PRE_PLUS", string planType = null)
        {
            var admin = await _api.SignIn();
            return planType == null
                ? (await admin.PostAsJsonAsync("api/PrimaryPlan", new { nameEn = Unique("Plan"), offeringId, isActive = true }).Json()).Int("id")
                : (await admin.PostAsJsonAsync("api/SecondaryPlan", new { nameEn = Unique("Plan"), offeringId, planType, isActive = true }).Json()).Int("id");
        }

        /// <summary>A batch with a discount on a plan and its generated codes, read back from the exported sheet.</summary>
        private async Task<(int Batch, List<string> Codes)> Batch(int planId, decimal discount = 25, string context = "Onboarding", int count = 2)
        {
            var admin = await _api.SignIn();
            var batch = (await admin.PostAsJsonAsync(Admin + "Batch", new { batchName = "Batch", prefix = Unique("P"), context }).Json()).Int("id");
            await admin.PostAsJsonAsync(Admin + "Batch/PlanDiscount", new { batchId = batch, planId, discountPercentage = discount }).Json();
            var file = await admin.PostAsJsonAsync(Admin + "Generate", new { batchId = batch, count });
            file.EnsureSuccessStatusCode();
            using var workbook = new XLWorkbook(await file.Content.ReadAsStreamAsync());
            return (batch, workbook.Worksheet("PromoCodes").RowsUsed().Skip(1).Select(r => r.Cell(1).GetString()).ToList());
        }

        private async Task<(Entities.Database.Models.Client Client, HttpClient App)> WithOrder()
        {
            var (client, app) = await _api.Subscriber();
            app.DefaultRequestHeaders.Add("X-DeviceType", "MobileApp");
            await app.PostAsJsonAsync("api/mobile/v1/delivery/createOrder", new { itemToBeDeliveredName = "SIM", msisdn = await ApiFixture.FreeNumber("Free"), numberTier = "Free",
                details = new { latitude = 24.7, longitude = 46.7 } }).Json();
            return (client, app);
        }

        [Fact]
        public async Task The_portal_manages_batches_their_plan_discounts_and_pools_with_their_plans()
        {
            var admin = await _api.SignIn();
            var (plan, other) = (await Plan(), await Plan("PRE_BASIC"));
            var batch = (await admin.PostAsJsonAsync(Admin + "Batch", new { batchName = "Spring", prefix = Unique("s"), context = "Onboarding" }).Json()).Int("id");
            Assert.Equal("Spring", (await admin.GetAsync($"{Admin}Batch/{batch}").Json()).Str("batchName"));
            var discounts = (await admin.PostAsJsonAsync(Admin + "Batch/PlanDiscounts", new[] { new { batchId = batch, planId = plan, discountPercentage = 10 }, new { batchId = batch, planId = other, discountPercentage = 20 } }).Json())
                .EnumerateArray().ToList();
            Assert.Equal("General.InvalidData", await admin.PostAsJsonAsync(Admin + "Batch/PlanDiscounts", Array.Empty<object>()).Refused());
            await admin.PutAsync($"{Admin}Batch/PlanDiscount/{discounts[0].Int("id")}?isActive=false", null).Json();
            await admin.DeleteAsync($"{Admin}Batch/PlanDiscount/{discounts[1].Int("id")}").Json();
            Assert.False((await admin.GetAsync($"{Admin}Batch/{batch}/PlanDiscounts").Json()).EnumerateArray().Single().GetProperty("isActive").GetBoolean());
            await admin.PutAsync($"{Admin}Batch/{batch}/Status?isActive=false", null).Json();
            Assert.DoesNotContain((await admin.GetAsync(Admin + "Batches/Active?pageSize=1000").Json()).EnumerateArray(), b => b.Int("id") == batch);
            Assert.Contains((await admin.GetAsync(Admin + "Batches?pageSize=1000").Json()).EnumerateArray(), b => b.Int("id") == batch);

            var code = Unique("POOL");
            var pool = (await admin.PostAsJsonAsync(Admin + "Pool", new { name = "Launch", code, context = "Onboarding", maxUses = 2 }).Json()).Int("id");
            Assert.Equal("General.AlreadyExists", await admin.PostAsJsonAsync(Admin + "Pool", new { name = "Again", code, maxUses = 1 }).Refused());
            await admin.PutAsJsonAsync($"{Admin}Pool/{pool}", new { name = "Launch 2", context = "Onboarding", maxUses = 3 }).Json();
            Assert.Equal(("Launch 2", 3), ((await admin.GetAsync($"{Admin}Pool/{pool}").Json()).Str("name"), (await admin.GetAsync($"{Admin}Pool/{pool}").Json()).Int("maxUses")));
            var poolPlans = (await admin.PostAsJsonAsync(Admin + "Pool/Plans", new[] { new { poolId = pool, planId = plan, discountPercentage = 15 } }).Json()).EnumerateArray().ToList();
            await admin.PostAsJsonAsync(Admin + "Pool/Plan", new { poolId = pool, planId = other, discountPercentage = 5 }).Json();
            await admin.PutAsync($"{Admin}Pool/Plan/{poolPlans[0].Int("id")}/Status?isActive=false", null).Json();
            await admin.DeleteAsync($"{Admin}Pool/Plan/{poolPlans[0].Int("id")}").Json();
            Assert.Equal(other, (await admin.GetAsync($"{Admin}Pool/{pool}/Plans").Json()).EnumerateArray().Single().Int("planId"));
            Assert.Contains((await admin.GetAsync(Admin + "Pools/Active?pageSize=1000").Json()).EnumerateArray(), p => p.Int("id") == pool);
            Assert.Contains((await admin.GetAsync(Admin + "Pools?pageSize=1000").Json()).EnumerateArray(), p => p.Int("id") == pool);
        }

        [Fact]
        public async Task Generated_codes_are_exported_saved_and_valid_only_for_their_context_while_the_batch_is_active()
        {
            var (batch, codes) = await Batch(await Plan(), count: 5);
            Assert.Equal(5, codes.Distinct().Count());
            var anonymous = _api.CreateClient();
            Assert.True((await anonymous.GetAsync($"{Admin}Validate?code={codes[0]}&context=Onboarding").Json()).GetProperty("isValid").GetBoolean());
            Assert.False((await anonymous.GetAsync($"{Admin}Validate?code={codes[0]}&context=Addon").Json()).GetProperty("isValid").GetBoolean());
            Assert.Contains(codes[0][..6], (await anonymous.GetAsync(Admin + "Prefixes").Json()).EnumerateArray().Select(p => p.GetString()));

            var admin = await _api.SignIn();
            await admin.PutAsync($"{Admin}Batch/{batch}/Status?isActive=false", null).Json();
            Assert.False((await anonymous.GetAsync($"{Admin}Validate?code={codes[0]}&context=Onboarding").Json()).GetProperty("isValid").GetBoolean());
            Assert.Equal("PromoCode.BatchInactive", await admin.PostAsJsonAsync(Admin + "Generate", new { batchId = batch, count = 1 }).Refused());
        }

        [Fact]
        public async Task A_client_applies_cancels_and_redeems_a_code_and_a_used_code_is_refused()
        {
            var plan = await Plan();
            var (_, codes) = await Batch(plan);
            var (_, app) = await _api.Subscriber();
            var (_, other) = await _api.Subscriber();
            Assert.True((await app.GetAsync($"{Codes}Validate?code={codes[0]}&context=Onboarding").Json()).GetProperty("isValid").GetBoolean());
            Assert.Equal("PromoCode.NotApplicable", await app.PostAsJsonAsync(Codes + "Apply", new { code = codes[0], planId = await Plan("PRE_BASIC") }).Refused());
            Assert.Equal(75m, (await app.PostAsJsonAsync(Codes + "Apply", new { code = codes[0], planId = plan }).Json()).GetProperty("priceToPay").GetDecimal());
            Assert.Equal(75m, (await app.GetAsync($"api/mobile/v1/plan/primary/getPlanDetails?planId={plan}&promoCode={codes[1]}").Json()).GetProperty("discountedPrice").GetDecimal());
            Assert.Equal("PromoCode.Used", await other.PostAsJsonAsync(Codes + "Apply", new { code = codes[0], planId = plan }).Refused());
            Assert.Equal(100m, (await app.PostAsJsonAsync(Codes + "Cancel", new { code = codes[0] }).Json()).GetProperty("priceToPay").GetDecimal());

            await other.PostAsJsonAsync(Codes + "Apply", new { code = codes[0], planId = plan }).Json();
            await other.PostAsJsonAsync(Codes + "Redeem", new { code = codes[0] }).Json();
            Assert.Equal("PromoCode.Used", await other.PostAsJsonAsync(Codes + "Apply", new { code = codes[0], planId = plan }).Refused());
            await app.PostAsJsonAsync(Codes + "Apply", new { code = codes[1], planId = plan }).Json();
            Assert.Equal("General.NotFound", await other.PostAsJsonAsync(Codes + "Delete", new { code = codes[1] }).Refused());
            await app.PostAsJsonAsync(Codes + "Delete", new { code = codes[1] }).Json();
            Assert.Equal("PromoCode.Used", await app.PostAsJsonAsync(Codes + "Apply", new { code = codes[1], planId = plan }).Refused());
        }

        [Fact]
        public async Task A_promotion_is_applied_by_its_code_and_redeemed_once_as_a_free_add_on()
        {
            var code = Unique("PROMO");
            await (await _api.SignIn()).PostAsJsonAsync("api/Promotion/AddPromotions", new { code, offeringId = "ADD_ROAM_GCC", nameEn = "Free roaming", nameAr = "تجوال مجاني",
                startDate = DateTime.UtcNow.AddDays(-1), endDate = DateTime.UtcNow.AddDays(7) }).Json();
            var (client, app) = await _api.Subscriber(balance: 0);
            var applied = await app.PostAsJsonAsync(Offers + "ApplyPromoCode", new { code = code.ToLower() }).Json();
            Assert.Equal(("Free roaming", "Applied"), (applied.GetProperty("offers").EnumerateArray().Single().Str("name"), applied.GetProperty("offers").EnumerateArray().Single().Str("status")));
            await app.PostAsJsonAsync(Offers + "RedeemCode", new { code }).Json();
            Assert.Equal("Redeemed", (await app.GetAsync(Offers + "OffersList").Json()).GetProperty("offers").EnumerateArray().Single().Str("status"));
            Assert.Contains((await app.GetAsync("api/mobile/v1/huawei/offering/purchasedSupplementaryOfferings").Json()).EnumerateArray(), o => o.Str("offeringId") == "ADD_ROAM_GCC");
            Assert.Equal("PromoCode.Used", await app.PostAsJsonAsync(Offers + "ApplyPromoCode", new { code }).Refused());
            Assert.Equal("PromoCode.Invalid", await app.PostAsJsonAsync(Offers + "ApplyPromoCode", new { code = "NOPE" }).Refused());
        }

        [Fact]
        public async Task Codes_on_an_order_go_to_referral_by_their_prefix_and_to_acquisition_otherwise()
        {
            var (code, referralLike) = (Unique("ACQ"), Unique("REF"));
            var sheet = CatalogIITests.Workbook(new[] { "Code", "Prefix", "DiscountAmount" }, new[] { code, "ACQ", "20" }, new[] { referralLike, "REF", "20" });
            Assert.Equal("General.Unauthorized", await _api.CreateClient().PostAsync(Offers + "AddPromoCodes", new MultipartFormDataContent { { sheet, "file", "codes.xlsx" } }).Refused(401));
            var added = await (await _api.SignIn()).PostAsync(Offers + "AddPromoCodes", new MultipartFormDataContent { { sheet, "file", "codes.xlsx" } }).Json();
            Assert.Equal(new[] { code, referralLike }, added.EnumerateArray().Select(c => c.GetString()));
            Assert.Contains("ACQ", (await _api.CreateClient().GetAsync(Offers + "AvailablePrefixes").Json()).EnumerateArray().Select(p => p.GetString()));

            var (buyer, app) = await WithOrder();
            var acquisition = await app.PostAsJsonAsync(Offers + "ApplyCode", new { code }).Json();
            Assert.Equal((26m, 46m), (acquisition.GetProperty("priceToPay").GetDecimal(), acquisition.GetProperty("totals").GetDecimal()));
            Assert.Equal(46m, (await app.PostAsJsonAsync(Offers + "CancelCode", new { code }).Json()).GetProperty("priceToPay").GetDecimal());
            Assert.Equal(26m, (await app.PostAsJsonAsync(Offers + "ApplyAcquisitionPromoCode", new { code }).Json()).GetProperty("priceToPay").GetDecimal());
            _api.Db(db => db.OtoOrders.Single(o => o.ClientId == buyer.Id).IsPaid = true);
            Assert.Equal("PromoCode.NoOpenOrder", await app.PostAsJsonAsync(Offers + "CancelCode", new { code }).Refused());
            var (_, other) = await WithOrder();
            Assert.Equal("PromoCode.Used", await other.PostAsJsonAsync(Offers + "ApplyCode", new { code }).Refused());
            Assert.Equal("PromoCode.Invalid", await other.PostAsJsonAsync(Offers + "ApplyCode", new { code = referralLike }).Refused());
            Assert.Equal(26m, (await other.PostAsJsonAsync(Offers + "ApplyAcquisitionPromoCode", new { code = referralLike }).Json()).GetProperty("priceToPay").GetDecimal());
        }

        [Fact]
        public async Task A_clients_referral_code_used_by_another_shows_among_its_members()
        {
            var (referrer, app) = await _api.Subscriber();
            var eligibility = await app.GetAsync($"{Referral}ReferrEligibility?Msisdn={referrer.PhoneNumber}").Json();
            Assert.True(eligibility.GetProperty("isEligible").GetBoolean());
            var code = await app.GetStringAsync($"{Referral}GetReferalCode?Msisdn={referrer.PhoneNumber}");
            Assert.Equal(eligibility.Str("code"), code);
            Assert.StartsWith("REF", code);
            Assert.Equal("PromoCode.Invalid", await app.PostAsJsonAsync(Referral + "ApplyReferralCode", new { code }).Refused());

            var (friend, friendApp) = await WithOrder();
            Assert.Equal(36m, (await friendApp.PostAsJsonAsync(Referral + "ApplyReferralCode", new { code }).Json()).GetProperty("priceToPay").GetDecimal());
            var members = await app.GetAsync(Referral + "MembersDetails").Json();
            Assert.Equal((friend.PhoneNumber, 10m), (members.GetProperty("members").EnumerateArray().Single().Str("msisdn"), members.GetProperty("rewards").GetDecimal()));
            Assert.Equal(10m, (await app.GetAsync(Referral + "GetTerms").Json()).GetProperty("discountAmount").GetDecimal());

            var number = referrer.PhoneNumber;
            var sheet = CatalogIITests.Workbook(new[] { "Msisdn", "Code" }, new[] { number, "REF" + number }, new[] { number, "BAD1" });
            Assert.Equal("General.Unauthorized", await app.PostAsync(Referral, new MultipartFormDataContent { { sheet, "file", "referrals.xlsx" } }).Refused(401));
            var upload = (await (await _api.SignIn()).PostAsync(Referral, new MultipartFormDataContent { { sheet, "file", "referrals.xlsx" } }).Json()).EnumerateArray()
                .Select(p => p.GetProperty("value").GetString()).ToList();
            Assert.Equal(new[] { "REF" + number, "Refused" }, upload);
            Assert.Equal("REF" + number, await app.GetStringAsync($"{Referral}GetReferalCode?Msisdn={number}"));
            Assert.Equal("Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo", await friendApp.GetAsync($"{Referral}GetReferalCode?Msisdn={number}").Refused());
        }
    }
}
