using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>
    /// The content the portal manages and the app reads: careers, carousel, countries, operators,
    /// eSIM instructions, entertainment, FAQ, free and measure units, hero packages, third-party
    /// errors, website metadata; and the lookups the app reads as they are: social media,
    /// pop-ups, deep links and nationalities.
    /// </summary>
    [Migration(202612131600)]
    public class M202612131600_CatalogI : Migration
    {
        public override void Up()
        {
            Create.TableWithId("CareerVacancies").WithAuditColumns()
                .WithColumn("Title").AsString(200).NotNullable()
                .WithColumn("Description").AsString(int.MaxValue).Nullable()
                .WithColumn("Country").AsString(100).Nullable()
                .WithColumn("Visible").AsBoolean().NotNullable();
            Create.TableWithId("CareerApplications")
                .WithColumn("CareerVacancyId").AsInt32().NotNullable().ForeignKey("CareerVacancies", "Id").OnDelete(System.Data.Rule.Cascade)
                .WithColumn("Name").AsString(200).NotNullable()
                .WithColumn("Email").AsString(200).Nullable()
                .WithColumn("PhoneNumber").AsString(20).Nullable()
                .WithColumn("FileName").AsString(260).NotNullable()
                .WithColumn("FilePath").AsString(500).NotNullable()
                .WithColumn("AddedDate").AsDateTime().NotNullable();
            Create.TableWithId("CarouselEntities").WithAuditColumns()
                .WithColumn("Type").AsString(30).NotNullable()
                .WithColumn("ReferencedObjectId").AsInt32().NotNullable()
                .WithColumn("TitleEn").AsString(200).Nullable()
                .WithColumn("TitleAr").AsString(200).Nullable()
                .WithColumn("ImageUrl").AsString(500).Nullable()
                .WithColumn("Order").AsInt32().NotNullable()
                .WithColumn("IsActive").AsBoolean().NotNullable();
            Create.TableWithId("Countries")
                .WithColumn("Code").AsString(3).NotNullable().Unique()
                .WithColumn("NameEn").AsString(100).Nullable()
                .WithColumn("NameAr").AsString(100).Nullable();
            Create.TableWithId("Operators")
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).Nullable()
                .WithColumn("Type").AsString(50).Nullable()
                .WithColumn("InfoUrl").AsString(500).Nullable()
                .WithColumn("ShortCode").AsString(20).Nullable()
                .WithColumn("DefaultPrice").AsDecimal(12, 2).NotNullable();
            Create.TableWithId("ESimInstallationInstructions").WithAuditColumns()
                .WithColumn("DeviceType").AsString(30).NotNullable()
                .WithColumn("TitleEn").AsString(200).Nullable()
                .WithColumn("TitleAr").AsString(200).Nullable()
                .WithColumn("StepsEn").AsString(int.MaxValue).Nullable()
                .WithColumn("StepsAr").AsString(int.MaxValue).Nullable()
                .WithColumn("VideoUrl").AsString(500).Nullable();
            Create.TableWithId("Entertainments")
                .WithColumn("Type").AsString(30).NotNullable()
                .WithColumn("TitleEn").AsString(200).Nullable()
                .WithColumn("TitleAr").AsString(200).Nullable()
                .WithColumn("DescriptionEn").AsString(int.MaxValue).Nullable()
                .WithColumn("DescriptionAr").AsString(int.MaxValue).Nullable()
                .WithColumn("ImageUrl").AsString(500).Nullable()
                .WithColumn("Url").AsString(500).Nullable()
                .WithColumn("IsActive").AsBoolean().NotNullable()
                .WithColumn("UserId").AsInt32().Nullable();
            Create.TableWithId("FAQTags")
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).Nullable();
            Create.TableWithId("FAQs")
                .WithColumn("FAQTagId").AsInt32().Nullable().ForeignKey("FAQTags", "Id").OnDelete(System.Data.Rule.SetNull)
                .WithColumn("QuestionEn").AsString(int.MaxValue).NotNullable()
                .WithColumn("QuestionAr").AsString(int.MaxValue).Nullable()
                .WithColumn("AnswerEn").AsString(int.MaxValue).Nullable()
                .WithColumn("AnswerAr").AsString(int.MaxValue).Nullable()
                .WithColumn("Order").AsInt32().NotNullable();
            Create.TableWithId("MeasureUnits")
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).Nullable()
                .WithColumn("IsDeleted").AsBoolean().NotNullable();
            Create.TableWithId("FreeUnits")
                .WithColumn("Code").AsString(50).NotNullable()
                .WithColumn("NameEn").AsString(100).Nullable()
                .WithColumn("NameAr").AsString(100).Nullable()
                .WithColumn("MeasureUnitId").AsInt32().Nullable().ForeignKey("MeasureUnits", "Id");
            Create.TableWithId("HeroPackages")
                .WithColumn("TitleEn").AsString(200).NotNullable()
                .WithColumn("TitleAr").AsString(200).Nullable()
                .WithColumn("DescriptionEn").AsString(int.MaxValue).Nullable()
                .WithColumn("DescriptionAr").AsString(int.MaxValue).Nullable()
                .WithColumn("ImageUrl").AsString(500).Nullable()
                .WithColumn("Price").AsDecimal(12, 2).Nullable()
                .WithColumn("Order").AsInt32().NotNullable()
                .WithColumn("IsActive").AsBoolean().NotNullable();
            Create.TableWithId("ThirdPartyErrors").WithAuditColumns()
                .WithColumn("Source").AsString(50).NotNullable()
                .WithColumn("Code").AsString(50).NotNullable()
                .WithColumn("MessageEn").AsString(500).Nullable()
                .WithColumn("MessageAr").AsString(500).Nullable();
            Create.TableWithId("WebsiteMetadata")
                .WithColumn("Page").AsString(200).NotNullable()
                .WithColumn("TitleEn").AsString(200).Nullable()
                .WithColumn("TitleAr").AsString(200).Nullable()
                .WithColumn("DescriptionEn").AsString(1000).Nullable()
                .WithColumn("DescriptionAr").AsString(1000).Nullable()
                .WithColumn("KeywordsEn").AsString(1000).Nullable()
                .WithColumn("KeywordsAr").AsString(1000).Nullable();
            Create.TableWithId("SocialMediaLookups")
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).Nullable()
                .WithColumn("Url").AsString(500).NotNullable()
                .WithColumn("IconUrl").AsString(500).Nullable()
                .WithColumn("Order").AsInt32().NotNullable();
            Create.TableWithId("PopUps")
                .WithColumn("Key").AsString(100).NotNullable().Unique()
                .WithColumn("TitleEn").AsString(200).Nullable()
                .WithColumn("TitleAr").AsString(200).Nullable()
                .WithColumn("BodyEn").AsString(int.MaxValue).Nullable()
                .WithColumn("BodyAr").AsString(int.MaxValue).Nullable()
                .WithColumn("IsActive").AsBoolean().NotNullable();
            Create.TableWithId("DeepLinks")
                .WithColumn("Page").AsString(100).NotNullable().Unique()
                .WithColumn("Path").AsString(500).NotNullable();
            Create.TableWithId("DeepLinkingLogs")
                .WithColumn("ClientId").AsInt32().NotNullable()
                .WithColumn("Page").AsString(100).NotNullable()
                .WithColumn("Source").AsString(200).Nullable()
                .WithColumn("AddedDate").AsDateTime().NotNullable();
            Create.TableWithId("Nationalities")
                .WithColumn("Code").AsString(3).NotNullable().Unique()
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).NotNullable();

            var nationalities = Insert.IntoTable("Nationalities");
            foreach (var (code, en, ar) in new[]
            {
                ("SA", "Saudi", "سعودي"), ("EG", "Egyptian", "مصري"), ("IN", "Indian", "هندي"), ("PK", "Pakistani", "باكستاني"),
                ("BD", "Bangladeshi", "بنغلاديشي"), ("PH", "Filipino", "فلبيني"), ("YE", "Yemeni", "يمني"), ("SY", "Syrian", "سوري"),
                ("JO", "Jordanian", "أردني"), ("SD", "Sudanese", "سوداني"), ("ID", "Indonesian", "إندونيسي"), ("AE", "Emirati", "إماراتي"),
                ("KW", "Kuwaiti", "كويتي"), ("US", "American", "أمريكي"), ("GB", "British", "بريطاني")
            })
                nationalities.Row(new { Code = code, NameEn = en, NameAr = ar });
            Insert.IntoTable("SocialMediaLookups")
                .Row(new { NameEn = "X", NameAr = "إكس", Url = "https://x.com/torrorex", Order = 1 })
                .Row(new { NameEn = "Instagram", NameAr = "إنستغرام", Url = "https://instagram.com/torrorex", Order = 2 })
                .Row(new { NameEn = "YouTube", NameAr = "يوتيوب", Url = "https://youtube.com/@torrorex", Order = 3 });
            Insert.IntoTable("PopUps")
                .Row(new { Key = "welcome", TitleEn = "Welcome", TitleAr = "أهلاً بك", BodyEn = "Welcome to the app.", BodyAr = "أهلاً بك في التطبيق.", IsActive = true });
            Insert.IntoTable("DeepLinks")
                .Row(new { Page = "recognition", Path = "/recognition" })
                .Row(new { Page = "offers", Path = "/offers" });

            Execute.ParameterizedSql("UPDATE \"Users\" SET \"Claims\" = \"Claims\" || ARRAY(SELECT c FROM unnest(@claims) AS c WHERE c <> ALL(\"Claims\")) WHERE \"Login\" = @login",
                ("claims", new[] { "Connect_WebsiteMetadata_View", "Connect_WebsiteMetadata_Edit" }), ("login", "admin"));
        }

        public override void Down()
        {
            foreach (var table in new[] { "Nationalities", "DeepLinkingLogs", "DeepLinks", "PopUps", "SocialMediaLookups", "WebsiteMetadata", "ThirdPartyErrors",
                "HeroPackages", "FreeUnits", "MeasureUnits", "FAQs", "FAQTags", "Entertainments", "ESimInstallationInstructions", "Operators", "Countries",
                "CarouselEntities", "CareerApplications", "CareerVacancies" })
                Delete.Table(table);
        }
    }
}
