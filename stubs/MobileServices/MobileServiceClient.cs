// Stand-in for the Azure Mobile Apps client's MobileServiceClient: only the members that this project calls.
using System;
using System.Net.Http;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceClient
    {
        private readonly HttpClient httpClient;

        public MobileServiceClient(string mobileAppUri)
        {
            this.httpClient = new HttpClient { BaseAddress = new Uri(mobileAppUri.TrimEnd('/') + "/") };
        }

        public IMobileServiceTable<T> GetTable<T>()
        {
            return new MobileServiceTable<T>(this.httpClient, "tables/" + typeof(T).Name);
        }
    }
}
