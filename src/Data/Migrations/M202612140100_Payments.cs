using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>Card payments, refunds and recurring payments; e-invoices, e-contracts and promissory notes; international top-ups.</summary>
    [Migration(202612140100)]
    public class M202612140100_Payments : Migration
    {
        public override void Up()
        {
            Create.TableWithId("RecurringPayments")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id")
                .WithColumn("Msisdn").AsString(20).NotNullable().Indexed()
                .WithColumn("RegistrationId").AsString(100).Nullable()
                .WithColumn("Amount").AsDecimal(12, 2).NotNullable()
                .WithColumn("DayWindow").AsString(10).NotNullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("NextPaymentDate").AsDateTime().Nullable()
                .WithColumn("LastPaidPeriod").AsString(6).Nullable()
                .WithColumn("IsDeleted").AsBoolean().NotNullable()
                .WithColumn("CreatedAt").AsDateTime().NotNullable();
            Create.TableWithId("Payments")
                .WithColumn("ClientId").AsInt32().Nullable().ForeignKey("Clients", "Id").Indexed()
                .WithColumn("OrderId").AsInt32().Nullable().ForeignKey("OtoOrders", "Id")
                .WithColumn("RecurringPaymentId").AsInt32().Nullable().ForeignKey("RecurringPayments", "Id")
                .WithColumn("CheckoutId").AsString(100).NotNullable().Unique()
                .WithColumn("GatewayPaymentId").AsString(100).Nullable()
                .WithColumn("EntityId").AsString(100).Nullable()
                .WithColumn("Amount").AsDecimal(12, 2).NotNullable()
                .WithColumn("Currency").AsString(3).NotNullable()
                .WithColumn("DeviceType").AsString(20).NotNullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("CreatedAt").AsDateTime().NotNullable()
                .WithColumn("UpdatedAt").AsDateTime().Nullable();
            Create.TableWithId("Refunds")
                .WithColumn("PaymentId").AsInt32().NotNullable().ForeignKey("Payments", "Id")
                .WithColumn("Amount").AsDecimal(12, 2).NotNullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("RetryCount").AsInt32().NotNullable()
                .WithColumn("LastError").AsString(200).Nullable();
            Create.TableWithId("EInvoices")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id").Indexed()
                .WithColumn("OrderId").AsInt32().NotNullable().ForeignKey("OtoOrders", "Id").Unique()
                .WithColumn("InvoiceNumber").AsString(50).NotNullable()
                .WithColumn("Amount").AsDecimal(12, 2).NotNullable()
                .WithColumn("Vat").AsDecimal(12, 2).NotNullable()
                .WithColumn("Total").AsDecimal(12, 2).NotNullable()
                .WithColumn("QrCode").AsString(1000).NotNullable()
                .WithColumn("IssuedAt").AsDateTime().NotNullable();
            Create.TableWithId("EContracts")
                .WithColumn("ContractId").AsString(20).NotNullable().Unique()
                .WithColumn("OrderId").AsInt32().NotNullable().ForeignKey("OtoOrders", "Id").Unique()
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id")
                .WithColumn("Language").AsString(20).NotNullable()
                .WithColumn("FullName").AsString(200).NotNullable()
                .WithColumn("IdNumber").AsString(20).NotNullable()
                .WithColumn("Address").AsString(500).Nullable()
                .WithColumn("Email").AsString(200).Nullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("Pdf").AsBinary(int.MaxValue).Nullable()
                .WithColumn("GeneratedAt").AsDateTime().Nullable();
            Create.TableWithId("PromissoryNotes")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id")
                .WithColumn("OrderId").AsInt32().NotNullable().ForeignKey("OtoOrders", "Id")
                .WithColumn("ExternalId").AsString(50).NotNullable().Unique()
                .WithColumn("Amount").AsDecimal(12, 2).NotNullable()
                .WithColumn("DueDate").AsDateTime().NotNullable()
                .WithColumn("Status").AsString(20).NotNullable();
            Create.Table("TopUpTransactions")
                .WithColumn("Id").AsInt64().PrimaryKey().Identity()
                .WithColumn("Provider").AsString(10).NotNullable()
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id")
                .WithColumn("ProductCode").AsString(50).NotNullable()
                .WithColumn("Number").AsString(30).NotNullable()
                .WithColumn("ProviderTransactionId").AsInt64().NotNullable()
                .WithColumn("Price").AsDecimal(12, 2).NotNullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("Confirmed").AsBoolean().NotNullable()
                .WithColumn("CreatedAt").AsDateTime().NotNullable();

            var errors = Insert.IntoTable("ThirdPartyErrors");
            foreach (var (source, code, en, ar) in new[]
            {
                ("Ding", "UnknownNumber", "This number can't be topped up.", "لا يمكن شحن هذا الرقم."),
                ("Ding", "InvalidProduct", "This product is not for this number.", "هذا المنتج لا يناسب هذا الرقم."),
                ("DTone", "UnknownNumber", "This number can't be topped up.", "لا يمكن شحن هذا الرقم."),
                ("DTone", "InvalidProduct", "This product is not for this number.", "هذا المنتج لا يناسب هذا الرقم."),
                ("DTone", "InvalidStatus", "The transaction has moved on already.", "تم تجاوز هذه الخطوة من العملية."),
                ("Notes", "InvalidStatus", "The promissory note can't be changed now.", "لا يمكن تعديل السند لأمر الآن.")
            })
                errors.Row(new { Source = source, Code = code, MessageEn = en, MessageAr = ar });
        }

        public override void Down()
        {
            foreach (var table in new[] { "TopUpTransactions", "PromissoryNotes", "EContracts", "EInvoices", "Refunds", "Payments", "RecurringPayments" })
                Delete.Table(table);
            foreach (var source in new[] { "Ding", "DTone", "Notes" })
                Delete.FromTable("ThirdPartyErrors").Row(new { Source = source });
        }
    }
}
