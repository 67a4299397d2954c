// Stand-in for the Azure Mobile Apps client's tables: rows of T as JSON over HTTP, with the framework's HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices
{
    public interface IMobileServiceTable<T>
    {
        Task<List<T>> ToListAsync();
        Task InsertAsync(T instance);
        Task DeleteAsync(T instance);
    }

    internal class MobileServiceTable<T> : IMobileServiceTable<T>
    {
        private readonly HttpClient httpClient;
        private readonly string tableUri;
        private readonly PropertyInfo idProperty = typeof(T).GetProperty("Id");

        public MobileServiceTable(HttpClient httpClient, string tableUri)
        {
            this.httpClient = httpClient;
            this.tableUri = tableUri;
        }

        public async Task<List<T>> ToListAsync()
        {
            return await this.httpClient.GetFromJsonAsync<List<T>>(this.tableUri);
        }

        public async Task InsertAsync(T instance)
        {
            HttpResponseMessage response = await this.httpClient.PostAsJsonAsync(this.tableUri, instance);
            response.EnsureSuccessStatusCode();
            T stored = await response.Content.ReadFromJsonAsync<T>();
            // Only Id is copied back here; the real client updates every field of the instance
            // from the server's reply.
            this.idProperty.SetValue(instance, this.idProperty.GetValue(stored));
        }

        public async Task DeleteAsync(T instance)
        {
            string id = Uri.EscapeDataString(this.idProperty.GetValue(instance).ToString());
            HttpResponseMessage response = await this.httpClient.DeleteAsync(this.tableUri + "/" + id);
            response.EnsureSuccessStatusCode();
        }
    }
}
