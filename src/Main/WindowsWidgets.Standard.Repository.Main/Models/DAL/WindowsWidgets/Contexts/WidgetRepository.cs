/*
 * SQLite-backed repository that builds a fresh WidgetContext for each unit of work. The
 * constructor registers the query singletons and itself in the Unity container, then migrates the
 * schema. Execute serializes callers on one lock, swaps a new context into the shared Context
 * property, runs the callback, then disposes that context. Inherited calls such as GetData, Insert
 * and SaveAll made inside the callback all use that context. SeedDb fills and upgrades the
 * settings table inside one such call.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using WindowsWidgets.Standard.Common.Utilities.Extensions;
using WindowsWidgets.Standard.Repository.Main.Core;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Contexts.Interfaces;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Entities;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries.Interfaces;
using WindowsWidgets.Standard.Repository.Maps;
using WindowsWidgets.Standard.Repository.Maps.Interfaces;
using Unity;
using WindowsWidgets.Standard.Common.Models.Services.Interfaces;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Contexts
{
    public class WidgetRepository : CoreRepository, IWidgetRepository
    {
        #region Private Variables

        /// <summary>
        /// Shared by all four Execute overloads, so only one callback at a time works on the single
        /// Context property.
        /// </summary>
        private object locker = new object();

        #endregion Private Variables

        #region Construtor

        public WidgetRepository(IUnityContainer unityContainer, string connectionString)
            : base(connectionString)
        {
            UnityContainer = unityContainer;

            UnityContainer.RegisterSingleton<ILogQuery, LogQuery>();
            UnityContainer.RegisterSingleton<IExtensionInstanceQuery, ExtensionInstanceQuery>();
            UnityContainer.RegisterSingleton<IKeyValueSettingQuery, KeyValueSettingQuery>();
            UnityContainer.RegisterSingleton<IMapping, Mapping>();
            UnityContainer.RegisterInstance<IWidgetRepository>(this);

            // Migrates through a context that stays in Context until the next Execute replaces it,
            // before any seeding or query runs.
            GetNewContext().Database.Migrate();
        }
        #endregion Construtor

        #region Properties

        private IUnityContainer UnityContainer { get; set; }

        private IMigrationService MigrationService
        {
            // Resolved from the container on every read, so IMigrationService must be registered
            // before SeedDb needs it.
            get { return UnityContainer.Resolve<IMigrationService>(); }
        }

        #endregion Properties

        #region Public Methods

        public void SeedDb()
        {
            bool seeding = false;

            Execute(() =>
            {
                #region Populate Setting

                // An empty table means a new database: write the four base settings and record
                // that this run seeded.
                if (GetData<KeyValueSetting>().Count() == 0)
                {
                    Insert<KeyValueSetting>(new KeyValueSetting()
                    {
                        SettingCode = "0x138f94bf", // "NextReviewDate"
                        Value = DateTime.UtcNow.AddDays(7).ToEpochTime().ToString()
                    });
                    
                    Insert<KeyValueSetting>(new KeyValueSetting()
                    {
                        SettingCode = "0xbda12014", // "SeenChangeLogVersion"
                        Value = "3.3.39.0"
                    });

                    Insert<KeyValueSetting>(new KeyValueSetting()
                    {
                        SettingCode = "0x9ac6af2a", // "DefaultSkinToUse"
                        Value = null
                    });

                    Insert<KeyValueSetting>(new KeyValueSetting()
                    {
                        SettingCode = "0x774e933d",  // "RedeemedPromoCode"
                        Value = "false"
                    });

                    seeding = true;
                    SaveAll();
                }
                #endregion Populate Setting

                // Exactly four rows means either this run just seeded or the database predates the
                // fifth setting, so the fifth is added in both cases. For a new database: 0 rows,
                // four inserted, then the fifth, then both Migrate calls run. An older database
                // with 4 rows gets the fifth row and MigrateNotes. With 5 rows nothing runs.
                if (GetData<KeyValueSetting>().Count() == 4)
                {
                    Insert<KeyValueSetting>(new KeyValueSetting()
                    {
                        SettingCode = "0xaa0b14ef", // "MigratedFromv3",
                        Value = "false"
                    });
                    SaveAll();

                    if (!seeding)
                        MigrationService.MigrateNotes();
                }

                if (seeding)
                {
                    // Only a freshly seeded database runs both migration passes, first with true,
                    // then with false.
                    MigrationService.Migrate(true);
                    MigrationService.Migrate(false);
                }

            });
        }        

        public Microsoft.EntityFrameworkCore.DbContext GetNewContext()
        {
            // Every inherited method works on whichever context was assigned last, so this call
            // redirects all of them.
            Context = new WidgetContext(this.ConnectionString);
            return Context;
        }

        public TEntity GetQuery<TEntity>()
        {
            return UnityContainer.Resolve<TEntity>();
        }

        public void Execute(Action p)
        {
            lock (locker)
            {
                // The context is disposed when the callback returns, so changes left without
                // SaveAll are lost and deferred queries can't be enumerated afterwards.
                using (GetNewContext())
                {
                    p();
                }
            }
        }

        public void Execute(Action<DbContext> p)
        {
            lock (locker)
            {
                using (var ctx = GetNewContext())
                {
                    p(ctx);
                }
            }
        }

        public TResult Execute<TResult>(Func<TResult> p)
        {
            lock (locker)
            {
                using (GetNewContext())
                {
                    // Return a materialized result such as a List, because an IQueryable would
                    // outlive its disposed context.
                    return p();
                }
            }
        }

        public TResult Execute<TResult>(Func<DbContext, TResult> p)
        {
            lock (locker)
            {
                using (var ctx = GetNewContext())
                {
                    return p(ctx);
                }
            }
        }

        public override bool SaveAll()
        {
            // Detects property edits first, so changed entities already show as Modified in the
            // loops below.
            Context.ChangeTracker.DetectChanges();

            var now = DateTime.UtcNow;
            // Every tracked entity needs Id, CreatedAt and UpdatedAt properties, as EntityBase
            // provides, because looking up a property by a name that doesn't exist throws.
            foreach (var entry in Context.ChangeTracker.Entries().Where(e => e.State == EntityState.Added))
            {
                if (entry.Property("Id").CurrentValue == null)
                    entry.Property("Id").CurrentValue = Guid.NewGuid();

                // Added rows get CreatedAt and UpdatedAt from one shared timestamp, so a Log and a
                // setting added in the same save record identical times.
                entry.Property("CreatedAt").CurrentValue = now;
                entry.Property("UpdatedAt").CurrentValue = now;
            }

            foreach (var entry in Context.ChangeTracker.Entries().Where(e => e.State == EntityState.Modified))
            {
                entry.Property("UpdatedAt").CurrentValue = now;
            }

            return base.SaveAll();
        }
        #endregion Public Methods
    }
}
