/*
 * A command-line walk through both stores, taking a SQLite file path and a mobile backend URL.
 * Locally it seeds the database through WidgetRepository, reads and changes settings, adds,
 * reskins and lists widget instances, and writes and reads the log. Remotely it adds wallpaper and
 * featured-widget rows, lists the rows of this run, deletes one and lists what is left. The Unity
 * container gets IEnvironmentConstants and IMigrationService before the repository is built from
 * it, and Database.MobileService is set before the first DataAccess call. Exit code 1 means wrong
 * arguments and 0 a finished run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Unity;
using WindowsWidgets.Standard.Common.Models.Services.Interfaces;
using WindowsWidgets.Standard.Repository.Azure;
using WindowsWidgets.Standard.Repository.Azure.Models;
using WindowsWidgets.Standard.Repository.Main.Models.BLL.WindowsWidgets.Entities;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Contexts;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries.Interfaces;

namespace WindowsWidgets.Standard.Example
{
    public class Program
    {
        private class EnvironmentConstants : IEnvironmentConstants
        {
            public string PackageFamilyName => "WindowsWidgets.Example_family";
        }

        /// <summary>
        /// Only prints each call, so the console shows which migrations SeedDb triggers and in what
        /// order.
        /// </summary>
        private class MigrationService : IMigrationService
        {
            public void Migrate(bool isFirstRun) => Console.WriteLine("migration: Migrate(" + isFirstRun + ")");

            public void MigrateNotes() => Console.WriteLine("migration: MigrateNotes()");
        }

        /// <summary>
        /// After seeding a new file these show the seeded values: a Unix-seconds review date, a
        /// changelog version, a null default skin and two "false" flags.
        /// </summary>
        private static readonly string[] SettingAliases = { "NextReviewDate", "SeenChangeLogVersion", "DefaultSkinToUse", "RedeemedPromoCode", "MigratedFromv3" };

        public static async Task<int> Main(string[] args)
        {
            // Exactly two arguments are accepted; any other count prints the usage line and
            // returns 1 before anything is opened.
            if (args.Length != 2)
            {
                Console.WriteLine("usage: dotnet run --project examples/WindowsWidgets.Standard.Example -- <database file> <backend url>");
                return 1;
            }

            var container = new UnityContainer();
            container.RegisterInstance<IEnvironmentConstants>(new EnvironmentConstants());
            container.RegisterInstance<IMigrationService>(new MigrationService());
            // The database file is opened in place, so rerunning on the same path keeps the rows
            // of earlier runs.
            var repository = new WidgetRepository(container, "Data Source=" + args[0]);
            repository.SeedDb();

            var settings = repository.GetQuery<IKeyValueSettingQuery>();
            foreach (string alias in SettingAliases)
                Console.WriteLine("setting " + alias + " = " + settings.GetSettingValue(alias));
            // Settings hold strings, so the flag is written as the text "true", not as a bool.
            settings.UpdateSetting("RedeemedPromoCode", "true");
            Console.WriteLine("setting RedeemedPromoCode updated = " + settings.GetSettingValue("RedeemedPromoCode"));

            var instances = repository.GetQuery<IExtensionInstanceQuery>();
            instances.AddInstance(new ExtensionInstance { IsEnabled = true, WidgetCatalogId = "clock", SkinCatalogId = "clock-dark" });
            instances.AddInstance(new ExtensionInstance { IsEnabled = false, WidgetCatalogId = "weather", SkinCatalogId = "weather-dark" });
            // The file may hold clock instances from earlier runs, so the newest by CreatedAt is
            // taken. GetAll with a string matches widget or skin catalog ids whatever the enabled
            // flag.
            var clock = instances.GetAll("clock").OrderByDescending(p => p.CreatedAt).First();
            // Sets both the skin catalog id and the skin data, here a JSON string, in one call.
            instances.UpdateSkin(clock.Id, "clock-light", "{\"color\":\"white\"}");
            // The cast picks the bool? overload, where null lists enabled and disabled instances
            // alike; a bare null could also match the string overload.
            foreach (var instance in instances.GetAll((bool?)null))
                Console.WriteLine("instance " + instance.Id + " widget " + instance.WidgetCatalogId + " skin " + instance.SkinCatalogId + " enabled " + instance.IsEnabled);
            // Counts only enabled instances, so the disabled weather instance and any disabled
            // clocks are left out.
            Console.WriteLine("enabled clock instances = " + instances.NumberOfInstances("clock"));

            var log = repository.GetQuery<ILogQuery>();
            log.AddToLog(new Log { IsExternal = true, PackageFamilyName = "Contoso.Weather_family", Title = "Example", Area = "Program", Message = "example run" });
            foreach (var entry in log.GetTop100Logs())
                Console.WriteLine("log " + entry.CreatedAt.ToString("o") + " " + entry.PackageFamilyName + " " + entry.Title + ": " + entry.Message);

            Database.MobileService = new MobileServiceClient(args[1]);
            // The backend table can hold rows from other runs, so this run tags its rows with a
            // fresh Guid in Description and filters on it.
            string run = Guid.NewGuid().ToString();
            await DataAccess<WallpaperLink>.Add(new WallpaperLink { Name = "Dunes", Url = "https://example.org/dunes.jpg", Description = run });
            await DataAccess<WallpaperLink>.Add(new WallpaperLink { Name = "Forest", Url = "https://example.org/forest.jpg", Description = run, ProVersion = true });
            await DataAccess<WidgetStoreFeatured>.Add(new WidgetStoreFeatured { StoreId = "9WZDNCRFJ3PR", Name = "Clock", Description = run, FeatureType = 1 });

            var links = await OfThisRun<WallpaperLink>(p => p.Description == run);
            foreach (var link in links)
                Console.WriteLine("wallpaper " + link.Id + " " + link.Name + " " + link.Url);
            foreach (var featured in await OfThisRun<WidgetStoreFeatured>(p => p.Description == run))
                Console.WriteLine("featured " + featured.Id + " " + featured.Name + " " + featured.StoreId);

            // Deletes one row of this run; which one depends on the order in which the backend
            // returns rows.
            await DataAccess<WallpaperLink>.DeleteFolder(links.First());
            foreach (var link in await OfThisRun<WallpaperLink>(p => p.Description == run))
                Console.WriteLine("wallpaper left " + link.Id + " " + link.Name + " " + link.Url);
            return 0;
        }

        /// <summary>
        /// Takes a Func, not an Expression, so the whole table is downloaded and the filter runs in
        /// memory with Enumerable.Where.
        /// </summary>
        private static async Task<List<T>> OfThisRun<T>(Func<T, bool> ofThisRun)
            where T : class
        {
            return (await DataAccess<T>.GetAll()).Where(ofThisRun).ToList();
        }
    }
}
