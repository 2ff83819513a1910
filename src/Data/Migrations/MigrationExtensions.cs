using FluentMigrator.Builders.Create;
using FluentMigrator.Builders.Create.Table;

namespace TorroRex.Data.Migrations
{
    public static class MigrationExtensions
    {
        /// <summary>A new table whose key is an identity column, Id.</summary>
        public static ICreateTableColumnOptionOrWithColumnSyntax TableWithId(this ICreateExpressionRoot create, string name) =>
            create.Table(name).WithColumn("Id").AsInt32().PrimaryKey().Identity();

        /// <summary>The columns of who made and last changed a row, and when.</summary>
        public static ICreateTableColumnOptionOrWithColumnSyntax WithAuditColumns(this ICreateTableColumnOptionOrWithColumnSyntax table) => table
            .WithColumn("CreatedBy").AsInt32().Nullable()
            .WithColumn("CreatedDate").AsDateTime().Nullable()
            .WithColumn("UpdatedBy").AsInt32().Nullable()
            .WithColumn("UpdatedDate").AsDateTime().Nullable();
    }
}
