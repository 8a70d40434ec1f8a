/*
 * Lets the user name the connected watch. The name starts from Item.WatchName or the stored
 * database record, and every edit re-runs the same length check that gates Next. On Go the trimmed
 * name is written to Item, the device watch, TIConstants and the database record, creating the
 * record when there is none. It is then registered with the server before moving on to
 * UnitsViewModel.
 */
using System;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The watch's nickname: kept with the watch here and on the server. An empty name keeps Next
    /// disabled.
    /// </summary>
    public class NameWatchViewModel : SetupStepViewModel
    {
        public const int MaxNameLength = 20;
        private string watchName;
        private bool isNext;

        public NameWatchViewModel()
        {
            var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
            // Looked up only to prefill the name; no watch means no lookup.
            var dbWatch = watch == null ? null : DBManager.GetWatchByWatchID(watch.WatchUniquID);
            // The display ID is preferred; with no connected watch the ID is empty.
            WatchID = watch == null ? "" : (watch.DisplayWatchId ?? watch.WatchUniquID);
            // A name already entered earlier in this setup wins over the one stored in the
            // database.
            WatchName = Item.WatchName ?? (dbWatch == null ? null : dbWatch.WatchName);
        }

        public string DisplayName
        {
            get { return AppResources.watch_name_placeholder; }
        }

        public string WatchID { get; private set; }

        public string WatchName
        {
            get { return watchName; }
            set
            {
                SetProperty(ref watchName, value);
                // Keeps the Next button in step with every edit.
                IsNext = IsValidName(value);
            }
        }

        public bool IsNext
        {
            get { return isNext; }
            set { SetProperty(ref isNext, value); }
        }

        public static bool IsValidName(string name)
        {
            // Whitespace at either end does not count. For example, "  Runner  " trims to 6
            // characters and is valid, while 21 characters after trimming, or only spaces, is not.
            return !string.IsNullOrWhiteSpace(name) && name.Trim().Length <= MaxNameLength;
        }

        protected override async void Go()
        {
            // Checked before the busy guard so an invalid name always shows the toast.
            if (!IsValidName(WatchName))
            {
                ToastMessage = AppResources.watch_name_invalid;
                return;
            }
            if (IsBusy)
            {
                return;
            }
            try
            {
                IsBusy = true;
                var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                var user = DBManager.GetCurrentUser();
                // Without a connected watch or a current user nothing is saved, but the setup
                // still moves on.
                if (watch != null && user != null)
                {
                    string name = WatchName.Trim();
                    Item.WatchName = name;
                    watch.WatchName = name;
                    TIConstants.WatchFriendlyName = name;
                    // Reuses the stored record when there is one; otherwise creates one owned by
                    // the current user.
                    var dbWatch = DBManager.GetWatchByWatchID(watch.WatchUniquID) ?? new DBWatches { UserID = user.UserID, WatchUniqueId = watch.WatchUniquID, WatchModel = WatchModel };
                    dbWatch.WatchName = name;
                    dbWatch.FirmwareVersion = WatchFirmwareVersion();
                    dbWatch.GPSVersion = watch.GpsVersion;
                    DBManager.SaveWatch(dbWatch);
                    // Set after the save, so it holds the record as stored.
                    CurrentSelectedWatch = dbWatch;
                    var result = await WebService.RegisterWatchAsync(watch.WatchUniquID, name, WatchModel, dbWatch.FirmwareVersion);
                    // A failed registration is only logged; the local save stands and navigation
                    // continues.
                    if (!result.Success)
                    {
                        Mvx.Resolve<ILoggerService>().Debug(GetType().Name + " register watch: " + result.Message);
                    }
                }
                Next<UnitsViewModel>();
            }
            catch (Exception ex)
            {
                // An exception skips the navigation; the user stays on this page.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
