using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>
    /// Blocked numbers and the screening offers, shareable benefits and their shares, line
    /// cancellations and their reasons, the junior package queue, and the texts of the trouble-ticket
    /// systems' refusals.
    /// </summary>
    [Migration(202612132000)]
    public class M202612132000_LineServices : Migration
    {
        public override void Up()
        {
            Create.TableWithId("CallScreenBlacklists")
                .WithColumn("ClientId").AsInt32().NotNullable()
                .WithColumn("Msisdn").AsString(20).NotNullable().Indexed()
                .WithColumn("BlockedNumber").AsString(20).NotNullable()
                .WithColumn("IsBlockedPermanently").AsBoolean().NotNullable()
                .WithColumn("BlockedUntil").AsDateTime().Nullable();
            Create.TableWithId("ScreeningOptions")
                .WithColumn("Code").AsString(20).NotNullable()
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).NotNullable()
                .WithColumn("OfferId").AsString(50).NotNullable()
                .WithColumn("IsCountry").AsBoolean().NotNullable();
            Insert.IntoTable("ScreeningOptions")
                .Row(new { Code = "SPAM", NameEn = "Spam calls", NameAr = "المكالمات المزعجة", OfferId = "SCR_SPAM", IsCountry = false })
                .Row(new { Code = "HIDDEN", NameEn = "Hidden numbers", NameAr = "الأرقام المخفية", OfferId = "SCR_HIDDEN", IsCountry = false })
                .Row(new { Code = "IN", NameEn = "India", NameAr = "الهند", OfferId = "CB_IN", IsCountry = true })
                .Row(new { Code = "NG", NameEn = "Nigeria", NameAr = "نيجيريا", OfferId = "CB_NG", IsCountry = true })
                .Row(new { Code = "PK", NameEn = "Pakistan", NameAr = "باكستان", OfferId = "CB_PK", IsCountry = true });

            Create.TableWithId("SharedBenefits")
                .WithColumn("FreeUnitId").AsInt32().NotNullable().ForeignKey("FreeUnits", "Id")
                .WithColumn("MinAmount").AsDecimal(12, 2).NotNullable()
                .WithColumn("MaxAmount").AsDecimal(12, 2).NotNullable()
                .WithColumn("IsActive").AsBoolean().NotNullable()
                .WithColumn("IsDeleted").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithAuditColumns();
            Create.TableWithId("SharedBenefitHistories")
                .WithColumn("Donor").AsString(20).NotNullable().Indexed()
                .WithColumn("Transferee").AsString(20).NotNullable().Indexed()
                .WithColumn("FreeUnitId").AsInt32().NotNullable().ForeignKey("FreeUnits", "Id")
                .WithColumn("Amount").AsDecimal(12, 2).NotNullable()
                .WithColumn("Date").AsDateTime().NotNullable();

            Create.TableWithId("LineTerminationReasons")
                .WithColumn("NameEn").AsString(200).NotNullable()
                .WithColumn("NameAr").AsString(200).NotNullable();
            Insert.IntoTable("LineTerminationReasons")
                .Row(new { NameEn = "Moving to another operator", NameAr = "الانتقال إلى مشغل آخر" })
                .Row(new { NameEn = "I no longer need the line", NameAr = "لم أعد بحاجة إلى الخط" })
                .Row(new { NameEn = "Coverage or quality", NameAr = "التغطية أو الجودة" });
            Create.TableWithId("LineTerminations")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id").OnDelete(System.Data.Rule.Cascade)
                .WithColumn("Msisdn").AsString(20).NotNullable()
                .WithColumn("ReasonId").AsInt32().NotNullable().ForeignKey("LineTerminationReasons", "Id")
                .WithColumn("Comment").AsString(1000).Nullable()
                .WithColumn("Date").AsDateTime().NotNullable();

            Create.TableWithId("JuniorPackageRequests")
                .WithColumn("ParentMsisdn").AsString(20).NotNullable()
                .WithColumn("JuniorMsisdn").AsString(20).NotNullable()
                .WithColumn("OfferingId").AsString(50).NotNullable()
                .WithColumn("Operation").AsString(20).NotNullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("Retries").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("LastError").AsString(200).Nullable()
                .WithColumn("CreatedAt").AsDateTime().NotNullable();

            var errors = Insert.IntoTable("ThirdPartyErrors");
            foreach (var (source, code, en, ar) in new[]
            {
                ("Huawei", "InvalidStatus", "The line's status doesn't allow this.", "حالة الخط لا تسمح بذلك."),
                ("Huawei", "InsufficientFreeUnits", "You don't have enough of this benefit left.", "لا يتوفر لديك ما يكفي من هذه الميزة."),
                ("Huawei", "TicketNotFound", "The ticket was not found.", "البلاغ غير موجود."),
                ("Etisal", "InvalidPath", "Please choose the request from the lists.", "يرجى اختيار الطلب من القوائم."),
                ("Etisal", "InvalidAmount", "The amount is not valid.", "المبلغ غير صالح."),
                ("Etisal", "TicketNotFound", "The ticket was not found.", "البلاغ غير موجود."),
                ("Etisal", "Unavailable", "The service is not available now, please try later.", "الخدمة غير متاحة حالياً، يرجى المحاولة لاحقاً.")
            })
                errors.Row(new { Source = source, Code = code, MessageEn = en, MessageAr = ar });
        }

        public override void Down()
        {
            Delete.Table("JuniorPackageRequests");
            Delete.Table("LineTerminations");
            Delete.Table("LineTerminationReasons");
            Delete.Table("SharedBenefitHistories");
            Delete.Table("SharedBenefits");
            Delete.Table("ScreeningOptions");
            Delete.Table("CallScreenBlacklists");
            Delete.FromTable("ThirdPartyErrors").Row(new { Source = "Etisal" });
        }
    }
}
