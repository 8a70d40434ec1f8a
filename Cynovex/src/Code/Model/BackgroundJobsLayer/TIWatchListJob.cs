using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Platform;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.DataAccessLayer;

namespace Cynovex.Code.Model.BackgroundJobsLayer
{
    /// <summary>
    /// Refreshes the current user's watch list (parameter "UserID") from the server: watches of the
    /// account are added or updated, local watches no longer on the account are deleted with their
    /// workouts. A rejected session sets TIConstants.IsUserUnAuthorized.
    /// </summary>
    public class TIWatchListJob : ITIJob
    {
        /// <summary>
        /// One refresh at a time: two at once would both add a watch new to this computer.
        /// </summary>
        private static readonly SemaphoreSlim running = new SemaphoreSlim(1, 1);

        public async Task Execute(Dictionary<string, string> parameters)
        {
            await running.WaitAsync();
            try
            {
                IDBManagerService dbManagerService = Mvx.Resolve<IDBManagerService>();
                DBUsers user = dbManagerService.GetCurrentUser();
                if (user == null || user.UserID != parameters["UserID"])
                {
                    return;
                }
                if (string.IsNullOrEmpty(CynovexWebService.AuthToken))
                {
                    CynovexWebService.AuthToken = user.AuthToken;
                }
                string token = CynovexWebService.AuthToken;
                WebServiceResult<List<WebWatch>> result = await new CynovexWebService().GetWatchesAsync();
                // A session ended by log out while the call ran is no rejection.
                if (result.IsUnauthorized && token == CynovexWebService.AuthToken)
                {
                    TIConstants.IsUserUnAuthorized = true;
                    return;
                }
                if (!result.Success || result.Data == null)
                {
                    return;
                }
                foreach (WebWatch webWatch in result.Data)
                {
                    DBWatches watch = user.Watches.FirstOrDefault(w => w.WatchUniqueId == webWatch.UniqueId) ?? new DBWatches { UserID = user.UserID, WatchUniqueId = webWatch.UniqueId };
                    watch.WatchName = webWatch.Name;
                    watch.WatchModel = webWatch.Model;
                    watch.FirmwareVersion = webWatch.FirmwareVersion ?? watch.FirmwareVersion;
                    dbManagerService.SaveWatch(watch);
                }
                foreach (DBWatches watch in user.Watches.Where(w => !result.Data.Any(x => x.UniqueId == w.WatchUniqueId)))
                {
                    dbManagerService.DeleteWatch(watch);
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            finally
            {
                running.Release();
            }
        }
    }
}
