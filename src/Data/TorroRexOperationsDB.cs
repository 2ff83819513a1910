using Microsoft.EntityFrameworkCore;
using TorroRex.Entities.Database.Models;

namespace TorroRex.Entities.Database.TorroRexOperationsDB
{
    /// <summary>
    /// The operations database. Its tables are made by the FluentMigrator migrations in
    /// TorroRex.Data.Migrations; enums are stored by name.
    /// </summary>
    public class TorroRexOperationsDB : DbContext
    {
        public TorroRexOperationsDB(DbContextOptions<TorroRexOperationsDB> options) : base(options)
        {
        }

        public DbSet<User> Users { get; set; }
        public DbSet<SessionToken> SessionTokens { get; set; }
        public DbSet<GlobalSettings> GlobalSettings { get; set; }
        public DbSet<AppVersion> AppVersions { get; set; }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            configurationBuilder.Properties<System.Enum>().HaveConversion<string>();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<User>().PrimitiveCollection(x => x.Claims).ElementType().HasConversion<string>();
            modelBuilder.Entity<SessionToken>().PrimitiveCollection(x => x.Claims).ElementType().HasConversion<string>();
        }
    }
}
