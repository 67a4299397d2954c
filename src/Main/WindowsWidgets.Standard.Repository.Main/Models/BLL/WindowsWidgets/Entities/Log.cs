/*
 * Business-layer log record: an external flag, the package family name it belongs to, and a title,
 * area and message.
 */
using WindowsWidgets.Standard.Repository.Main.Models.BLL.WIndowsWidgets.Entities.Core;

namespace WindowsWidgets.Standard.Repository.Main.Models.BLL.WindowsWidgets.Entities
{
    public class Log : EntityBase
    {
        public bool IsExternal { get; set; }
        public string PackageFamilyName { get; set; }
        public string Title { get; set; }
        public string Area { get; set; }
        public string Message { get; set; }
    }
}
