using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using WindowsWidgets.Standard.Repository.Azure;
using WindowsWidgets.Standard.Repository.Azure.Models;
using Xunit;

namespace WindowsWidgets.Standard.Repository.Tests
{
    public class AzureTablesTests
    {
        [Fact]
        public async Task WallpaperLinksAreAddedListedAndDeleted()
        {
            string url = Environment.GetEnvironmentVariable("MOBILE_SERVICE_URL");
            Assert.False(string.IsNullOrEmpty(url), "MOBILE_SERVICE_URL is not set: start stubs/MobileBackend and set it to its address (bash .ci/run does both)");
            Database.MobileService = new MobileServiceClient(url);

            string name = Guid.NewGuid().ToString();
            DataAccess<WallpaperLink>.Add(new WallpaperLink { Name = name, Url = "first" });
            DataAccess<WallpaperLink>.Add(new WallpaperLink { Name = name, Url = "second" });
            var links = await WaitForLinks(name, 2);
            Assert.Equal(2, links.Count);
            Assert.All(links, p => Assert.False(string.IsNullOrEmpty(p.Id)));

            DataAccess<WallpaperLink>.DeleteFolder(links.Single(p => p.Url == "first"));
            Assert.Equal("second", Assert.Single(await WaitForLinks(name, 1)).Url);
        }

        private static async Task<List<WallpaperLink>> WaitForLinks(string name, int count)
        {
            var links = new List<WallpaperLink>();
            for (int i = 0; i < 100 && links.Count != count; i++)
            {
                await Task.Delay(50);
                links = (await DataAccess<WallpaperLink>.GetAll()).Where(p => p.Name == name).ToList();
            }
            return links;
        }
    }
}
