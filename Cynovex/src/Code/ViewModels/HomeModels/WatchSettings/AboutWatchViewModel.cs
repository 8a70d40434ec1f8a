/*
 * Fills the watch information page and renames the watch. LoadWatchDetails runs once from the
 * constructor and picks the record to show: the selected watch, else the connected watch's stored
 * record. It takes live values from the connected watch and the settings file only when that watch
 * is the one shown, and stored or placeholder values otherwise. RenameWatch checks the edited
 * name, sends it to the server and, on success, stores it locally and publishes a refresh message.
 * savedNickName is the last accepted name and is what every refused edit falls back to.
 */
using System;
using System.Windows.Input;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Utility.Messages;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings
{
    /// <summary>
    /// The shown watch's details: battery, firmware, GPS, GPS assist data and Xlink versions, its
    /// id, and its name, which the user can change (on the server and in the local database).
    /// Values read from the watch need it connected; otherwise the stored ones are shown.
    /// </summary>
    public class AboutWatchViewModel : BaseViewModel
    {
        /// <summary>
        /// Placeholder shown for any value that cannot be read.
        /// </summary>
        private const string NotAvailable = "--";
        private string batterySubTitle;
        private string ephemerisSubTitle;
        private string firmwareSubTitle;
        private string gpsSubTitle;
        private string deviceIDSubTitle;
        private string xlinkSubTitle;
        private string nickNameSubTitle;
        /// <summary>
        /// Last name known to be saved. RenameWatch compares against it and restores it whenever an
        /// edit is refused.
        /// </summary>
        private string savedNickName;

        public AboutWatchViewModel()
        {
            Title = AppResources.About_Watch;
            LoadWatchDetails();
        }

        public string BatteryTitle { get { return AppResources.battery; } }
        public string EphemerisTitle { get { return AppResources.ephemeris_version; } }
        public string FirmwareTitle { get { return AppResources.firmware_version; } }
        public string GPSTitle { get { return AppResources.gps_version; } }
        public string DeviceIDTitle { get { return AppResources.device_id; } }
        public string XlinkTitle { get { return AppResources.xlink_version; } }
        public string NickNameTitle { get { return AppResources.nick_name; } }

        public string BatterySubTitle
        {
            get { return batterySubTitle; }
            set { SetProperty(ref batterySubTitle, value); }
        }

        public string EphemerisSubTitle
        {
            get { return ephemerisSubTitle; }
            set { SetProperty(ref ephemerisSubTitle, value); }
        }

        public string FirmwareSubTitle
        {
            get { return firmwareSubTitle; }
            set { SetProperty(ref firmwareSubTitle, value); }
        }

        public string GPSSubTitle
        {
            get { return gpsSubTitle; }
            set { SetProperty(ref gpsSubTitle, value); }
        }

        public string DeviceIDSubTitle
        {
            get { return deviceIDSubTitle; }
            set { SetProperty(ref deviceIDSubTitle, value); }
        }

        public string XlinkSubTitle
        {
            get { return xlinkSubTitle; }
            set { SetProperty(ref xlinkSubTitle, value); }
        }

        public string NickNameSubTitle
        {
            get { return nickNameSubTitle; }
            set { SetProperty(ref nickNameSubTitle, value); }
        }

        public ICommand BackCommand
        {
            get { return new MvxCommand(() => ShowViewModel<WatchSettingsDynamicViewModel>()); }
        }

        public IMvxCommand NickNameChangedCommnad
        {
            get { return new MvxCommand(RenameWatch); }
        }

        private void LoadWatchDetails()
        {
            try
            {
                DBWatches watch = CurrentSelectedWatch;
                var connected = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                if (watch == null && connected != null)
                {
                    // With no selected watch, the connected watch's stored record stands in for
                    // it.
                    watch = DBManager.GetWatchByWatchID(connected.WatchUniquID);
                }
                // The stored name wins over the one the connected watch reports.
                savedNickName = watch?.WatchName ?? connected?.WatchName;
                NickNameSubTitle = savedNickName;
                // Live values are shown only when the connected watch is the one on the page, or
                // when no stored record was found at all.
                if (connected != null && (watch == null || connected.WatchUniquID == watch.WatchUniqueId))
                {
                    var settings = Mvx.Resolve<ISettingsFileManager>();
                    // Battery reads as a percentage, for example 85 becomes "85%".
                    BatterySubTitle = connected.BatteryPercentage + "%";
                    FirmwareSubTitle = WatchFirmwareVersion();
                    // Versions are joined as major.minor.build, for example 1, 2 and 30 give
                    // "1.2.30"; the Xlink line is built the same way from the host fields.
                    GPSSubTitle = settings.Get_settings_version_location_GPSMajor() + "." + settings.Get_settings_version_location_GPSMinor() + "." + settings.Get_settings_version_location_GPSBuild();
                    XlinkSubTitle = settings.Get_settings_version_location_HostMajor() + "." + settings.Get_settings_version_location_HostMinor() + "." + settings.Get_settings_version_location_HostBuild();
                    DateTime ephemeris = settings.Get_settings_version_ephemeris_date();
                    // Dates in the year 2000 or earlier show the placeholder instead of a date.
                    EphemerisSubTitle = ephemeris.Year > 2000 ? ephemeris.ToString("yyyy-MM-dd") : NotAvailable;
                    // The display id is preferred; an empty one falls back to the unique id.
                    DeviceIDSubTitle = string.IsNullOrEmpty(connected.DisplayWatchId) ? connected.WatchUniquID : connected.DisplayWatchId;
                }
                else
                {
                    // The stored record supplies only firmware, GPS version and id, so battery,
                    // Xlink and the ephemeris date always show the placeholder here.
                    BatterySubTitle = NotAvailable;
                    FirmwareSubTitle = watch?.FirmwareVersion ?? NotAvailable;
                    GPSSubTitle = watch?.GPSVersion ?? NotAvailable;
                    XlinkSubTitle = NotAvailable;
                    EphemerisSubTitle = NotAvailable;
                    DeviceIDSubTitle = watch?.WatchUniqueId ?? NotAvailable;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; fields set before the failure keep their
                // values.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// A new name, valid as on the setup's name page, is saved on the server, then locally; a
        /// refused rename restores the old name.
        /// </summary>
        public async void RenameWatch()
        {
            try
            {
                // The trimmed name is compared, so an edit that differs only by outer spaces
                // counts as unchanged and the field is reset.
                var name = NickNameSubTitle?.Trim();
                // The watch is read again from the database by id, so the rename works on the
                // stored record rather than on the shared selection object.
                DBWatches watch = CurrentSelectedWatch == null ? null : DBManager.GetWatchByWatchID(CurrentSelectedWatch.WatchUniqueId);
                if (watch == null || name == savedNickName)
                {
                    NickNameSubTitle = savedNickName;
                    return;
                }
                if (!NameWatchViewModel.IsValidName(name))
                {
                    NickNameSubTitle = savedNickName;
                    ToastMessage = AppResources.watch_name_invalid;
                    return;
                }
                // Without a network the rename is refused before any request, and the field is
                // reset.
                if (!Mvx.Resolve<INetworkService>().IsNetworkAvailable())
                {
                    NickNameSubTitle = savedNickName;
                    ToastMessage = AppResources.No_internet;
                    return;
                }
                IsBusy = true;
                var result = await WebService.UpdateWatchAsync(watch.WatchUniqueId, name);
                IsBusy = false;
                // A refused rename shows the server's own message.
                if (!result.Success)
                {
                    NickNameSubTitle = savedNickName;
                    ToastMessage = result.Message;
                    return;
                }
                // Only after the server accepts is the name written locally and made the new
                // fallback.
                watch.WatchName = name;
                DBManager.SaveWatch(watch);
                CurrentSelectedWatch = watch;
                savedNickName = name;
                NickNameSubTitle = name;
                // Published so listeners to RefreshWatchSelectViewMessage can pick up the new
                // name.
                Mvx.Resolve<IMvxMessenger>().Publish(new RefreshWatchSelectViewMessage(this));
            }
            catch (Exception ex)
            {
                // Clears the busy state in case the exception came from the request itself.
                IsBusy = false;
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
