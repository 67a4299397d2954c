/*
 * Business-layer setting record pairing a code and an alias with a string value.
 */
using WindowsWidgets.Standard.Repository.Main.Models.BLL.WIndowsWidgets.Entities.Core;

namespace WindowsWidgets.Standard.Repository.Main.Models.BLL.WindowsWidgets.Entities
{
    public class KeyValueSetting : EntityBase
    {
        public string SettingCode { get; set; }
        public string SettingAlias { get; set; }
        public string Value { get; set; }
    }
}
