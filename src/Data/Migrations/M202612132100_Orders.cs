using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>Orders of every kind, the shop's products, port-in applications, and the texts of the delivery partner's refusals.</summary>
    [Migration(202612132100)]
    public class M202612132100_Orders : Migration
    {
        public override void Up()
        {
            Create.TableWithId("OtoOrders")
                .WithColumn("OrderId").AsString(20).NotNullable().Unique()
                .WithColumn("PartnerOrderId").AsString(50).Nullable()
                .WithColumn("ClientId").AsInt32().Nullable().ForeignKey("Clients", "Id").Indexed()
                .WithColumn("BoughtItemName").AsString(30).NotNullable()
                .WithColumn("Type").AsString(20).Nullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("DeliveryType").AsString(20).Nullable()
                .WithColumn("SimType").AsString(20).Nullable()
                .WithColumn("MSISDN").AsString(20).Nullable().Indexed()
                .WithColumn("NumberTier").AsString(20).Nullable()
                .WithColumn("IsMNP").AsBoolean().NotNullable()
                .WithColumn("FullName").AsString(200).Nullable()
                .WithColumn("Email").AsString(200).Nullable()
                .WithColumn("City").AsString(100).Nullable()
                .WithColumn("Latitude").AsDouble().Nullable()
                .WithColumn("Longitude").AsDouble().Nullable()
                .WithColumn("Address").AsString(500).Nullable()
                .WithColumn("ShippingNotes").AsString(1000).Nullable()
                .WithColumn("SlotId").AsString(50).Nullable()
                .WithColumn("ProductId").AsInt32().Nullable()
                .WithColumn("Quantity").AsInt32().Nullable()
                .WithColumn("Amount").AsDecimal(12, 2).NotNullable()
                .WithColumn("IsPaid").AsBoolean().NotNullable()
                .WithColumn("AddedDate").AsDateTime().NotNullable()
                .WithColumn("UpdatedDate").AsDateTime().Nullable();
            Create.TableWithId("Products")
                .WithColumn("NameEn").AsString(200).NotNullable()
                .WithColumn("NameAr").AsString(200).Nullable()
                .WithColumn("DescriptionEn").AsString(2000).Nullable()
                .WithColumn("DescriptionAr").AsString(2000).Nullable()
                .WithColumn("Price").AsDecimal(12, 2).NotNullable()
                .WithColumn("ImageUrl").AsString(500).Nullable()
                .WithColumn("IsActive").AsBoolean().NotNullable();
            Create.TableWithId("PortInApplications")
                .WithColumn("ClientId").AsInt32().Nullable().ForeignKey("Clients", "Id").Indexed()
                .WithColumn("Msisdn").AsString(20).NotNullable()
                .WithColumn("DonorOperator").AsString(100).Nullable()
                .WithColumn("IdNumber").AsString(20).NotNullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("MnpOrderId").AsString(50).Nullable()
                .WithColumn("CreatedAt").AsDateTime().NotNullable();

            var errors = Insert.IntoTable("ThirdPartyErrors");
            foreach (var (source, code, en, ar) in new[]
            {
                ("Oto", "NotCovered", "We don't deliver to this place yet.", "لا نوصل إلى هذا الموقع حالياً."),
                ("Oto", "SlotNotAvailable", "This delivery time is no longer available.", "وقت التوصيل هذا لم يعد متاحاً."),
                ("Oto", "OrderNotFound", "The delivery was not found.", "التوصيل غير موجود."),
                ("Oto", "InvalidStatus", "The delivery can't be changed now.", "لا يمكن تعديل التوصيل الآن."),
                ("Oto", "Unavailable", "Delivery is not available now, please try later.", "التوصيل غير متاح حالياً، يرجى المحاولة لاحقاً."),
                ("Huawei", "NotPortable", "This number can't be moved to us.", "لا يمكن نقل هذا الرقم إلينا."),
                ("Huawei", "IdMismatch", "The number is not registered to this id.", "الرقم غير مسجل بهذه الهوية.")
            })
                errors.Row(new { Source = source, Code = code, MessageEn = en, MessageAr = ar });
        }

        public override void Down()
        {
            Delete.Table("PortInApplications");
            Delete.Table("Products");
            Delete.Table("OtoOrders");
            Delete.FromTable("ThirdPartyErrors").Row(new { Source = "Oto" });
        }
    }
}
