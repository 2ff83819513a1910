using System;
using FluentMigrator;
using TorroRex.Common.Helpers;
using TorroRex.Entities.Enums;

namespace TorroRex.Data.Migrations
{
    /// <summary>
    /// The base tables: accounts and session tokens, and the first admin account (login admin,
    /// password Admin@12345) with every admin claim.
    /// </summary>
    [Migration(201901231233)]
    public class M201901231233_FirstMigration : Migration
    {
        public override void Up()
        {
            Create.Table("Users")
                .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                .WithColumn("Login").AsString(100).NotNullable().Unique()
                .WithColumn("PasswordHash").AsString(200).NotNullable()
                .WithColumn("Type").AsString(30).NotNullable()
                .WithColumn("Claims").AsCustom("text[]").NotNullable();

            Create.Table("SessionTokens")
                .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                .WithColumn("Token").AsString(100).NotNullable().Unique()
                .WithColumn("Type").AsString(30).NotNullable()
                .WithColumn("UserId").AsInt32().Nullable().ForeignKey("Users", "Id")
                .WithColumn("ClientId").AsInt32().Nullable()
                .WithColumn("PrimaryClientId").AsInt32().Nullable()
                .WithColumn("GameConfigurationId").AsInt32().Nullable()
                .WithColumn("PhoneNumber").AsString(20).Nullable()
                .WithColumn("Claims").AsCustom("text[]").NotNullable()
                .WithColumn("IsGuest").AsBoolean().NotNullable()
                .WithColumn("IsReadOnly").AsBoolean().NotNullable()
                .WithColumn("ExpiresAt").AsDateTime().NotNullable();

            Execute.ParameterizedSql("INSERT INTO \"Users\" (\"Login\", \"PasswordHash\", \"Type\", \"Claims\") VALUES (@login, @hash, @type, @claims)",
                ("login", "admin"), ("hash", PasswordHelper.Hash("Admin@12345")), ("type", nameof(SessionTokenType.Admin)), ("claims", Enum.GetNames<AdminClaimType>()));
        }

        public override void Down()
        {
            Delete.Table("SessionTokens");
            Delete.Table("Users");
        }
    }
}
