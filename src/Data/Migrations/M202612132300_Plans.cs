using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>Primary and secondary plans over the billing system's offerings, below-the-line offers, and the junior pop-up.</summary>
    [Migration(202612132300)]
    public class M202612132300_Plans : Migration
    {
        public override void Up()
        {
            foreach (var table in new[] { "PrimaryPlans", "SecondaryPlans" })
            {
                var plans = Create.TableWithId(table)
                    .WithColumn("NameEn").AsString(200).NotNullable()
                    .WithColumn("NameAr").AsString(200).Nullable()
                    .WithColumn("DescriptionEn").AsString(2000).Nullable()
                    .WithColumn("DescriptionAr").AsString(2000).Nullable()
                    .WithColumn("OfferingId").AsString(50).NotNullable().Indexed()
                    .WithColumn("PackageId").AsString(50).Nullable()
                    .WithColumn("Price").AsDecimal(12, 2).NotNullable()
                    .WithColumn("PaymentType").AsString(20).Nullable()
                    .WithColumn("PlanCategoryId").AsInt32().Nullable().ForeignKey("PlanCategories", "Id")
                    .WithColumn("IsOnboarding").AsBoolean().NotNullable()
                    .WithColumn("IsActive").AsBoolean().NotNullable()
                    .WithColumn("IsDeleted").AsBoolean().NotNullable().WithDefaultValue(false)
                    .WithAuditColumns();
                if (table == "PrimaryPlans")
                    plans.WithColumn("IsBlue").AsBoolean().NotNullable();
                else
                    plans.WithColumn("PlanType").AsString(20).NotNullable();
            }
            Create.TableWithId("BTLOffers")
                .WithColumn("Msisdn").AsString(20).NotNullable().Indexed()
                .WithColumn("OfferingId").AsString(50).NotNullable()
                .WithColumn("NameEn").AsString(200).Nullable()
                .WithColumn("NameAr").AsString(200).Nullable()
                .WithColumn("Price").AsDecimal(12, 2).NotNullable()
                .WithColumn("ExpiryDate").AsDateTime().NotNullable();
            Insert.IntoTable("PopUps").Row(new
            {
                Key = "junior", TitleEn = "A line for your child", TitleAr = "خط لطفلك", IsActive = true,
                BodyEn = "Add a junior line that shares your package, with the controls you choose.", BodyAr = "أضف خطاً لطفلك يشارك باقتك مع الضوابط التي تختارها."
            });
        }

        public override void Down()
        {
            Delete.Table("BTLOffers");
            Delete.Table("SecondaryPlans");
            Delete.Table("PrimaryPlans");
            Delete.FromTable("PopUps").Row(new { Key = "junior" });
        }
    }
}
