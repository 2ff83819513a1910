using System.Net.Http.Json;
using System.Text.Json;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;

namespace TorroRex.API.Tests
{
    /// <summary>Catalog I: the content the portal manages and the app reads.</summary>
    [Collection("Api")]
    public class CatalogTests
    {
        private readonly ApiFixture _api;

        public CatalogTests(ApiFixture api)
        {
            _api = api;
        }

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8];

        private HttpClient Guest(string language = "English") => _api.WithSession(new SessionToken { Type = SessionTokenType.MobileApp, IsGuest = true }, language);

        [Fact]
        public async Task Lists_are_filtered_sorted_paged_and_counted()
        {
            var admin = await _api.SignIn();
            var name = Unique("Land");
            foreach (var code in new[] { "QA", "QB", "QC" })
                await admin.PostAsJsonAsync("api/Country", new { code = new string(Random.Shared.GetItems<char>("ABCDEFGHIJKLMNOPQRSTUVWXYZ", 3)), nameEn = name + code }).Json();

            var page = await admin.GetAsync($"api/Country/GetAllCountries?nameEn={name}&perPage=2&page=2&sort=-nameEn").Json();
            Assert.Equal(3, page.Int("count"));
            Assert.Equal(name + "QA", page.Data().Single().Str("nameEn"));
            Assert.Equal(3, (await admin.GetAsync($"api/Country/totals?nameEn={name}").Json()).Int("count"));
        }

