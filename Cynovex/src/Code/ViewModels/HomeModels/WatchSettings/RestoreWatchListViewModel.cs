/*
 * Lists the user's stored watches other than the one plugged in, and restores the chosen watch's
 * backed-up settings onto the connected watch. Select records the choice. RestoreAsync fetches the
 * backup from the web service, falling back to the local SettingsBackup, and merges it with the
 * connected watch's own settings image. It then loads the result into the settings manager, saves
 * it, and updates the units and sync. Restore runs that and, on success, moves to the settings
 * tree and shows an alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynovex.Code.Utility;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings
{
    /// <summary>
    /// Restore: the user's other watches; the settings backed up from the chosen one (on the
    /// server, else the copy kept here) are written onto the connected watch, which keeps its
    /// own identity and versions; the user's units follow the restored ones.
    /// </summary>
    public class RestoreWatchListViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by Select; null until a row is tapped, which RestoreAsync refuses with a toast.
        /// </summary>
        private WatchSelectModelItem selected;

        public RestoreWatchListViewModel()
        {
            WatchesItemSource = new ObservableCollection<WatchSelectModelItem>();
            try
            {
                // With no watch connected, nothing is excluded and every stored watch is listed.
                var connected = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                int index = 0;
                foreach (var watch in DBManager.GetWatches().Where(w => connected == null || w.WatchUniqueId != connected.WatchUniquID))
                {
                    // A watch without a name is shown by its unique id; CellIndex counts only
                    // listed rows, so it runs 0, 1, 2 with no gaps where the connected watch was
                    // skipped.
                    WatchesItemSource.Add(new WatchSelectModelItem { Title = watch.WatchName ?? watch.WatchUniqueId, WatchUniqueId = watch.WatchUniqueId, CellIndex = index++ });
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public ObservableCollection<WatchSelectModelItem> WatchesItemSource { get; private set; }

        public ICommand TableSelectionCommand
        {
            get { return new MvxCommand<WatchSelectModelItem>(Select); }
        }

        public ICommand restoreCommand
        {
            get { return new MvxCommand(Restore); }
        }

        public ICommand cancelCommand
        {
            // Cancel opens nothing new; it passes DismissPopup "true" for this same view model
            // type.
            get { return new MvxCommand(() => ShowViewModel<RestoreWatchListViewModel>(new { DismissPopup = "true" })); }
        }

        private void Select(WatchSelectModelItem item)
        {
            foreach (var watch in WatchesItemSource)
            {
                // Reference comparison keeps a single checked row, and that same item is
                // remembered for RestoreAsync.
                watch.IsSelected = watch == item;
            }
            selected = item;
        }

        /// <summary>
        /// Returns true only after the settings were saved; every other path sets ToastMessage and
        /// returns false, and IsBusy is cleared in finally on all paths, thrown ones included.
        /// </summary>
        public async Task<bool> RestoreAsync()
        {
            if (selected == null)
            {
                ToastMessage = AppResources.select_watch_to_restore;
                return false;
            }
            try
            {
                IsBusy = true;
                var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                // The connected watch's SettingsFile is needed as the base the backup is copied
                // onto, so a watch without one counts as not connected.
                if (watch == null || watch.SettingsFile == null)
                {
                    ToastMessage = AppResources.Connect_your_watch;
                    return false;
                }
                var result = await WebService.RestoreWatchSettingsAsync(selected.WatchUniqueId);
                // Server data wins; a failed call or null Data falls back to the locally stored
                // backup, and if that is also missing the restore fails.
                byte[] stored = result.Success && result.Data != null ? result.Data : DBManager.GetWatchByWatchID(selected.WatchUniqueId)?.SettingsBackup;
                if (stored == null)
                {
                    ToastMessage = AppResources.restore_failed;
                    return false;
                }
                var settings = Mvx.Resolve<ISettingsFileManager>();
                // The stored watch's settings on the plugged-in watch's identity.
                byte[] copied = settings.CopySettingsFromData(OldWatchSet: stored, CurrentWatchSet: watch.SettingsFile);
                // The merged image is loaded into the settings manager first, because
                // SaveWatchSettings and the units getter below read from it.
                settings.ReadSettingsBinary(copied, copied.Length);
                // The save runs on a worker thread; its false result ends the restore before units
                // or sync are touched.
                bool saved = await Task.Run(() => SettingsManagerValueSetter.SaveWatchSettings(false));
                if (!saved)
                {
                    ToastMessage = AppResources.restore_failed;
                    return false;
                }
                // Reset only after a successful save.
                SettingsManagerValueSetter.isPropertyChanged = false;
                // The user's units are taken from the restored image's system-units flag, not from
                // the old watch record.
                SaveUserUnits(settings.Get_settings_globalflags_systemunits());
                SyncWatchSettings();
                return true;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                ToastMessage = AppResources.restore_failed;
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// On success the sheet closes and the settings tree shows the restored values.
        /// </summary>
        private async void Restore()
        {
            // RestoreAsync catches its own exceptions, so this async void handler sees only true
            // or false.
            if (await RestoreAsync())
            {
                ShowViewModel<WatchSettingsDynamicViewModel>();
                ShowAlert(AppResources.restore_success);
            }
        }
    }
}
