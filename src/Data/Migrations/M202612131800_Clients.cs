using FluentMigrator;
using TorroRex.Common.Helpers;

namespace TorroRex.Data.Migrations
{
    /// <summary>
    /// The clients' accounts (password, national ID, nationality, language), lines, one-time codes,
    /// password resets, early access, PINs, secondary lines, addresses, devices, contact requests,
    /// SIM cards and ad events; and the SMS provider's account (login smsprovider, password
    /// SmsProvider@12345).
    /// </summary>
    [Migration(202612131800)]
    public class M202612131800_Clients : Migration
    {
        public override void Up()
        {
            Alter.Table("Clients")
                .AddColumn("PasswordHash").AsString(200).Nullable()
                .AddColumn("NationalId").AsString(20).Nullable()
                .AddColumn("NationalityId").AsInt32().Nullable().ForeignKey("Nationalities", "Id")
                .AddColumn("Language").AsString(20).NotNullable().WithDefaultValue("English");
            Create.Index().OnTable("Clients").OnColumn("PhoneNumber");
            Create.TableWithId("ClientLines")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id").OnDelete(System.Data.Rule.Cascade)
                .WithColumn("Msisdn").AsString(20).NotNullable().Indexed()
                .WithColumn("Type").AsString(20).NotNullable()
                .WithColumn("MainMsisdn").AsString(20).Nullable()
                .WithColumn("IccId").AsString(30).Nullable()
                .WithColumn("PaymentType").AsString(20).Nullable()
                .WithColumn("IsActive").AsBoolean().NotNullable()
                .WithColumn("ActivationDate").AsDateTime().Nullable();
            Create.TableWithId("OTPCodes")
                .WithColumn("Target").AsString(200).NotNullable().Indexed()
                .WithColumn("Code").AsString(10).NotNullable()
                .WithColumn("Type").AsString(20).NotNullable()
                .WithColumn("AddedDate").AsDateTime().NotNullable()
                .WithColumn("ExpiresAt").AsDateTime().NotNullable()
                .WithColumn("IsUsed").AsBoolean().NotNullable();
            Create.TableWithId("PasswordResets")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id").OnDelete(System.Data.Rule.Cascade)
                .WithColumn("Token").AsString(100).NotNullable().Unique()
                .WithColumn("ExpiresAt").AsDateTime().NotNullable()
                .WithColumn("IsUsed").AsBoolean().NotNullable();
            Create.TableWithId("EarlyAccessCodes")
                .WithColumn("PhoneNumber").AsString(20).NotNullable().Unique()
                .WithColumn("ExpiryDate").AsDateTime().NotNullable()
                .WithColumn("AddedDate").AsDateTime().NotNullable();
            Create.TableWithId("SecurityPINs")
                .WithColumn("ClientId").AsInt32().NotNullable().Unique().ForeignKey("Clients", "Id").OnDelete(System.Data.Rule.Cascade)
                .WithColumn("PinHash").AsString(200).NotNullable()
                .WithColumn("UpdatedDate").AsDateTime().NotNullable();
            Create.TableWithId("SecondaryLines")
                .WithColumn("OwnerClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id").OnDelete(System.Data.Rule.Cascade)
                .WithColumn("Msisdn").AsString(20).NotNullable().Indexed()
                .WithColumn("Name").AsString(100).Nullable()
                .WithColumn("IsDefault").AsBoolean().NotNullable()
                .WithColumn("AddedDate").AsDateTime().NotNullable();
            Create.TableWithId("ClientAddresses")
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id").OnDelete(System.Data.Rule.Cascade)
                .WithColumn("Name").AsString(100).NotNullable()
                .WithColumn("City").AsString(100).Nullable()
                .WithColumn("District").AsString(100).Nullable()
                .WithColumn("Street").AsString(200).Nullable()
                .WithColumn("Building").AsString(50).Nullable()
                .WithColumn("PostalCode").AsString(20).Nullable()
                .WithColumn("Latitude").AsDouble().Nullable()
                .WithColumn("Longitude").AsDouble().Nullable()
                .WithColumn("IsDefaultShipping").AsBoolean().NotNullable();
            Create.TableWithId("ClientDeviceDetails")
                .WithColumn("ClientId").AsInt32().NotNullable()
                .WithColumn("Token").AsString(500).NotNullable().Unique()
                .WithColumn("CurrentVersion").AsString(20).Nullable()
                .WithColumn("DeviceType").AsString(20).NotNullable()
                .WithColumn("UpdatedDate").AsDateTime().NotNullable();
            Create.TableWithId("ContactUsRequests")
                .WithColumn("Name").AsString(200).NotNullable()
                .WithColumn("Email").AsString(200).Nullable()
                .WithColumn("PhoneNumber").AsString(20).Nullable()
                .WithColumn("Subject").AsString(200).Nullable()
                .WithColumn("Message").AsString(int.MaxValue).NotNullable()
                .WithColumn("AddedDate").AsDateTime().NotNullable();
            Create.TableWithId("AdjustEvents")
                .WithColumn("EventToken").AsString(100).Nullable()
                .WithColumn("ActivityKind").AsString(50).Nullable()
                .WithColumn("DeviceId").AsString(100).Nullable()
                .WithColumn("DeviceAdsId").AsString(100).Nullable()
                .WithColumn("Data").AsString(int.MaxValue).Nullable()
                .WithColumn("CreatedAt").AsDateTime().NotNullable();

            Execute.ParameterizedSql("INSERT INTO \"Users\" (\"Login\", \"PasswordHash\", \"Type\", \"Claims\") VALUES (@login, @hash, @type, @claims)",
                ("login", "smsprovider"), ("hash", PasswordHelper.Hash("SmsProvider@12345")), ("type", "SmsProvider"), ("claims", new string[0]));
        }

        public override void Down()
        {
            foreach (var table in new[] { "AdjustEvents", "ContactUsRequests", "ClientDeviceDetails", "ClientAddresses", "SecondaryLines",
                "SecurityPINs", "EarlyAccessCodes", "PasswordResets", "OTPCodes", "ClientLines" })
                Delete.Table(table);
            Delete.Column("PasswordHash").Column("NationalId").Column("NationalityId").Column("Language").FromTable("Clients");
        }
    }
}
