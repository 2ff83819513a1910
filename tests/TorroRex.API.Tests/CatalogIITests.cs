using System.Net.Http.Json;
using ClosedXML.Excel;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.API.Tests
{
    /// <summary>Catalog II: stores, tags, plans' tags and categories, denominations, roaming, blacklist, mappings, value-added, interests, offers, commitments.</summary>
    [Collection("Api")]
    public class CatalogIITests
    {
        private readonly ApiFixture _api;

        public CatalogIITests(ApiFixture api)
        {
            _api = api;
        }

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8];

        private HttpClient Guest(string language) => _api.WithSession(new SessionToken { Type = SessionTokenType.MobileApp, IsGuest = true }, language);

        internal static ByteArrayContent Workbook(params string[][] rows)
        {
            using var workbook = new XLWorkbook();
            var sheet = workbook.Worksheets.Add("Import file");
            for (var r = 0; r < rows.Length; r++)
                for (var c = 0; c < rows[r].Length; c++)
                    sheet.Cell(r + 1, c + 1).Value = rows[r][c];
            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return new ByteArrayContent(stream.ToArray());
        }

        [Fact]
        public async Task Stores_are_managed_imported_and_listed_nearest_first_for_the_app()
        {
            var admin = await _api.SignIn();
            var city = Unique("City");
            var type = await admin.PostAsJsonAsync("api/StoreType", new { nameEn = "Branch", nameAr = "فرع" }).Json();
            var store = await admin.PostAsJsonAsync("api/Store", new { nameEn = "Far", nameAr = "بعيد", storeTypeId = type.Int("id"), city, region = "North", latitude = 28.0, longitude = 46.0 }).Json();
            await admin.PutAsJsonAsync("api/Store", new { id = store.Int("id"), nameEn = "Far", nameAr = "بعيد", storeTypeId = type.Int("id"), city, latitude = 28.0, longitude = 46.0, coverImage = "cover.png" }).Json();
            Assert.Equal("cover.png", (await admin.GetAsync($"api/Store/{store.Int("id")}").Json()).Str("coverImage"));

            var sheet = Workbook(new[] { "NameEn", "NameAr", "City", "Latitude", "Longitude" }, new[] { "Near", "قريب", city, "24.7", "46.7" }, new[] { "Middle", "وسط", city, "26", "46.5" });
            await admin.PostAsync("api/Store/import", new MultipartFormDataContent { { sheet, "file", "stores.xlsx" } }).Json();
            Assert.Equal(3, (await admin.GetAsync($"api/Store/totals?city={city}").Json()).Int("count"));
            Assert.Contains(city, (await admin.GetAsync("api/Store/cities").Json()).Data().Select(c => c.GetString()));

            var nearest = await Guest("Arabic").GetAsync($"api/mobile/v1/store?city={city}&latitude=24.6&longitude=46.6").Json();
            Assert.Equal(new[] { "قريب", "وسط", "بعيد" }, nearest.Data().Select(s => s.Str("name")));
            await admin.DeleteAsync($"api/Store/{store.Int("id")}").Json();
            Assert.Equal(2, (await admin.GetAsync($"api/Store/totals?city={city}").Json()).Int("count"));
        }

        [Fact]
        public async Task Store_import_refuses_other_files_and_bad_sheets()
        {
            var admin = await _api.SignIn();
            var text = new MultipartFormDataContent { { new StringContent("NameEn\nShop"), "file", "stores.txt" } };
            Assert.Equal("Upload.XlxsFileExtentionError", await admin.PostAsync("api/Store/import", text).Refused());
            var fake = new MultipartFormDataContent { { new StringContent("not a workbook"), "file", "stores.xlsx" } };
            Assert.Equal("Upload.InvalidFileFormat", await admin.PostAsync("api/Store/import", fake).Refused());
            var nameless = Workbook(new[] { "NameEn", "City" }, new[] { "", "Nowhere" });
            Assert.Equal("Upload.InvalidFileFormat", await admin.PostAsync("api/Store/import", new MultipartFormDataContent { { nameless, "file", "stores.xlsx" } }).Refused());
        }

        [Fact]
        public async Task Tags_are_reordered_and_counted_by_group_and_plan_tags_and_categories_are_managed()
        {
            var admin = await _api.SignIn();
            var group = Unique("Group");
            var first = await admin.PostAsJsonAsync("api/Tag", new { nameEn = "First", group, position = 1 }).Json();
            var second = await admin.PostAsJsonAsync("api/Tag", new { nameEn = "Second", group, position = 2 }).Json();

            var reordered = await admin.PutAsJsonAsync("api/Tag", new[] { new { id = first.Int("id"), position = 2 }, new { id = second.Int("id"), position = 1 } }).Json();
            Assert.Equal(new[] { "Second", "First" }, reordered.EnumerateArray().Select(t => t.Str("nameEn")));
            Assert.Equal(new[] { "Second", "First" }, (await admin.GetAsync($"api/Tag?group={group}").Json()).EnumerateArray().Select(t => t.Str("nameEn")));
            Assert.Equal(2, (await admin.GetAsync($"api/Tag/totals?group={group}").Json()).EnumerateArray().Single().Int("count"));
            var edited = await admin.PutAsJsonAsync($"api/Tag/{first.Int("id")}", new { nameEn = "Renamed", group, position = 2 }).Json();
            Assert.Equal(("Renamed", first.GetProperty("createdBy").GetInt32()), (edited.Str("nameEn"), edited.GetProperty("createdBy").GetInt32()));

            var tag = await admin.PostAsJsonAsync("api/PlanTag", new { nameEn = Unique("Hot"), color = "#f00" }).Json();
            var category = await admin.PostAsJsonAsync("api/PlanCategory", new { nameEn = Unique("Prepaid") }).Json();
            Assert.Equal("#f00", (await admin.GetAsync($"api/PlanTag/{tag.Int("id")}").Json()).Str("color"));
            Assert.Equal(1, (await admin.GetAsync($"api/PlanCategory/totals?nameEn={category.Str("nameEn")}").Json()).Int("count"));
        }

        [Fact]
        public async Task Denominations_are_read_by_the_app_in_its_language()
        {
            var admin = await _api.SignIn();
            var amount = Random.Shared.Next(1000, 9000);
            var created = await admin.PostAsJsonAsync("api/RechargeDenomination", new { amount, labelEn = $"{amount} SAR", labelAr = $"{amount} ريال", isActive = true }).Json();
            Assert.Equal("General.InvalidRequest", await admin.PostAsJsonAsync("api/RechargeDenomination", new { amount = 0 }).Refused());

            Assert.Contains((await Guest("Arabic").GetAsync("api/mobile/v1/rechargeDenomination").Json()).Data(), d => d.Str("label") == $"{amount} ريال");
            await admin.PutAsJsonAsync("api/RechargeDenomination", new { id = created.Int("id"), amount, isActive = false }).Json();
            Assert.DoesNotContain((await Guest("English").GetAsync("api/mobile/v1/rechargeDenomination").Json()).Data(), d => d.Int("id") == created.Int("id"));
            Assert.Equal(new[] { 5m, 10m, 20m, 50m, 100m }, (await Guest("English").GetAsync("api/mobile/v1/transferDenomination").Json()).Data().Select(d => d.GetProperty("amount").GetDecimal()));
        }

        [Fact]
        public async Task Roaming_tariffs_and_details_are_managed_and_read_by_the_app()
        {
            var admin = await _api.SignIn();
            var country = await admin.PostAsJsonAsync("api/Country", new { code = Unique("")[..3], nameEn = "Bahrain", nameAr = "البحرين" }).Json();
            var tariff = await admin.PostAsJsonAsync("api/RoamingTariff", new { countryId = country.Int("id"), zone = "Gulf", dataRate = 0.5 }).Json();
            Assert.Equal("Bahrain", tariff.Str("countryNameEn"));
            await admin.PutAsJsonAsync("api/RoamingTariff", new { id = tariff.Int("id"), countryId = country.Int("id"), zone = "GCC", dataRate = 0.25 }).Json();

            var arabic = await Guest("Arabic").GetAsync("api/mobile/v1/roamingTariff").Json();
            Assert.Equal(0.25m, arabic.Data().Single(t => t.Str("countryCode") == country.Str("code")).GetProperty("dataRate").GetDecimal());
            Assert.Contains(arabic.Data(), t => t.Str("country") == "البحرين");

            await admin.PostAsJsonAsync("api/RoamingDetails", new { titleEn = "Roaming abroad", titleAr = "التجوال الدولي" }).Json();
            Assert.Equal("Roaming abroad", (await admin.GetAsync("api/RoamingDetails").Json()).Str("titleEn"));
            Assert.Equal("التجوال الدولي", (await _api.Anonymous("Arabic").GetAsync("api/mobile/v1/roamingDetails").Json()).Str("title"));
            await admin.DeleteAsync($"api/RoamingTariff/{tariff.Int("id")}").Json();
        }

        [Fact]
        public async Task A_national_id_is_blacklisted_once_until_it_is_removed()
        {
            var admin = await _api.SignIn();
            var nationalId = Random.Shared.NextInt64(1_000_000_000, 2_000_000_000).ToString();
            Assert.False(await admin.GetFromJsonAsync<bool>($"api/BlacklistedNationalID/IsBlackListed/{nationalId}"));

            var entry = await admin.PostAsJsonAsync("api/BlacklistedNationalID", new { nationalId, reason = "fraud" }).Json();
            Assert.True(await admin.GetFromJsonAsync<bool>($"api/BlacklistedNationalID/IsBlackListed/{nationalId}"));
            Assert.Equal("General.AlreadyExists", await admin.PostAsJsonAsync("api/BlacklistedNationalID", new { nationalId }).Refused());
            Assert.Equal("fraud", (await admin.GetAsync($"api/BlacklistedNationalID/GetByNationalId/{nationalId}").Json()).Str("reason"));
            Assert.Contains((await admin.GetAsync("api/BlacklistedNationalID/all").Json()).Data(), b => b.Str("nationalId") == nationalId);

            await admin.DeleteAsync($"api/BlacklistedNationalID/{entry.Int("id")}").Json();
            Assert.False(await admin.GetFromJsonAsync<bool>($"api/BlacklistedNationalID/IsBlackListed/{nationalId}"));
        }

        [Fact]
        public async Task Number_category_mappings_are_managed()
        {
            var admin = await _api.SignIn();
            var code = Unique("CAT");
            await admin.PostAsJsonAsync("api/Mapping/numberCategory", new { categoryCode = code, tier = "Gold", price = 300 }).Json();
            var mapping = (await admin.GetAsync($"api/Mapping/numberCategory?categoryCode={code}").Json()).Data().Single();
            await admin.PutAsJsonAsync("api/Mapping/numberCategory", new { id = mapping.Int("id"), categoryCode = code, tier = "Platinum", price = 900 }).Json();

            Assert.Equal("Platinum", (await admin.GetAsync($"api/Mapping/numberCategory/{mapping.Int("id")}").Json()).Str("tier"));
            Assert.Equal(1, (await admin.GetAsync($"api/Mapping/numberCategory/totals?categoryCode={code}&tier=Platinum").Json()).Int("count"));
            await admin.DeleteAsync($"api/Mapping/numberCategory/{mapping.Int("id")}").Json();
        }

        [Fact]
        public async Task Value_added_services_are_one_per_type_and_read_by_type()
        {
            var admin = await _api.SignIn();
            var existing = (await admin.GetAsync("api/ValueAdded?type=g").Json()).Data().SingleOrDefault();
            if (existing.ValueKind != System.Text.Json.JsonValueKind.Undefined)
                await admin.DeleteAsync($"api/ValueAdded?Id={existing.Int("id")}").Json();

            var created = await admin.PostAsJsonAsync("api/ValueAdded", new { type = "g", nameEn = "Mgzon", url = "http://127.0.0.1/mgzon" }).Json();
            Assert.Equal("General.AlreadyExists", await admin.PostAsJsonAsync("api/ValueAdded", new { type = "g", nameEn = "Again" }).Refused());
            Assert.Equal(new[] { "m", "g" }, await admin.GetFromJsonAsync<string[]>("api/ValueAdded/GetValueAddedTypes"));
            Assert.Equal("Mgzon", (await _api.CreateClient().GetAsync("api/ValueAdded/getValueAdded?serviceType=g").Json()).Str("nameEn"));
            Assert.Equal(created.Int("id"), (await _api.CreateClient().GetAsync("api/mobile/v1/ValueAdded/getValueAdded?serviceType=g").Json()).Int("id"));
        }

        [Fact]
        public async Task Interests_are_managed_exported_and_chosen_by_clients()
        {
            var admin = await _api.SignIn();
            var name = Unique("Sport");
            var sport = await admin.PostAsJsonAsync("api/Interest", new { nameEn = name, nameAr = "رياضة" }).Json();
            var music = await admin.PostAsJsonAsync("api/Interest", new { nameEn = name + "Music", nameAr = "موسيقى" }).Json();
            await admin.PutAsJsonAsync($"api/Interest/{music.Int("id")}", new { nameEn = name + "Songs", nameAr = "أغاني" }).Json();
            var client = _api.Db(db => db.Clients.Add(new Client { Guid = Guid.NewGuid(), FirstName = "Nora", PhoneNumber = "966500000002", RegistrationDate = DateTime.UtcNow }).Entity);
            var app = _api.WithSession(new SessionToken { Type = SessionTokenType.MobileApp, ClientId = client.Id }, "Arabic");

            await app.PostAsJsonAsync("api/mobile/v1/interests", new { interestIds = new[] { sport.Int("id") } }).Json();
            var choices = (await app.GetAsync("api/mobile/v1/interests?perPage=1000").Json()).GetProperty("interests").EnumerateArray().ToList();
            Assert.True(choices.Single(i => i.Int("id") == sport.Int("id")).GetProperty("selected").GetBoolean());
            Assert.Equal("أغاني", choices.Single(i => i.Int("id") == music.Int("id")).Str("name"));

            Assert.Equal(1, (await admin.GetAsync($"api/Interest/{sport.Int("id")}").Json()).Int("clientsCount"));
            Assert.Equal(2, (await admin.GetAsync($"api/Interest/totals?nameEn={name}").Json()).Int("count"));
            using (var interests = new XLWorkbook(await admin.GetStreamAsync($"api/Interest/xls?nameEn={name}")))
                Assert.Equal(3, interests.Worksheet("interests").RowsUsed().Count());
            using (var clients = new XLWorkbook(await admin.GetStreamAsync($"api/Interest/xls/{sport.Int("id")}")))
                Assert.Equal("Nora", clients.Worksheet("interest clients").Cell(2, 2).GetString());
            await admin.DeleteAsync($"api/Interest/{music.Int("id")}").Json();
        }

        [Fact]
        public async Task Offers_are_managed_and_the_app_sees_the_current_ones()
        {
            var admin = await _api.SignIn();
            var current = await admin.PostAsJsonAsync("api/Offers", new { titleEn = Unique("Now"), titleAr = "الآن", isActive = true, endDate = DateTime.UtcNow.AddDays(5) }).Json();
            var expired = await admin.PostAsJsonAsync("api/Offers", new { titleEn = Unique("Gone"), isActive = true, endDate = DateTime.UtcNow.AddDays(-1) }).Json();
            await admin.PutAsJsonAsync("api/Offers", new { id = current.Int("id"), titleEn = current.Str("titleEn"), titleAr = "الآن", descriptionAr = "عرض", isActive = true, endDate = DateTime.UtcNow.AddDays(5) }).Json();
            Assert.Equal(1, (await admin.GetAsync($"api/Offers/totals?titleEn={current.Str("titleEn")}").Json()).Int("count"));

            var guest = Guest("Arabic");
            var offers = (await guest.GetAsync("api/mobile/v1/offers/all?perPage=1000").Json()).Data().ToList();
            Assert.Contains(offers, o => o.Int("id") == current.Int("id") && o.Str("title") == "الآن");
            Assert.DoesNotContain(offers, o => o.Int("id") == expired.Int("id"));
            Assert.Equal("عرض", (await guest.GetAsync($"api/mobile/v1/offers/{current.Int("id")}").Json()).Str("description"));
            Assert.Equal("General.NotFound", await guest.GetAsync($"api/mobile/v1/offers/{expired.Int("id")}").Refused());
        }

        [Fact]
        public async Task Commitments_are_managed_with_the_acting_admin()
        {
            var admin = await _api.SignIn();
            var msisdn = "9665" + Random.Shared.Next(10000000, 99999999);
            var commitment = await admin.PostAsJsonAsync("api/Commitment", new { msisdn, startDate = "2026-01-01", endDate = "2027-01-01", monthlyAmount = 120, userId = 999 }).Json();
            Assert.NotEqual(999, commitment.Int("userId"));
            await admin.PutAsJsonAsync("api/Commitment", new { id = commitment.Int("id"), msisdn, startDate = "2026-01-01", endDate = "2028-01-01", monthlyAmount = 100, earlyTerminationFee = 500 }).Json();

            Assert.Equal(500m, (await admin.GetAsync($"api/Commitment?msisdn={msisdn}").Json()).Data().Single().GetProperty("earlyTerminationFee").GetDecimal());
            await admin.DeleteAsync($"api/Commitment/{commitment.Int("id")}").Json();
            Assert.Equal(0, (await admin.GetAsync($"api/Commitment/totals?msisdn={msisdn}").Json()).Int("count"));
        }
    }
}
