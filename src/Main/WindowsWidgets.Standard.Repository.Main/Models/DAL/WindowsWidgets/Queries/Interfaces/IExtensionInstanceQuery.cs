/*
 * Query contract for extension instances that returns business-layer entities rather than stored
 * rows: filtered lists, lookup, add, delete and per-field updates by Guid.
 */
using System;
using System.Collections.Generic;
using WindowsWidgets.Standard.Repository.Main.Models.BLL.WindowsWidgets.Entities;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries.Interfaces
{
    public interface IExtensionInstanceQuery
    {
        List<ExtensionInstance> GetAll(bool? isEnabled = true);
        /// <summary>
        /// A call with only a catalog id binds here, not to the next overload, because C# prefers
        /// the candidate that needs no default value filled in.
        /// </summary>
        List<ExtensionInstance> GetAll(string catalogId);
        List<ExtensionInstance> GetAll(string catalogId, bool? isEnabled = true);
        ExtensionInstance FindInstance(Guid id);
        void DeleteInstance(Guid id);
        void AddInstance(ExtensionInstance extensionInstance);
        void UpdateSkin(Guid id, string skinCatalogId, string skinData);
        void ChangeEnable(Guid id, bool isEnabled);
        int NumberOfInstances(string widgetCatalogId);
        void UpdateWidgetData(Guid id, string widgetData);
    }
}
