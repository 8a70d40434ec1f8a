/*
 * Builds the About list of rows: the app version, the watch's firmware, its last sync, and two
 * links that open the legal pages in the browser. The firmware and last-sync rows start as "-".
 * They change only when GetWatchLastSyncTime finds the watch's database row.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// About: the app's version, the watch's firmware and last sync, and the legal pages.
    /// </summary>
    public class AboutViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept as fields so GetWatchLastSyncTime can change these two rows in place after the list
        /// is built.
        /// </summary>
        private readonly SettingsModelItem firmwareItem;
        private readonly SettingsModelItem lastSyncItem;

        public AboutViewModel()
        {
            Title = AppResources.About;
            firmwareItem = new SettingsModelItem { CellType = SettingsCellType.NoSelectText, Title = AppResources.firmware_version, SubTitle = "-" };
            lastSyncItem = new SettingsModelItem { CellType = SettingsCellType.NoSelectText, Title = AppResources.last_sync, SubTitle = "-" };
            // The rows show in this order, with the two fields placed between the version row and
            // the legal links.
            SettingsItemSource = new ObservableCollection<SettingsModelItem>
            {
                new SettingsModelItem { CellType = SettingsCellType.NoSelectText, Title = AppResources.app_version, SubTitle = TIConstants.APP_VERSION },
                firmwareItem,
                lastSyncItem,
                new SettingsModelItem { CellType = SettingsCellType.Arrow, Title = AppResources.end_user_license, SelectionCommand = OpenPage(AgreementViewModel.LicenseURL) },
                new SettingsModelItem { CellType = SettingsCellType.Arrow, Title = AppResources.privacy_policy, SelectionCommand = OpenPage(AgreementViewModel.PrivacyURL) }
            };
        }

        public ObservableCollection<SettingsModelItem> SettingsItemSource { get; private set; }

        /// <summary>
        /// Fills the firmware and last-sync rows from the selected watch (else the connected one).
        /// </summary>
        public async Task GetWatchLastSyncTime()
        {
            // The database lookup runs off the calling thread; only the row updates below run
            // after the await.
            var watch = await Task.Run(() =>
            {
                // The selected watch's id wins over the connected one. With neither, id is null,
                // no lookup happens and both rows keep "-".
                var id = CurrentSelectedWatch?.WatchUniqueId ?? Mvx.Resolve<IDeviceManagerService>().GetWatchConnected()?.WatchUniquID;
                return id == null ? null : DBManager.GetWatchByWatchID(id);
            });
            if (watch != null)
            {
                firmwareItem.SubTitle = string.IsNullOrEmpty(watch.FirmwareVersion) ? "-" : watch.FirmwareVersion;
                // A stored time is converted to local time and shown in the current culture's
                // short date and time ("g"); with no value the row reads never.
                lastSyncItem.SubTitle = watch.LastSyncTime.HasValue ? watch.LastSyncTime.Value.ToLocalTime().ToString("g") : AppResources.never;
            }
        }

        /// <summary>
        /// Each link row gets its own command, which resolves the help service only when the row is
        /// tapped.
        /// </summary>
        private static IMvxCommand OpenPage(string url)
        {
            return new MvxCommand(() => Mvx.Resolve<ICynovexHelpService>().OpenURL(url));
        }
    }
}
