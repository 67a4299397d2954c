/*
 * Runs against the backend at MOBILE_SERVICE_URL. It adds two wallpaper links sharing a fresh Guid
 * name, so rows from other runs are ignored, and checks that both come back with ids. It then
 * deletes one, checks the other remains and checks that deleting the same row again throws.
 */
using System;
using System.Linq;
using System.Net.Http;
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
            await DataAccess<WallpaperLink>.Add(new WallpaperLink { Name = name, Url = "first" });
            await DataAccess<WallpaperLink>.Add(new WallpaperLink { Name = name, Url = "second" });
            var links = (await DataAccess<WallpaperLink>.GetAll()).Where(p => p.Name == name).ToList();
            Assert.Equal(2, links.Count);
            // The test never sets Id, so non-empty values show the backend assigned them.
            Assert.All(links, p => Assert.False(string.IsNullOrEmpty(p.Id)));

            var first = links.Single(p => p.Url == "first");
            await DataAccess<WallpaperLink>.DeleteFolder(first);
            Assert.Equal("second", Assert.Single((await DataAccess<WallpaperLink>.GetAll()).Where(p => p.Name == name)).Url);
            // The row is already gone, so the second delete is expected to fail with
            // HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => DataAccess<WallpaperLink>.DeleteFolder(first));
        }
    }
}
