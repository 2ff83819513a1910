using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>
    /// The monthly credit limit changes, the texts of the billing system's refusals, and the
    /// lookups its answers are shown with: free units and their measure units, and number tiers.
    /// </summary>
    [Migration(202612131900)]
    public class M202612131900_Bss : Migration
    {
        public override void Up()
        {
            Create.TableWithId("CreditLimitChanges")
                .WithColumn("Msisdn").AsString(20).NotNullable()
                .WithColumn("Month").AsString(6).NotNullable()
                .WithColumn("CreditLimit").AsDecimal(12, 2).NotNullable()
                .WithColumn("ChangedAt").AsDateTime().NotNullable();
            Create.UniqueConstraint().OnTable("CreditLimitChanges").Columns("Msisdn", "Month");

            var errors = Insert.IntoTable("ThirdPartyErrors");
            foreach (var (code, en, ar) in new[]
            {
                ("SubscriberNotFound", "This number is not a subscriber.", "هذا الرقم ليس مشتركاً."),
                ("InsufficientBalance", "The balance is not enough.", "الرصيد غير كافٍ."),
                ("InvalidReceiver", "Balance can't be transferred to this number.", "لا يمكن تحويل الرصيد إلى هذا الرقم."),
                ("NotPrepaid", "Only prepaid lines can transfer balance.", "يمكن تحويل الرصيد بين الخطوط مسبقة الدفع فقط."),
                ("InvalidAmount", "The amount is not valid.", "المبلغ غير صالح."),
                ("VoucherNotFound", "The voucher number is not valid.", "رقم القسيمة غير صالح."),
                ("VoucherUsed", "This voucher was used already.", "تم استخدام هذه القسيمة من قبل."),
                ("OfferingNotFound", "This package is not available.", "هذه الباقة غير متاحة."),
                ("PaymentTypeMismatch", "This package is not for your line's payment type.", "هذه الباقة لا تناسب نوع الدفع لخطك."),
                ("AlreadySubscribed", "You have this package already.", "لديك هذه الباقة بالفعل."),
                ("NotSubscribed", "You don't have this package.", "ليست لديك هذه الباقة."),
                ("SamePaymentType", "Your line has this payment type already.", "خطك بهذا النوع من الدفع بالفعل."),
                ("UnpaidBills", "Please pay your bills first.", "يرجى سداد فواتيرك أولاً."),
                ("NotPostpaid", "Only postpaid lines have a credit limit.", "حد الائتمان للخطوط الآجلة فقط."),
                ("SimNotFound", "This SIM card is not known.", "شريحة غير معروفة."),
                ("InvalidPuk", "The PUK does not match the SIM card.", "رمز PUK لا يطابق الشريحة."),
                ("NumberNotFound", "This number is not known.", "هذا الرقم غير معروف."),
                ("NumberNotAvailable", "This number is not available.", "هذا الرقم غير متاح."),
                ("NumberNotPicked", "You have not picked this number.", "لم تقم باختيار هذا الرقم."),
                ("OrderNotFound", "The order was not found.", "الطلب غير موجود."),
                ("Unavailable", "The service is not available now, please try later.", "الخدمة غير متاحة حالياً، يرجى المحاولة لاحقاً.")
            })
                errors.Row(new { Source = "Huawei", Code = code, MessageEn = en, MessageAr = ar });

            Insert.IntoTable("MeasureUnits")
                .Row(new { NameEn = "MB", NameAr = "ميجابايت", IsDeleted = false })
                .Row(new { NameEn = "Minutes", NameAr = "دقيقة", IsDeleted = false })
                .Row(new { NameEn = "Coins", NameAr = "عملة", IsDeleted = false });
            foreach (var (code, en, ar, unit) in new[] { ("DATA", "Data", "البيانات", "MB"), ("ROAM_DATA", "Roaming data", "بيانات التجوال", "MB"),
                ("SOCIAL", "Social data", "بيانات التواصل", "MB"), ("VOICE", "Local minutes", "دقائق محلية", "Minutes"), ("GIGA_COIN", "Giga coins", "عملات جيجا", "Coins") })
                Execute.ParameterizedSql("INSERT INTO \"FreeUnits\" (\"Code\", \"NameEn\", \"NameAr\", \"MeasureUnitId\") SELECT @code, @en, @ar, \"Id\" FROM \"MeasureUnits\" WHERE \"NameEn\" = @unit AND NOT \"IsDeleted\" LIMIT 1",
                    ("code", code), ("en", en), ("ar", ar), ("unit", unit));
            Insert.IntoTable("NumberCategoryMappings")
                .Row(new { CategoryCode = "FREE", Tier = "Free", NameEn = "Free", NameAr = "مجاني", Price = 0 })
                .Row(new { CategoryCode = "SILVER", Tier = "Silver", NameEn = "Silver", NameAr = "فضي", Price = 100 })
                .Row(new { CategoryCode = "GOLD", Tier = "Gold", NameEn = "Gold", NameAr = "ذهبي", Price = 500 })
                .Row(new { CategoryCode = "PLATINUM", Tier = "Platinum", NameEn = "Platinum", NameAr = "بلاتيني", Price = 1000 });
        }

        public override void Down()
        {
            Delete.Table("CreditLimitChanges");
            Delete.FromTable("ThirdPartyErrors").Row(new { Source = "Huawei" });
        }
    }
}
