using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>Game configurations and plays, and the free event tickets of winners.</summary>
    [Migration(202612140200)]
    public class M202612140200_Games : Migration
    {
        public override void Up()
        {
            Create.TableWithId("GameConfigurations")
                .WithColumn("NameEn").AsString(200).NotNullable()
                .WithColumn("NameAr").AsString(200).Nullable()
                .WithColumn("BenefitId").AsInt32().NotNullable().ForeignKey("FreeUnits", "Id")
                .WithColumn("Cost").AsDecimal(12, 2).NotNullable()
                .WithColumn("IsActive").AsBoolean().NotNullable()
                .WithAuditColumns();
            Create.TableWithId("GameTransactions")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id").Indexed()
                .WithColumn("GameConfigurationId").AsInt32().NotNullable()
                .WithColumn("BenefitId").AsInt32().NotNullable()
                .WithColumn("Amount").AsDecimal(12, 2).NotNullable()
                .WithColumn("Date").AsDateTime().NotNullable();
            Create.TableWithId("BlueIDsTickets")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id")
                .WithColumn("CreationDate").AsDateTime().NotNullable()
                .WithColumn("Email").AsString(200).Nullable()
                .WithColumn("Msisdn").AsString(20).Nullable()
                .WithColumn("gameId").AsInt32().NotNullable()
                .WithColumn("Gender").AsString(10).NotNullable()
                .WithColumn("IsConfirmed").AsBoolean().NotNullable()
                .WithColumn("NationalityId").AsInt32().Nullable()
                .WithColumn("Name").AsString(300).Nullable();
            Create.TableWithId("WebookTickets")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id")
                .WithColumn("GameId").AsInt32().NotNullable()
                .WithColumn("Msisdn").AsString(20).NotNullable()
                .WithColumn("Email").AsString(200).Nullable()
                .WithColumn("EventId").AsString(50).NotNullable()
                .WithColumn("BookingId").AsString(50).NotNullable()
                .WithColumn("Date").AsDateTime().NotNullable();
            Insert.IntoTable("ThirdPartyErrors")
                .Row(new { Source = "Webook", Code = "NoSeats", MessageEn = "There are no free seats at the coming events.", MessageAr = "لا توجد مقاعد متاحة في الفعاليات القادمة." })
                .Row(new { Source = "Alhilal", Code = "CustomerExists", MessageEn = "This number is a club member already.", MessageAr = "هذا الرقم عضو في النادي بالفعل." });
        }

        public override void Down()
        {
            foreach (var table in new[] { "WebookTickets", "BlueIDsTickets", "GameTransactions", "GameConfigurations" })
                Delete.Table(table);
            foreach (var source in new[] { "Webook", "Alhilal" })
                Delete.FromTable("ThirdPartyErrors").Row(new { Source = source });
        }
    }
}
