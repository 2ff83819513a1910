using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>Identity confirmations and the tokens the identity app sent, Absher verifications, extra-SIM activations, and the texts of the identity systems' refusals.</summary>
    [Migration(202612132200)]
    public class M202612132200_Activation : Migration
    {
        public override void Up()
        {
            Create.TableWithId("ClientActivations")
                .WithColumn("ClientId").AsInt32().Nullable().ForeignKey("Clients", "Id").Indexed()
                .WithColumn("NationalId").AsString(20).NotNullable()
                .WithColumn("TransId").AsString(50).NotNullable().Unique()
                .WithColumn("Random").AsInt32().NotNullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("IP").AsString(50).Nullable()
                .WithColumn("AddedDate").AsDateTime().NotNullable();
            Create.TableWithId("SematiTokens")
                .WithColumn("Token").AsString(int.MaxValue).NotNullable()
                .WithColumn("TransactionId").AsString(50).Nullable()
                .WithColumn("AddedDate").AsDateTime().NotNullable();
            Create.TableWithId("AbsherTokenProcesses")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id")
                .WithColumn("AccessToken").AsString(200).NotNullable()
                .WithColumn("Expiry").AsDateTime().NotNullable()
                .WithColumn("RequestId").AsString(50).NotNullable().Indexed()
                .WithColumn("Status").AsString(20).NotNullable();
            Create.TableWithId("ExtraSimActivations")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id")
                .WithColumn("OrderId").AsInt32().NotNullable().ForeignKey("OtoOrders", "Id")
                .WithColumn("MainMsisdn").AsString(20).NotNullable()
                .WithColumn("IccId").AsString(30).NotNullable()
                .WithColumn("Msisdn").AsString(20).Nullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("Retries").AsInt32().NotNullable()
                .WithColumn("LastError").AsString(200).Nullable()
                .WithColumn("AddedDate").AsDateTime().NotNullable();

            var errors = Insert.IntoTable("ThirdPartyErrors");
            foreach (var (source, code, en, ar) in new[]
            {
                ("Semati", "PersonNotFound", "This id number is not known.", "رقم الهوية غير معروف."),
                ("Semati", "NotEligible", "This id has as many lines as it may have.", "لدى هذه الهوية الحد الأقصى من الخطوط."),
                ("Semati", "NumberRegistered", "This number is registered already.", "هذا الرقم مسجل بالفعل."),
                ("Semati", "NumberNotRegistered", "This number is not registered to this id.", "هذا الرقم غير مسجل بهذه الهوية."),
                ("Semati", "Unauthorized", "The identity service refused the request.", "رفضت خدمة الهوية الطلب."),
                ("Semati", "RequestNotFound", "The identity request was not found.", "طلب التحقق من الهوية غير موجود."),
                ("Semati", "Unavailable", "The identity service is not available now, please try later.", "خدمة الهوية غير متاحة حالياً، يرجى المحاولة لاحقاً."),
                ("Absher", "InvalidIdNumber", "Please give your id number.", "يرجى إدخال رقم هويتك."),
                ("Absher", "RequestNotFound", "The verification request was not found.", "طلب التحقق غير موجود."),
                ("Absher", "InvalidStatus", "The verification has moved on already.", "تم تجاوز هذه الخطوة من التحقق."),
                ("Absher", "Unavailable", "Absher is not available now, please try later.", "أبشر غير متاح حالياً، يرجى المحاولة لاحقاً."),
                ("Huawei", "SimInUse", "This SIM card is in use already.", "هذه الشريحة مستخدمة بالفعل.")
            })
                errors.Row(new { Source = source, Code = code, MessageEn = en, MessageAr = ar });
        }

        public override void Down()
        {
            Delete.Table("ExtraSimActivations");
            Delete.Table("AbsherTokenProcesses");
            Delete.Table("SematiTokens");
            Delete.Table("ClientActivations");
            Delete.FromTable("ThirdPartyErrors").Row(new { Source = "Semati" });
            Delete.FromTable("ThirdPartyErrors").Row(new { Source = "Absher" });
        }
    }
}
