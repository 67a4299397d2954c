/*
 * Holds the single static Mobile Apps client that DataAccess uses for every table.
 */
using Microsoft.WindowsAzure.MobileServices;

namespace WindowsWidgets.Standard.Repository.Azure
{
    public class Database
    {
        public static MobileServiceClient MobileService = new MobileServiceClient("http://mobile-backend.example");
    }
}
