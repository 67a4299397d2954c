/*
 * Stored extension instance row: an enabled flag, widget and skin catalog identifiers, and widget
 * and skin data kept as plain strings, with Id and timestamps inherited.
 */
using System.ComponentModel.DataAnnotations.Schema;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Entities.Core;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Entities
{
    public class ExtensionInstance : EntityBase
    {
        public bool IsEnabled { get; set; }
        public string WidgetCatalogId { get; set; }
        public string SkinCatalogId { get; set; }
        public string WidgetData { get; set; }
        public string SkinData { get; set; }
    }
}
