/*
 * Appends log entries and returns the most recent ones, pruning the log table before every insert.
 * AddToLog runs CleanUpLog and then inserts in a separate Execute call. CleanUpLog empties the
 * whole table once it holds more than maximumLogLength rows, and otherwise deletes entries older
 * than three months.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using WindowsWidgets.Standard.Common.Models.Services.Interfaces;
using WindowsWidgets.Standard.Repository.Maps.Interfaces;
using WindowsWidgets.Standard.Repository.Main.Models.BLL.WindowsWidgets.Entities;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Contexts.Interfaces;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries.Interfaces;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries
{
    public class LogQuery : ILogQuery
    {
        /// <summary>
        /// Row count above which CleanUpLog removes every entry.
        /// </summary>
        private int maximumLogLength = 10000; //don't place too much load


        public LogQuery(IUnityContainer unityContainer)
        {
            UnityContainer = unityContainer;
        }

        private IUnityContainer UnityContainer { get; set; }

        private IMapping Mapping => UnityContainer.Resolve<IMapping>();
        private IWidgetRepository Repository => UnityContainer.Resolve<IWidgetRepository>();
        private IEnvironmentConstants EnvironmentConstants => UnityContainer.Resolve<IEnvironmentConstants>();

        public void AddToLog(Log logExternal)
        {
            // Pruning runs before the insert, so the entry being added is never removed by this
            // same call.
            CleanUpLog();
            Repository.Execute(() =>
            {
                Repository.Insert(Mapping.Convert<Log, DAL.WindowsWidgets.Entities.Log>(logExternal));
                Repository.SaveAll();
            });
        }

        public List<Log> GetTop100Logs(string packageFamilyName = "")
        {
            // && binds tighter than ||, so an empty or null name matches every log, while a name
            // equal to EnvironmentConstants.PackageFamilyName matches nothing. Results are newest
            // first, at most 100.
            return Repository.Execute(() => Repository.GetData<DAL.WindowsWidgets.Entities.Log>().Where(p => p.PackageFamilyName == packageFamilyName && p.PackageFamilyName != EnvironmentConstants.PackageFamilyName || string.IsNullOrEmpty(packageFamilyName)).OrderByDescending(p => p.CreatedAt).Take(100).Select(p => Mapping.Convert<DAL.WindowsWidgets.Entities.Log, Log>(p)).ToList());
        }

        public void CleanUpLog()
        {
            Repository.Execute(() =>
            {
                // The comparison is strict: with 10001 rows every row is removed, while with
                // exactly 10000 only the age-based pruning runs.
                if (Repository.GetData<DAL.WindowsWidgets.Entities.Log>().Count() > maximumLogLength)
                {
                    // Loads every log row into a list and removes the whole list in one
                    // RemoveRange call through the context.
                    Repository.GetContext<DAL.WindowsWidgets.Entities.Log>().RemoveRange(Repository.GetData<DAL.WindowsWidgets.Entities.Log>().ToList()); 
                }
                else
                {
                    // The cutoff is the current UTC time minus three months; for example, an entry
                    // whose CreatedAt falls four months earlier is deleted.
                    foreach (var log in Repository.GetData<DAL.WindowsWidgets.Entities.Log>().Where(p => p.CreatedAt < DateTime.UtcNow.AddMonths(-3)))
                    {
                        Repository.Delete(log);
                    }
                }
                // A single SaveAll commits the deletions from whichever branch ran.
                Repository.SaveAll();
            });
        }
    }
}
