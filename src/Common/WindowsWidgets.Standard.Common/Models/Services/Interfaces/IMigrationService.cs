/*
 * Callbacks that seeding invokes: a first-run-aware migration and a notes migration.
 */
namespace WindowsWidgets.Standard.Common.Models.Services.Interfaces
{
    public interface IMigrationService
    {
        void Migrate(bool isFirstRun);
        void MigrateNotes();
    }
}
