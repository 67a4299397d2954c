/*
 * SQLite EF Core context exposing three entity sets as public DbSet properties, which
 * CoreRepository finds by reflection; a new entity type needs such a property here before the
 * repository can reach it.
 */
using Microsoft.EntityFrameworkCore;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Entities;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Contexts
{
    public class WidgetContext : DbContext
    {
        public WidgetContext()
        {
            // The parameterless constructor points at a hard-coded database file; WidgetRepository
            // passes its own connection string instead.
            this.ConnectionString = @"Data Source=C:\Users\someuser\Desktop\TodoList\TodoDataAccess\todo.db";
        }

        public WidgetContext(string connectionString)
        {
            this.ConnectionString = connectionString;
        }

        private string ConnectionString { get; set; }

        public virtual DbSet<Log> Log { get; set; }
        public virtual DbSet<ExtensionInstance> ExtensionInstance { get; set; }
        public virtual DbSet<KeyValueSetting> KeyValueSetting { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite(this.ConnectionString);
            base.OnConfiguring(optionsBuilder);
        }
    }
}
