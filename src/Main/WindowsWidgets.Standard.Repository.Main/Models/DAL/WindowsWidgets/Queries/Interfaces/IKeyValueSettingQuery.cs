/*
 * Setting access by alias: an existence check, a read, an add and an update, all on business-layer
 * settings.
 */
using WindowsWidgets.Standard.Repository.Main.Models.BLL.WindowsWidgets.Entities;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries.Interfaces
{
    public interface IKeyValueSettingQuery
    {
        bool Exists(string settingAlias);
        string GetSettingValue(string settingAlias);
        void AddSetting(KeyValueSetting keyValueSetting);
        void UpdateSetting(string settingAlias, string value);
    }
}