        [Fact]
        public async Task Careers_are_managed_and_applied_for_with_a_file()
        {
            var admin = await _api.SignIn();
            var title = Unique("Engineer");
            var vacancy = await admin.PostAsJsonAsync("api/Career", new { title, country = "SA", visible = true }).Json();
            var hidden = await admin.PostAsJsonAsync("api/Career", new { title = title + "-hidden", country = "SA" }).Json();
            await admin.PutAsJsonAsync("api/Career", new { id = hidden.Int("id"), title = title + "-hidden", visible = false, description = "later" }).Json();
            await admin.DeleteAsync($"api/Career/{hidden.Int("id")}").Json();
            Assert.Equal(1, (await admin.GetAsync($"api/Career/totals?title={title}").Json()).Int("count"));

            var guest = Guest();
            var listed = await guest.GetAsync($"api/mobile/v1/career/all?title={title}&visible=true").Json();
            Assert.Equal(vacancy.Int("id"), listed.Data().Single().Int("id"));
            var form = new MultipartFormDataContent { { new StringContent(vacancy.Int("id").ToString()), "careerVacancyId" }, { new StringContent("Sara"), "name" },
                { new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "cv.pdf" } };
            await guest.PostAsync("api/mobile/v1/career/submitApplication", form).Json();
            Assert.DoesNotContain("Sara", await guest.GetStringAsync($"api/mobile/v1/career/all?title={title}"));

            var details = await admin.GetAsync($"api/Career/{vacancy.Int("id")}").Json();
            Assert.Equal("cv.pdf", details.GetProperty("applications").EnumerateArray().Single().Str("fileName"));
            var stored = _api.Db(db => db.CareerApplications.Single(a => a.CareerVacancyId == vacancy.Int("id")).FilePath);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(stored));
        }

        [Fact]
        public async Task Carousel_items_point_at_objects_of_their_type_and_the_app_reads_the_active_ones()
        {
            var admin = await _api.SignIn();
            var package = await admin.PostAsJsonAsync("api/HeroPackage", new { titleEn = Unique("Pack"), isActive = true }).Json();
            var item = await admin.PostAsJsonAsync("api/Carousel", new { type = "HeroPackage", referencedObjectId = package.Int("id"), titleEn = "Summer", titleAr = "الصيف", isActive = true, order = -1 }).Json();
            Assert.Equal("General.InvalidData", await admin.PostAsJsonAsync("api/Carousel", new { type = "Entertainment", referencedObjectId = package.Int("id") + 100000 }).Refused());
            var objects = await admin.GetAsync("api/Carousel/referencedObjects?type=HeroPackage").Json();
            Assert.Contains(objects.Data(), o => o.Int("id") == package.Int("id"));
            Assert.Equal(2, (await admin.GetAsync("api/Carousel/types").Json()).Int("count"));

            Assert.Equal("الصيف", (await _api.Anonymous("Arabic").GetAsync("api/mobile/v1/carousel?type=HeroPackage").Json()).Data().First().Str("title"));
            Assert.Equal("Summer", (await _api.Anonymous("English").GetAsync("api/mobile/v1/carousel?type=HeroPackage").Json()).Data().First().Str("title"));
            await admin.PutAsJsonAsync("api/Carousel", new { id = item.Int("id"), type = "HeroPackage", referencedObjectId = package.Int("id"), titleEn = "Summer", isActive = false }).Json();
            Assert.DoesNotContain((await _api.Anonymous("English").GetAsync("api/mobile/v1/carousel?type=HeroPackage").Json()).Data(), i => i.Int("id") == item.Int("id"));
        }

        [Fact]
        public async Task Countries_are_managed_and_listed_to_anyone()
        {
            var admin = await _api.SignIn();
            var country = await admin.PostAsJsonAsync("api/Country", new { code = Unique("")[..3], nameEn = "Oman", nameAr = "عمان" }).Json();
            await admin.PutAsJsonAsync("api/Country", new { id = country.Int("id"), code = country.Str("code"), nameEn = "Sultanate of Oman" }).Json();

            Assert.Contains((await _api.CreateClient().GetAsync("api/Country").Json()).Data(), c => c.Str("nameEn") == "Sultanate of Oman");
            await admin.DeleteAsync($"api/Country/{country.Int("id")}").Json();
            Assert.Equal("General.NotFound", await admin.GetAsync($"api/Country/{country.Int("id")}").Refused());
        }

        [Fact]
        public async Task Operators_are_managed_and_listed_in_the_client_language()
        {
            var admin = await _api.SignIn();
            var name = Unique("Operator");
            var created = await admin.PostAsJsonAsync("api/Operator", new { nameEn = name, nameAr = "مشغل " + name, type = "Mobile", shortCode = "900", defaultPrice = 15 }).Json();

            Assert.Contains((await _api.Anonymous("Arabic").GetAsync("api/Operator").Json()).Data(), o => o.Str("name") == "مشغل " + name);
            Assert.Contains((await _api.Anonymous("English").GetAsync("api/mobile/v1/operator/all").Json()).Data(), o => o.Str("name") == name);
            Assert.Equal("900", (await admin.GetAsync($"api/Operator/{created.Int("id")}").Json()).Str("shortCode"));
            await admin.DeleteAsync($"api/Operator/{created.Int("id")}").Json();
            Assert.Equal(0, (await admin.GetAsync($"api/Operator/totals?nameEn={name}").Json()).Int("count"));
        }

        [Fact]
        public async Task ESim_instructions_are_read_for_the_device_in_its_language()
        {
            var admin = await _api.SignIn();
            var created = await admin.PostAsJsonAsync("api/ESimInstallationInstruction", new { deviceType = "AndroidHuawei", titleEn = "Install", titleAr = "التثبيت", stepsEn = "Open settings", stepsAr = "افتح الإعدادات" }).Json();
            await admin.PutAsJsonAsync("api/ESimInstallationInstruction", new { id = created.Int("id"), deviceType = "AndroidHuawei", titleEn = "Install eSIM", titleAr = "تثبيت الشريحة", stepsEn = "Open settings", stepsAr = "افتح الإعدادات" }).Json();

            Assert.Equal("تثبيت الشريحة", (await _api.Anonymous("Arabic").GetAsync("api/mobile/v1/ESimInstallationInstruction/AndroidHuawei").Json()).Str("title"));
            Assert.Equal("Open settings", (await _api.Anonymous("English").GetAsync("api/mobile/v1/ESimInstallationInstruction/AndroidHuawei").Json()).Str("steps"));
            Assert.Contains((await admin.GetAsync("api/ESimInstallationInstruction").Json()).Data(), i => i.Int("id") == created.Int("id"));
            await admin.DeleteAsync($"api/ESimInstallationInstruction/{created.Int("id")}").Json();
        }

        [Fact]
        public async Task Entertainment_is_managed_and_read_by_the_app()
        {
            var admin = await _api.SignIn();
            var created = await admin.PostAsJsonAsync("api/Entertainment", new { type = "Reading", titleEn = "Books", titleAr = "كتب", descriptionEn = "Read", descriptionAr = "اقرأ", isActive = true }).Json();
            Assert.True((await admin.GetAsync("api/Entertainment/totals?titleEn=Books&type=Reading").Json()).Int("count") >= 1);

            var guest = Guest("Arabic");
            Assert.Contains((await guest.GetAsync("api/mobile/v1/entertainment/all").Json()).Data(), e => e.Str("title") == "كتب");
            Assert.Equal("اقرأ", (await guest.GetAsync($"api/mobile/v1/entertainment/{created.Int("id")}").Json()).Str("description"));
            Assert.Equal(created.Int("id"), (await guest.GetAsync("api/mobile/v1/entertainment/GetByType?entertainmentType=Reading").Json()).Int("id"));
            await admin.DeleteAsync($"api/Entertainment/{created.Int("id")}").Json();
            Assert.Equal("General.NotFound", await guest.GetAsync($"api/mobile/v1/entertainment/{created.Int("id")}").Refused());
        }

        [Fact]
        public async Task FAQ_with_tags_is_managed_and_read_in_the_client_language()
        {
            var admin = await _api.SignIn();
            var tag = await admin.PostAsJsonAsync("api/FAQTag", new { nameEn = "Roaming", nameAr = "التجوال" }).Json();
            var question = Unique("Question");
            var faq = await admin.PostAsJsonAsync("api/FAQ", new { faqTagId = tag.Int("id"), questionEn = question, questionAr = "سؤال " + question, answerEn = "Yes", answerAr = "نعم" }).Json();

            Assert.Equal("Roaming", (await admin.GetAsync($"api/FAQ?questionEn={question}").Json()).Data().Single().Str("faqTagNameEn"));
            var mobile = (await Guest("Arabic").GetAsync("api/mobile/v1/faq").Json()).Data().Single(f => f.Int("id") == faq.Int("id"));
            Assert.Equal(("التجوال", "نعم"), (mobile.Str("tag"), mobile.Str("answer")));
            await admin.DeleteAsync($"api/FAQTag/{tag.Int("id")}").Json();
            Assert.False((await admin.GetAsync($"api/FAQ/{faq.Int("id")}").Json()).TryGetProperty("faqTagId", out _));
        }

        [Fact]
        public async Task A_measure_unit_in_use_is_not_deleted_and_a_free_one_is_deleted_softly()
        {
            var admin = await _api.SignIn();
            var unit = await admin.PostAsJsonAsync("api/MeasureUnit", new { nameEn = Unique("GB"), nameAr = "جيجا" }).Json();
            var freeUnit = await admin.PostAsJsonAsync("api/FreeUnit", new { code = Unique("DATA"), nameEn = "Data", measureUnitId = unit.Int("id") }).Json();
            Assert.Equal(unit.Str("nameEn"), (await admin.GetAsync($"api/FreeUnit?code={freeUnit.Str("code")}").Json()).Data().Single().Str("measureUnitNameEn"));

            Assert.Equal("General.ItemInUse", await admin.DeleteAsync($"api/MeasureUnit/{unit.Int("id")}").Refused());
            await admin.DeleteAsync($"api/FreeUnit/{freeUnit.Int("id")}").Json();
            await admin.DeleteAsync($"api/MeasureUnit/{unit.Int("id")}").Json();

            Assert.Equal("General.NotFound", await admin.GetAsync($"api/MeasureUnit/{unit.Int("id")}").Refused());
            Assert.Equal(0, (await admin.GetAsync($"api/MeasureUnit/totals?nameEn={unit.Str("nameEn")}").Json()).Int("count"));
            Assert.True(_api.Db(db => db.MeasureUnits.Find(unit.Int("id")).IsDeleted));
        }

        [Fact]
        public async Task The_app_lists_only_active_hero_packages()
        {
            var admin = await _api.SignIn();
            var active = await admin.PostAsJsonAsync("api/HeroPackage", new { titleEn = Unique("Gold"), titleAr = "ذهبي", isActive = true }).Json();
            var inactive = await admin.PostAsJsonAsync("api/HeroPackage", new { titleEn = Unique("Old"), isActive = false }).Json();

            var packages = (await _api.Anonymous("Arabic").GetAsync("api/mobile/v1/heroPackage").Json()).Data().ToList();
            Assert.Equal("ذهبي", packages.Single(p => p.Int("id") == active.Int("id")).Str("title"));
            Assert.DoesNotContain(packages, p => p.Int("id") == inactive.Int("id"));
        }

        [Fact]
        public async Task Third_party_errors_are_managed()
        {
            var admin = await _api.SignIn();
            var source = Unique("Bss");
            var error = await admin.PostAsJsonAsync("api/ThirdPartyError", new { source, code = "E100", messageEn = "Failed" }).Json();
            await admin.PutAsJsonAsync("api/ThirdPartyError", new { id = error.Int("id"), source, code = "E100", messageEn = "Failed", messageAr = "فشل" }).Json();

            Assert.Equal("فشل", (await admin.GetAsync($"api/ThirdPartyError/all?source={source}").Json()).Data().Single().Str("messageAr"));
            Assert.Equal("General.NotFound", await admin.PutAsJsonAsync("api/ThirdPartyError", new { id = 0, source, code = "E1" }).Refused());
            Assert.Equal("General.InvalidRequest", await admin.PostAsJsonAsync("api/ThirdPartyError", new { source }).Refused());
        }

        [Fact]
        public async Task Website_metadata_is_edited_in_the_portal_and_read_by_the_website()
        {
            var admin = await _api.SignIn();
            var page = Unique("page");
            await admin.PostAsJsonAsync("api/WebsiteMetadata", new { page, titleEn = "Plans", titleAr = "الباقات" }).Json();
            Assert.Contains((await _api.Anonymous("Arabic").GetAsync("api/mobile/v1/websiteMetadata").Json()).Data(), m => m.Str("page") == page && m.Str("title") == "الباقات");

            var login = Unique("cms");
            await admin.PostAsJsonAsync("api/Administrator", new { login, password = "Pass@123", claims = new[] { "Connect_WebsiteMetadata_View" } }).Json();
            var viewer = await _api.SignIn(login, "Pass@123");
            Assert.True((await viewer.GetAsync("api/WebsiteMetadata/totals").Json()).Int("count") >= 1);
            Assert.Equal("General.Unauthorized", await viewer.PostAsJsonAsync("api/WebsiteMetadata", new { page }).Refused(401));
        }

        [Fact]
        public async Task Social_media_pop_ups_and_nationalities_are_read_in_the_client_language()
        {
            var admin = await _api.SignIn();
            admin.DefaultRequestHeaders.Add("X-Language", "Arabic");
            Assert.Equal("إكس", (await admin.GetAsync("api/SocialMediaLookup/All").Json()).Data().First().Str("name"));

            Assert.Equal("أهلاً بك", (await _api.CreateClient().GetAsync("api/mobile/v1/PopUp/getPopUpByKey/welcome").Json()).Str("titleAr"));
            Assert.Equal("General.NotFound", await _api.CreateClient().GetAsync("api/mobile/v1/PopUp/getPopUpByKey/none").Refused());

            var arabic = await _api.Anonymous("Arabic").GetAsync("api/mobile/v1/nationalities?perPage=100").Json();
            Assert.Contains(arabic.Data(), n => n.Str("code") == "SA" && n.Str("name") == "سعودي");
            Assert.Equal("Egyptian", (await _api.Anonymous("English").GetAsync("api/mobile/v1/nationalities?name=egy").Json()).Data().Single().Str("name"));
        }

        [Fact]
        public async Task Deep_links_give_web_view_urls_and_log_client_visits()
        {
            var url = await _api.CreateClient().GetAsync("api/mobile/v1/DeepLinking/getUrl?page=recognition").Json();
            Assert.Equal("http://localhost:5000/webview/recognition", url.Str("url"));
            Assert.Equal("General.NotFound", await _api.CreateClient().GetAsync("api/mobile/v1/DeepLinking/getUrl?page=nowhere").Refused());

            var clientId = Random.Shared.Next(1_000_000, int.MaxValue);
            var client = _api.WithSession(new SessionToken { Type = SessionTokenType.MobileApp, ClientId = clientId });
            await client.PostAsJsonAsync("api/mobile/v1/DeepLinking/DeepLinkingLog", new { page = "offers", source = "sms" }).Json();
            Assert.Equal("sms", _api.Db(db => db.DeepLinkingLogs.Single(l => l.ClientId == clientId).Source));
        }
    }
}
