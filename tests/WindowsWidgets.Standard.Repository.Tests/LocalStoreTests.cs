/*
 * xUnit builds a new instance for each test. Each instance gets its own SQLite file in the temp
 * folder, a Unity container with a call-recording MigrationService and a fixed family name, and a
 * WidgetRepository on that file, so tests share no data. Dispose releases pooled connections and
 * deletes the file. The tests cover seeding and re-seeding, settings by alias, instance filters
 * and updates, log filtering and cleanup, and CoreRepository's deferred writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Unity;
using WindowsWidgets.Standard.Common.Models.Services.Interfaces;
using WindowsWidgets.Standard.Repository.Main.Core;
using WindowsWidgets.Standard.Repository.Main.Core.Extensions;
using WindowsWidgets.Standard.Repository.Main.Models.BLL.WindowsWidgets.Entities;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Contexts;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries.Interfaces;
using Xunit;
using Dal = WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Entities;

namespace WindowsWidgets.Standard.Repository.Tests
{
    public class LocalStoreTests : IDisposable
    {
        /// <summary>
        /// Serves as the environment's family name and as the family of the non-external log entry,
        /// so the log test can check how the app's own entries are filtered.
        /// </summary>
        private const string OwnFamily = "WindowsWidgets_own";

        /// <summary>
        /// Records calls in order so a test can assert exactly which migrations SeedDb invoked.
        /// </summary>
        private class MigrationService : IMigrationService
        {
            public List<string> Calls { get; } = new List<string>();

            public void Migrate(bool isFirstRun) => Calls.Add("Migrate(" + isFirstRun + ")");

            public void MigrateNotes() => Calls.Add("MigrateNotes");
        }

        private class EnvironmentConstants : IEnvironmentConstants
        {
            public string PackageFamilyName => OwnFamily;
        }

        /// <summary>
        /// A Guid file name keeps tests in parallel and leftovers of earlier runs apart.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly UnityContainer container = new UnityContainer();
        private readonly MigrationService migrationService = new MigrationService();
        private readonly WidgetRepository repository;

        public LocalStoreTests()
        {
            container.RegisterInstance<IMigrationService>(migrationService);
            container.RegisterInstance<IEnvironmentConstants>(new EnvironmentConstants());
            repository = new WidgetRepository(container, ConnectionString);
        }

        private string ConnectionString => "Data Source=" + file;

        /// <summary>
        /// Pooled Microsoft.Data.Sqlite connections keep the file open, so the pools are cleared
        /// first; otherwise the delete can fail because the file is in use.
        /// </summary>
        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            File.Delete(file);
        }

        /// <summary>
        /// A new database gets five settings and the calls Migrate(True) then Migrate(False).
        /// Seeding the same file again after one setting is removed calls only MigrateNotes.
        /// </summary>
        [Fact]
        public void SeedDbSeedsNewDatabaseAndMigratesOlderVersion()
        {
            repository.SeedDb();
            var settings = repository.GetQuery<IKeyValueSettingQuery>();
            long nextReview = long.Parse(settings.GetSettingValue("NextReviewDate"));
            // The seeded date is expected one week ahead within a minute. For example, if now is
            // 1,000,000 seconds, a value from 1,604,740 to 1,604,860 passes, since 7 × 86,400 =
            // 604,800.
            Assert.InRange(nextReview - DateTimeOffset.UtcNow.AddDays(7).ToUnixTimeSeconds(), -60, 60);
            Assert.Equal("3.3.39.0", settings.GetSettingValue("SeenChangeLogVersion"));
            Assert.True(settings.Exists("DefaultSkinToUse"));
            Assert.Null(settings.GetSettingValue("DefaultSkinToUse"));
            Assert.Equal("false", settings.GetSettingValue("RedeemedPromoCode"));
            Assert.Equal("false", settings.GetSettingValue("MigratedFromv3"));
            Assert.Equal(new[] { "Migrate(True)", "Migrate(False)" }, migrationService.Calls);

            // Removes one seeded setting by its stored code through the low-level DAL entities.
            repository.Execute(() =>
            {
                repository.Delete(repository.GetData<Dal.KeyValueSetting>().Single(p => p.SettingCode == "0xaa0b14ef"));
                repository.SaveAll();
            });
            // Cleared so the next assertion sees only the calls of the second seeding.
            migrationService.Calls.Clear();
            // A second repository on the same file acts as a later app start; the first
            // repository's settings query still reads that file.
            new WidgetRepository(container, ConnectionString).SeedDb();
            Assert.Equal("false", settings.GetSettingValue("MigratedFromv3"));
            Assert.Equal(new[] { "MigrateNotes" }, migrationService.Calls);
        }

        [Fact]
        public void SettingsByAlias()
        {
            var settings = repository.GetQuery<IKeyValueSettingQuery>();
            // SeedDb is not called here, so the alias is absent until it is added.
            Assert.False(settings.Exists("SeenChangeLogVersion"));
            // A setting is stored under the code derived from its alias, and lookups by the alias
            // find it through that code.
            settings.AddSetting(new KeyValueSetting { SettingCode = "SeenChangeLogVersion".ToSettingCode(), Value = "1.0" });
            Assert.True(settings.Exists("SeenChangeLogVersion"));
            Assert.Equal("1.0", settings.GetSettingValue("SeenChangeLogVersion"));
            settings.UpdateSetting("SeenChangeLogVersion", "2.0");
            Assert.Equal("2.0", settings.GetSettingValue("SeenChangeLogVersion"));
            // An unknown alias reads as null rather than throwing.
            Assert.Null(settings.GetSettingValue("UnknownAlias"));
        }

        [Fact]
        public void WidgetAndSkinInstances()
        {
            var instances = repository.GetQuery<IExtensionInstanceQuery>();
            instances.AddInstance(new ExtensionInstance { IsEnabled = true, WidgetCatalogId = "clock", SkinCatalogId = "dark" });
            instances.AddInstance(new ExtensionInstance { IsEnabled = false, WidgetCatalogId = "clock" });
            // GetAll with no argument returns only enabled instances and GetAll(false) only
            // disabled ones. A string matches widget or skin catalog id regardless of the flag,
            // and both arguments combine the filters.
            var enabled = Assert.Single(instances.GetAll());
            Assert.False(Assert.Single(instances.GetAll(false)).IsEnabled);
            Assert.Equal(2, instances.GetAll("clock").Count);
            Assert.Equal(enabled.Id, Assert.Single(instances.GetAll("dark")).Id);
            Assert.NotEqual(enabled.Id, Assert.Single(instances.GetAll("clock", false)).Id);
            // NumberOfInstances counts enabled instances only, so the disabled clock is not
            // counted.
            Assert.Equal(1, instances.NumberOfInstances("clock"));

            instances.UpdateSkin(enabled.Id, "light", "skin");
            instances.UpdateWidgetData(enabled.Id, "widget");
            instances.ChangeEnable(enabled.Id, false);
            // Updating the skin of an unknown id neither throws nor creates a row, as the empty
            // result for "none" shows.
            instances.UpdateSkin(Guid.NewGuid(), "none", null);
            var found = instances.FindInstance(enabled.Id);
            Assert.Equal(("light", "skin", "widget", false), (found.SkinCatalogId, found.SkinData, found.WidgetData, found.IsEnabled));
            Assert.Empty(instances.GetAll("none"));
            // Disabling the only enabled clock drops the count from 1 to 0.
            Assert.Equal(0, instances.NumberOfInstances("clock"));

            instances.DeleteInstance(enabled.Id);
            Assert.Null(instances.FindInstance(enabled.Id));
            // With the enabled one deleted, the null filter still lists the remaining disabled
            // instance.
            Assert.Single(instances.GetAll((bool?)null));
        }

        [Fact]
        public void LogKeepsNewestAndCleansUpOld()
        {
            var log = repository.GetQuery<ILogQuery>();
            log.AddToLog(new Log { PackageFamilyName = OwnFamily, Title = "own" });
            log.AddToLog(new Log { PackageFamilyName = "Other", Title = "other", IsExternal = true });
            // The entry added later comes first.
            Assert.Equal(new[] { "other", "own" }, log.GetTop100Logs().Select(p => p.Title));
            Assert.Equal("other", Assert.Single(log.GetTop100Logs("Other")).Title);
            // The app's own family gives no entries, although the "own" entry is stored under that
            // family.
            Assert.Empty(log.GetTop100Logs(OwnFamily));

            repository.Execute(() =>
            {
                var own = repository.GetData<Dal.Log>().Single(p => p.Title == "own");
                // Backdating by four months makes the entry old enough for CleanUpLog to remove,
                // while the fresh external entry stays.
                own.CreatedAt = DateTime.UtcNow.AddMonths(-4);
                repository.Update(own);
                repository.SaveAll();
            });
            log.CleanUpLog();
            Assert.Equal("other", Assert.Single(log.GetTop100Logs()).Title);
        }

        /// <summary>
        /// Runs CoreRepository directly on a WidgetContext for the same file. Insert, Update,
        /// ReplaceExisting and Delete are staged and reach the database only at SaveAll.
        /// </summary>
        [Fact]
        public void CoreRepositoryWritesAtSaveAll()
        {
            var core = new CoreRepository(new WidgetContext(ConnectionString));
            var first = new Dal.KeyValueSetting { CreatedAt = DateTime.UtcNow, SettingCode = "a", Value = "1" };
            core.Insert(first);
            core.SaveAll();
            first.Value = "2";
            core.Update(first);
            core.SaveAll();
            // Single also checks that Update changed the existing row rather than adding a second
            // one.
            Assert.Equal("2", core.GetData<Dal.KeyValueSetting>().Single().Value);

            var second = new Dal.KeyValueSetting { CreatedAt = DateTime.UtcNow, SettingCode = "b", Value = "3" };
            core.ReplaceExisting(first, second);
            // Before SaveAll the replacement is still pending, so the old code "a" is read back.
            Assert.Equal("a", core.GetData<Dal.KeyValueSetting>().Single().SettingCode);
            core.SaveAll();
            // After SaveAll the old row is gone and the new row is the only one.
            Assert.Equal("b", core.GetData<Dal.KeyValueSetting>().Single().SettingCode);

            core.Delete(second);
            core.SaveAll();
            Assert.Empty(core.GetData<Dal.KeyValueSetting>());
        }
    }
}
