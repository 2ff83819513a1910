using FluentMigrator;

namespace TorroRex.Data.Migrations
{
    /// <summary>Admin users' names and audit columns, global settings and app versions.</summary>
    [Migration(202612131500)]
    public class M202612131500_Accounts : Migration
    {
        public override void Up()
        {
            Alter.Table("Users")
                .AddColumn("Name").AsString(200).Nullable()
                .AddColumn("Email").AsString(200).Nullable()
                .AddColumn("CreatedBy").AsInt32().Nullable()
                .AddColumn("CreatedDate").AsDateTime().Nullable()
                .AddColumn("UpdatedBy").AsInt32().Nullable()
                .AddColumn("UpdatedDate").AsDateTime().Nullable();

            Create.Table("GlobalSettings")
                .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                .WithColumn("Key").AsString(200).NotNullable().Unique()
                .WithColumn("Value").AsString(int.MaxValue).Nullable();

            Create.Table("AppVersions")
                .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                .WithColumn("OperatingSystem").AsString(20).NotNullable()
                .WithColumn("AndroidType").AsString(20).NotNullable()
                .WithColumn("MinimumVersion").AsString(20).NotNullable()
                .WithColumn("LatestVersion").AsString(20).NotNullable();

            Insert.IntoTable("AppVersions")
                .Row(new { OperatingSystem = "Android", AndroidType = "Battlefy", MinimumVersion = "2.0.0", LatestVersion = "2.1.0" })
                .Row(new { OperatingSystem = "Android", AndroidType = "Huawei", MinimumVersion = "2.0.0", LatestVersion = "2.1.0" })
                .Row(new { OperatingSystem = "iOS", AndroidType = "NotInitialized", MinimumVersion = "2.0.0", LatestVersion = "2.1.0" });
        }

        public override void Down()
        {
            Delete.Table("AppVersions");
            Delete.Table("GlobalSettings");
            Delete.Column("Name").Column("Email").Column("CreatedBy").Column("CreatedDate").Column("UpdatedBy").Column("UpdatedDate").FromTable("Users");
        }
    }
}
