/*
 * Stores and reads string settings keyed by a setting code that ToSettingCode derives from a
 * caller's alias. The read and update methods convert the alias before entering
 * Repository.Execute, then query on that code. AddSetting instead maps a whole business-layer
 * KeyValueSetting to a data entity and inserts it.
 */
using System;
using System.Linq;
using Unity;
using WindowsWidgets.Standard.Common.Models.Services.Interfaces;
using WindowsWidgets.Standard.Repository.Maps.Interfaces;
using WindowsWidgets.Standard.Repository.Main.Core.Extensions;
using WindowsWidgets.Standard.Repository.Main.Models.BLL.WindowsWidgets.Entities;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Contexts.Interfaces;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries.Interfaces;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries
{
    public class KeyValueSettingQuery : IKeyValueSettingQuery
    {
        private int maximumLogLength = 10000;

        public KeyValueSettingQuery(IUnityContainer unityContainer)
        {
            UnityContainer = unityContainer;
        }

        private IUnityContainer UnityContainer { get; set; }

        private IMapping Mapping => UnityContainer.Resolve<IMapping>();
        private IWidgetRepository Repository => UnityContainer.Resolve<IWidgetRepository>();
        private IEnvironmentConstants EnvironmentConstants => UnityContainer.Resolve<IEnvironmentConstants>();

        public bool Exists(string settingAlias)
        {
            // The alias is converted once, outside the query delegate, so the comparison runs
            // against the derived code rather than the raw alias.
            var settingCode = settingAlias.ToSettingCode();
            return Repository.Execute(() => Repository.GetData<DAL.WindowsWidgets.Entities.KeyValueSetting>().Any(p => p.SettingCode == settingCode));
        }

        public string GetSettingValue(string settingAlias)
        {
            var settingCode = settingAlias.ToSettingCode();
            // Returns null both when no setting has this code and when the stored value is null;
            // Exists tells the two apart.
            return Repository.Execute(() => Repository.GetData<DAL.WindowsWidgets.Entities.KeyValueSetting>().FirstOrDefault(p => p.SettingCode == settingCode)?.Value);
        }

        public void AddSetting(KeyValueSetting keyValueSetting)
        {
            Repository.Execute(() =>
            {
                // No check is made for a setting that already has the same code.
                Repository.Insert(Mapping.Convert<BLL.WindowsWidgets.Entities.KeyValueSetting, DAL.WindowsWidgets.Entities.KeyValueSetting>(keyValueSetting));
                Repository.SaveAll();
            });
        }

        public void UpdateSetting(string settingAlias, string value)
        {
            var settingCode = settingAlias.ToSettingCode();
            Repository.Execute(() =>
            {
                // Precondition: the setting must already exist; otherwise FirstOrDefault yields
                // null and the assignment below throws NullReferenceException.
                var keyValue = Repository.GetData<DAL.WindowsWidgets.Entities.KeyValueSetting>().FirstOrDefault(p => p.SettingCode == settingCode);
                keyValue.Value = value;
                Repository.Update(keyValue);
                Repository.SaveAll();
            });
        }
    }
}
