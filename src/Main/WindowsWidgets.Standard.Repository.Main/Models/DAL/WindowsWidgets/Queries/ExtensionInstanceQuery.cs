/*
 * Reads and changes extension instance records through a repository and mapper resolved from a
 * Unity container, converting between data-layer entities and the business-layer
 * ExtensionInstance. Each method passes its whole query or change as a delegate to
 * Repository.Execute. Writes follow Insert, Update or Delete with SaveAll. Lookups by Guid take
 * the first matching row, and the three update methods write nothing when no row has the given id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using WindowsWidgets.Standard.Repository.Maps.Interfaces;
using WindowsWidgets.Standard.Repository.Main.Models.BLL.WindowsWidgets.Entities;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Contexts.Interfaces;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries.Interfaces;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries
{
    public class ExtensionInstanceQuery : IExtensionInstanceQuery
    {
        public ExtensionInstanceQuery(IUnityContainer unityContainer)
        {
            UnityContainer = unityContainer;
        }

        private IUnityContainer UnityContainer { get; set; }

        /// <summary>
        /// Both getters call Resolve on every access, so one method body may resolve the mapper and
        /// the repository several times; this class stores neither.
        /// </summary>
        private IMapping Mapping => UnityContainer.Resolve<IMapping>();
        private IWidgetRepository Repository => UnityContainer.Resolve<IWidgetRepository>();

        /// <summary>
        /// A null isEnabled removes the enabled filter, and the default true returns only enabled
        /// instances; for example GetAll(false) returns only disabled ones.
        /// </summary>
        public List<ExtensionInstance> GetAll(bool? isEnabled = true)
        {
            return Repository.Execute(() => Repository.GetData<DAL.WindowsWidgets.Entities.ExtensionInstance>().Where(o => isEnabled == null || o.IsEnabled == isEnabled).Select(p => Mapping.Convert<DAL.WindowsWidgets.Entities.ExtensionInstance, ExtensionInstance>(p)).ToList());
        }
        /// <summary>
        /// A row matches when catalogId equals either its skin catalog id or its widget catalog id,
        /// with no filter on IsEnabled.
        /// </summary>
        public List<ExtensionInstance> GetAll(string catalogId )
        {
            return Repository.Execute(() =>
            {
                return Repository.GetData<DAL.WindowsWidgets.Entities.ExtensionInstance>().Where(o => o.SkinCatalogId == catalogId || o.WidgetCatalogId == catalogId).Select(p => Mapping.Convert<DAL.WindowsWidgets.Entities.ExtensionInstance, ExtensionInstance>(p)).ToList();
            });
        }

        /// <summary>
        /// Applies the same catalog match as the single-argument overload, and the isEnabled filter
        /// as GetAll(bool?), with null again meaning any state.
        /// </summary>
        public List<ExtensionInstance> GetAll(string catalogId, bool? isEnabled)
        {
            return Repository.Execute(() =>
            {
                return Repository.GetData<DAL.WindowsWidgets.Entities.ExtensionInstance>().Where(o => (o.SkinCatalogId == catalogId || o.WidgetCatalogId == catalogId) && (isEnabled == null || o.IsEnabled == isEnabled)).Select(p => Mapping.Convert<DAL.WindowsWidgets.Entities.ExtensionInstance, ExtensionInstance>(p)).ToList();
            });
        }

        public ExtensionInstance FindInstance(Guid id)
        {
            // When no row has this id, FirstOrDefault yields null and that null is what the mapper
            // receives.
            return Repository.Execute(() => Mapping.Convert<DAL.WindowsWidgets.Entities.ExtensionInstance, ExtensionInstance>(Repository.GetData<DAL.WindowsWidgets.Entities.ExtensionInstance>().FirstOrDefault(p => p.Id == id)));
        }

        public void DeleteInstance(Guid id)
        {
            Repository.Execute(() =>
            {
                // The found entity, or null when the id is absent, goes straight to Delete;
                // SaveAll then commits the removal.
                var extensionInfo = Repository.GetData<DAL.WindowsWidgets.Entities.ExtensionInstance>().FirstOrDefault(p => p.Id == id);
                Repository.Delete(extensionInfo);
                Repository.SaveAll();
            });
        }

        public void AddInstance(ExtensionInstance extensionInstance)
        {
            Repository.Execute(() =>
            {
                // The business object is converted to a data entity before Insert, and nothing
                // checks for an existing row with the same id.
                Repository.Insert(Mapping.Convert<ExtensionInstance, DAL.WindowsWidgets.Entities.ExtensionInstance>(extensionInstance));
                Repository.SaveAll();
            });
        }

        public void UpdateSkin(Guid id, string skinCatalogId, string skinData)
        {
            Repository.Execute(() =>
            {
                var extensionInfo = Repository.GetData<DAL.WindowsWidgets.Entities.ExtensionInstance>().FirstOrDefault(p => p.Id == id);
                // An unknown id leaves the store untouched and raises nothing.
                if (extensionInfo != null)
                {
                    extensionInfo.SkinCatalogId = skinCatalogId;
                    extensionInfo.SkinData = skinData;
                    // Update marks the changed entity and SaveAll commits it; skin id and skin
                    // data are always written together.
                    Repository.Update(extensionInfo);
                    Repository.SaveAll();
                }
            });
        }

        public void ChangeEnable(Guid id, bool isEnabled)
        {
            Repository.Execute(() =>
            {
                var extensionInfo = Repository.GetData<DAL.WindowsWidgets.Entities.ExtensionInstance>().FirstOrDefault(p => p.Id == id);
                if (extensionInfo != null)
                {
                    extensionInfo.IsEnabled = isEnabled;
                    Repository.Update(extensionInfo);
                    Repository.SaveAll();
                }
            });
        }

        public int NumberOfInstances(string widgetCatalogId)
        {
            // Counts only enabled rows and matches the widget catalog id alone, so rows that match
            // only by skin catalog id, which GetAll(catalogId) would return, are not counted.
            return Repository.Execute(() => Repository.GetData<DAL.WindowsWidgets.Entities.ExtensionInstance>().Count(p => p.WidgetCatalogId == widgetCatalogId && p.IsEnabled));
        }

        public void UpdateWidgetData(Guid id, string widgetData)
        {
            Repository.Execute(() =>
            {
                // Follows the UpdateSkin pattern but changes only WidgetData, leaving skin fields
                // and IsEnabled as stored.
                var extensionInfo = Repository.GetData<DAL.WindowsWidgets.Entities.ExtensionInstance>().FirstOrDefault(p => p.Id == id);
                if (extensionInfo != null)
                {
                    extensionInfo.WidgetData = widgetData;
                    Repository.Update(extensionInfo);
                    Repository.SaveAll();
                }
            });
        }
    }
}
