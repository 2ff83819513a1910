using FluentMigrator.Builders.Create;
using FluentMigrator.Builders.Create.Table;
using FluentMigrator.Builders.Execute;
using Npgsql;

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

        /// <summary>Runs a statement with its values as parameters (@name).</summary>
        public static void ParameterizedSql(this IExecuteExpressionRoot execute, string sql, params (string Name, object Value)[] parameters)
        {
            execute.WithConnection((connection, transaction) =>
            {
                using var command = (NpgsqlCommand)connection.CreateCommand();
                command.Transaction = (NpgsqlTransaction)transaction;
                command.CommandText = sql;
                foreach (var (name, value) in parameters)
                    command.Parameters.AddWithValue(name, value);
                command.ExecuteNonQuery();
            });
        }
    }
}
