/*
 * Log contract on business-layer logs: a bounded read filtered by package family name, adding an
 * entry, and a cleanup call.
 */
using System.Collections.Generic;
using WindowsWidgets.Standard.Repository.Main.Models.BLL.WindowsWidgets.Entities;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Queries.Interfaces
{
    public interface ILogQuery
    {
        List<Log> GetTop100Logs(string packageFamilyName = "");
        void AddToLog(Log logExternal);
        void CleanUpLog();
    }
}
