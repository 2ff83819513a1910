using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>
    /// Stores and store types, tags, plan tags and categories, recharge and transfer
    /// denominations, roaming tariffs and details, blacklisted national IDs, number category
    /// mappings, value-added services, clients and their interests, offers and commitments. The
    /// plan claims Plans and Create are the same as CanViewPlanList and CanManagePlans.
    /// </summary>
    [Migration(202612131700)]
    public class M202612131700_CatalogII : Migration
    {
        public override void Up()
        {
            Create.TableWithId("StoreTypes").WithAuditColumns()
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).Nullable();
            Create.TableWithId("Stores").WithAuditColumns()
                .WithColumn("NameEn").AsString(200).NotNullable()
                .WithColumn("NameAr").AsString(200).Nullable()
                .WithColumn("StoreTypeId").AsInt32().Nullable().ForeignKey("StoreTypes", "Id").OnDelete(System.Data.Rule.SetNull)
                .WithColumn("City").AsString(100).Nullable()
                .WithColumn("Region").AsString(100).Nullable()
                .WithColumn("AddressEn").AsString(500).Nullable()
                .WithColumn("AddressAr").AsString(500).Nullable()
                .WithColumn("Latitude").AsDouble().Nullable()
                .WithColumn("Longitude").AsDouble().Nullable()
                .WithColumn("PhoneNumber").AsString(20).Nullable()
                .WithColumn("WorkingHours").AsString(200).Nullable()
                .WithColumn("BenefitImage").AsString(int.MaxValue).Nullable()
                .WithColumn("CoverImage").AsString(int.MaxValue).Nullable()
                .WithColumn("IconImage").AsString(int.MaxValue).Nullable();
            Create.TableWithId("Tags").WithAuditColumns()
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).Nullable()
                .WithColumn("Group").AsString(100).Nullable()
                .WithColumn("Position").AsInt32().NotNullable();
            Create.TableWithId("PlanTags")
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).Nullable()
                .WithColumn("Color").AsString(20).Nullable();
            Create.TableWithId("PlanCategories")
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).Nullable()
                .WithColumn("Order").AsInt32().NotNullable();
            Create.TableWithId("RechargeDenominations")
                .WithColumn("Amount").AsDecimal(12, 2).NotNullable()
                .WithColumn("LabelEn").AsString(100).Nullable()
                .WithColumn("LabelAr").AsString(100).Nullable()
                .WithColumn("IsActive").AsBoolean().NotNullable();
            Create.TableWithId("TransferDenominations")
                .WithColumn("Amount").AsDecimal(12, 2).NotNullable();
            Create.TableWithId("RoamingTariffs").WithAuditColumns()
                .WithColumn("CountryId").AsInt32().NotNullable().ForeignKey("Countries", "Id")
                .WithColumn("Zone").AsString(50).Nullable()
                .WithColumn("OutgoingCallRate").AsDecimal(12, 2).NotNullable()
                .WithColumn("IncomingCallRate").AsDecimal(12, 2).NotNullable()
                .WithColumn("SmsRate").AsDecimal(12, 2).NotNullable()
                .WithColumn("DataRate").AsDecimal(12, 2).NotNullable();
            Create.TableWithId("RoamingDetails")
                .WithColumn("TitleEn").AsString(200).Nullable()
                .WithColumn("TitleAr").AsString(200).Nullable()
                .WithColumn("DescriptionEn").AsString(int.MaxValue).Nullable()
                .WithColumn("DescriptionAr").AsString(int.MaxValue).Nullable()
                .WithColumn("ImageUrl").AsString(500).Nullable();
            Create.TableWithId("BlacklistedNationalIDs").WithAuditColumns()
                .WithColumn("NationalId").AsString(20).NotNullable().Unique()
                .WithColumn("Reason").AsString(500).Nullable();
            Create.TableWithId("NumberCategoryMappings")
                .WithColumn("CategoryCode").AsString(50).NotNullable()
                .WithColumn("Tier").AsString(20).NotNullable()
                .WithColumn("NameEn").AsString(100).Nullable()
                .WithColumn("NameAr").AsString(100).Nullable()
                .WithColumn("Price").AsDecimal(12, 2).NotNullable()
                .WithColumn("PlanId").AsInt32().Nullable();
            Create.TableWithId("ValueAddeds").WithAuditColumns()
                .WithColumn("Type").AsString(10).NotNullable().Unique()
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).Nullable()
                .WithColumn("DescriptionEn").AsString(int.MaxValue).Nullable()
                .WithColumn("DescriptionAr").AsString(int.MaxValue).Nullable()
                .WithColumn("Url").AsString(500).Nullable()
                .WithColumn("ImageUrl").AsString(500).Nullable();
            Create.TableWithId("Clients")
                .WithColumn("Guid").AsGuid().NotNullable()
                .WithColumn("FirstName").AsString(100).Nullable()
                .WithColumn("LastName").AsString(100).Nullable()
                .WithColumn("Email").AsString(200).Nullable()
                .WithColumn("PhoneNumber").AsString(20).Nullable()
                .WithColumn("RegistrationDate").AsDateTime().NotNullable();
            Create.TableWithId("Interests").WithAuditColumns()
                .WithColumn("NameEn").AsString(100).NotNullable()
                .WithColumn("NameAr").AsString(100).Nullable()
                .WithColumn("IconUrl").AsString(500).Nullable();
            Create.Table("ClientInterests")
                .WithColumn("ClientId").AsInt32().PrimaryKey().ForeignKey("Clients", "Id").OnDelete(System.Data.Rule.Cascade)
                .WithColumn("InterestId").AsInt32().PrimaryKey().ForeignKey("Interests", "Id").OnDelete(System.Data.Rule.Cascade);
            Create.TableWithId("Offers").WithAuditColumns()
                .WithColumn("TitleEn").AsString(200).NotNullable()
                .WithColumn("TitleAr").AsString(200).Nullable()
                .WithColumn("DescriptionEn").AsString(int.MaxValue).Nullable()
                .WithColumn("DescriptionAr").AsString(int.MaxValue).Nullable()
                .WithColumn("ImageUrl").AsString(500).Nullable()
                .WithColumn("Price").AsDecimal(12, 2).Nullable()
                .WithColumn("StartDate").AsDateTime().Nullable()
                .WithColumn("EndDate").AsDateTime().Nullable()
                .WithColumn("IsActive").AsBoolean().NotNullable();
            Create.TableWithId("Commitments")
                .WithColumn("Msisdn").AsString(20).NotNullable().Indexed()
                .WithColumn("ClientId").AsInt32().Nullable()
                .WithColumn("DescriptionEn").AsString(500).Nullable()
                .WithColumn("DescriptionAr").AsString(500).Nullable()
                .WithColumn("StartDate").AsDateTime().NotNullable()
                .WithColumn("EndDate").AsDateTime().NotNullable()
                .WithColumn("MonthlyAmount").AsDecimal(12, 2).NotNullable()
                .WithColumn("EarlyTerminationFee").AsDecimal(12, 2).NotNullable()
                .WithColumn("UserId").AsInt32().Nullable();

            var transfers = Insert.IntoTable("TransferDenominations");
            foreach (var amount in new[] { 5, 10, 20, 50, 100 })
                transfers.Row(new { Amount = amount });
            Insert.IntoTable("RoamingDetails").Row(new
            {
                TitleEn = "Roaming",
                TitleAr = "التجوال",
                DescriptionEn = "Stay connected abroad at the rates of each country.",
                DescriptionAr = "ابق على اتصال في الخارج بأسعار كل دولة."
            });

            foreach (var table in new[] { "Users", "SessionTokens" })
                Execute.ParameterizedSql($"UPDATE \"{table}\" SET \"Claims\" = array_remove(array_remove(\"Claims\", @plans), @create)", ("plans", "Plans"), ("create", "Create"));
        }

        public override void Down()
        {
            foreach (var table in new[] { "Commitments", "Offers", "ClientInterests", "Interests", "Clients", "ValueAddeds", "NumberCategoryMappings",
                "BlacklistedNationalIDs", "RoamingDetails", "RoamingTariffs", "TransferDenominations", "RechargeDenominations", "PlanCategories",
                "PlanTags", "Tags", "Stores", "StoreTypes" })
                Delete.Table(table);
        }
    }
}
