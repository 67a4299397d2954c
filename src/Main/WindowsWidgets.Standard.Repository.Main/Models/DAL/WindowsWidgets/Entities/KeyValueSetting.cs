/*
 * Stored setting row; SeedDb fills only SettingCode and Value and leaves SettingAlias null.
 */
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Entities.Core;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Entities
{
    public class KeyValueSetting : EntityBase
    {
        public string SettingCode { get; set; }
        public string SettingAlias { get; set; }
        public string Value { get; set; }
    }
}
