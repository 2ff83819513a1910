using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>Promo-code batches, pools, their plan discounts and codes; promotions; acquisition codes; referral codes, their uses and terms.</summary>
    [Migration(202612140000)]
    public class M202612140000_Promotions : Migration
    {
        public override void Up()
        {
            Create.TableWithId("PromoCodeBatches")
                .WithColumn("BatchName").AsString(200).NotNullable()
                .WithColumn("Prefix").AsString(20).NotNullable()
                .WithColumn("Context").AsString(20).NotNullable()
                .WithColumn("ExpiryDate").AsDateTime().Nullable()
                .WithColumn("IsActive").AsBoolean().NotNullable()
                .WithColumn("CreatedBy").AsString(100).Nullable()
                .WithColumn("CreatedAt").AsDateTime().NotNullable();
            Create.TableWithId("PromoCodePools")
                .WithColumn("Name").AsString(200).NotNullable()
                .WithColumn("Code").AsString(50).NotNullable().Unique()
                .WithColumn("Context").AsString(20).NotNullable()
                .WithColumn("MaxUses").AsInt32().NotNullable()
                .WithColumn("ExpiryDate").AsDateTime().Nullable()
                .WithColumn("IsActive").AsBoolean().NotNullable()
                .WithColumn("CreatedBy").AsString(100).Nullable();
            Create.TableWithId("PromoCodePlans")
                .WithColumn("BatchId").AsInt32().Nullable().ForeignKey("PromoCodeBatches", "Id").OnDelete(System.Data.Rule.Cascade)
                .WithColumn("PoolId").AsInt32().Nullable().ForeignKey("PromoCodePools", "Id").OnDelete(System.Data.Rule.Cascade)
                .WithColumn("PlanId").AsInt32().NotNullable()
                .WithColumn("DiscountPercentage").AsDecimal(5, 2).NotNullable()
                .WithColumn("IsActive").AsBoolean().NotNullable();
            Create.TableWithId("GeneratedPromoCodes")
                .WithColumn("Code").AsString(50).NotNullable().Indexed()
                .WithColumn("BatchId").AsInt32().Nullable().ForeignKey("PromoCodeBatches", "Id")
                .WithColumn("PoolId").AsInt32().Nullable().ForeignKey("PromoCodePools", "Id")
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("ClientId").AsInt32().Nullable().ForeignKey("Clients", "Id")
                .WithColumn("PhoneNumber").AsString(20).Nullable()
                .WithColumn("PlanId").AsInt32().Nullable()
                .WithColumn("UpdatedAt").AsDateTime().Nullable();
            Create.TableWithId("Promotions")
                .WithColumn("Code").AsString(50).NotNullable().Unique()
                .WithColumn("OfferingId").AsString(50).NotNullable()
                .WithColumn("NameEn").AsString(200).Nullable()
                .WithColumn("NameAr").AsString(200).Nullable()
                .WithColumn("StartDate").AsDateTime().NotNullable()
                .WithColumn("EndDate").AsDateTime().NotNullable();
            Create.TableWithId("PromotionRedemptions")
                .WithColumn("PromotionId").AsInt32().NotNullable().ForeignKey("Promotions", "Id")
                .WithColumn("Msisdn").AsString(20).NotNullable().Indexed()
                .WithColumn("ClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id")
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("Date").AsDateTime().NotNullable();
            Create.TableWithId("AcquisitionPromoCodes")
                .WithColumn("Code").AsString(50).NotNullable().Unique()
                .WithColumn("Prefix").AsString(20).Nullable()
                .WithColumn("DiscountAmount").AsDecimal(12, 2).NotNullable()
                .WithColumn("ClientId").AsInt32().Nullable().ForeignKey("Clients", "Id")
                .WithColumn("OrderId").AsInt32().Nullable().ForeignKey("OtoOrders", "Id")
                .WithColumn("AppliedAmount").AsDecimal(12, 2).NotNullable().WithDefaultValue(0);
            Create.TableWithId("ClientReferralCodes")
                .WithColumn("Msisdn").AsString(20).NotNullable().Unique()
                .WithColumn("Code").AsString(50).NotNullable().Unique();
            Create.TableWithId("ReferralCodeLogs")
                .WithColumn("Code").AsString(50).NotNullable()
                .WithColumn("ReferrerMsisdn").AsString(20).NotNullable().Indexed()
                .WithColumn("RefereeClientId").AsInt32().NotNullable().ForeignKey("Clients", "Id")
                .WithColumn("OrderId").AsInt32().NotNullable().ForeignKey("OtoOrders", "Id")
                .WithColumn("Discount").AsDecimal(12, 2).NotNullable()
                .WithColumn("Status").AsString(20).NotNullable()
                .WithColumn("Date").AsDateTime().NotNullable();
            Create.TableWithId("ReferralCodeTerms")
                .WithColumn("TermsEn").AsString(4000).NotNullable()
                .WithColumn("TermsAr").AsString(4000).NotNullable()
                .WithColumn("DiscountAmount").AsDecimal(12, 2).NotNullable()
                .WithColumn("RewardAmount").AsDecimal(12, 2).NotNullable();
            Insert.IntoTable("ReferralCodeTerms").Row(new
            {
                TermsEn = "Share your code: a friend who uses it on a new line's order gets 10 SAR off, and you get 10 SAR for each friend.",
                TermsAr = "شارك رمزك: يحصل صديقك الذي يستخدمه على طلب خط جديد على خصم 10 ريال، وتحصل على 10 ريال عن كل صديق.",
                DiscountAmount = 10, RewardAmount = 10
            });
        }

        public override void Down()
        {
            foreach (var table in new[] { "ReferralCodeTerms", "ReferralCodeLogs", "ClientReferralCodes", "AcquisitionPromoCodes", "PromotionRedemptions", "Promotions",
                "GeneratedPromoCodes", "PromoCodePlans", "PromoCodePools", "PromoCodeBatches" })
                Delete.Table(table);
        }
    }
}
