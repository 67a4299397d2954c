/*
 * Generic async access to one Mobile Apps table per entity type: list every row, delete one item
 * or insert one, all through the shared client held by Database.
 */
using Microsoft.WindowsAzure.MobileServices;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WindowsWidgets.Standard.Repository.Azure
{
    public static class DataAccess<T> where T : class
    {
        /// <summary>
        /// Fetched once per closed generic type, when DataAccess&lt;T&gt; is first used, so each T
        /// keeps its own table handle.
        /// </summary>
        private static IMobileServiceTable<T> dataTable = Database.MobileService.GetTable<T>();

        public static async Task<IEnumerable<T>> GetAll()
        {
            return await dataTable.ToListAsync();
        }

        public static async Task DeleteFolder(T deleteItem)
        {
            await dataTable.DeleteAsync(deleteItem);
        }

        public static async Task Add(T newItem)
        {
            await dataTable.InsertAsync(newItem);
        }
    }
}
