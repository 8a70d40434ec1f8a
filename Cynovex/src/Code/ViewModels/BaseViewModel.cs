using System;
using System.Threading.Tasks;
using Cynovex.Code.Messages;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.ViewModels.LaunchModels;
using Cynovex.DataAccessLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Base of every screen's view model: busy state and toast for the spinner and alert the base
    /// views show, the watch being looked at, log out, and the settings backup after a save.
    /// </summary>
    public class BaseViewModel : MvxViewModel
    {
        private MvxSubscriptionToken firmwareUpdatedToken;
        private bool isBusy;
        private string toastMessage;
        private string title;

        /// <summary>
        /// The watch whose workouts and settings the home screens show; the connected watch unless
        /// the user picks another from the watch list.
        /// </summary>
        public static DBWatches CurrentSelectedWatch { get; set; }

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        /// <summary>
        /// Setting a message raises the change even when it repeats, so each one is shown.
        /// </summary>
        public string ToastMessage
        {
            get { return toastMessage; }
            set { toastMessage = value; RaisePropertyChanged(); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public IMvxCommand LogoutCommand
        {
            get { return new MvxCommand(Logout); }
        }

        protected CynovexWebService WebService
        {
            get { return Mvx.Resolve<CynovexWebService>(); }
        }

        protected IDBManagerService DBManager
        {
            get { return Mvx.Resolve<IDBManagerService>(); }
        }

        public void ShowAlert(string message)
        {
            Mvx.Resolve<ICynovexHelpService>().DisplayAlert(message);
        }

        public void ShowUpdatesView(bool isUpdateAvailable)
        {
            TXUtilities.Instance.ShowUpdatesView(isUpdateAvailable);
        }

        /// <summary>
        /// After a firmware update the watch reports its new version: the watch row is updated and
        /// the result shown.
        /// </summary>
        public void SubscribeFirmwareUpdatedMessage()
        {
            if (firmwareUpdatedToken == null)
            {
                firmwareUpdatedToken = Mvx.Resolve<IMvxMessenger>().Subscribe<FirmwareUpdateStatusMessage>(OnFirmwareUpdated);
            }
        }

        protected virtual void OnFirmwareUpdated(FirmwareUpdateStatusMessage message)
        {
            try
            {
                var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                var dbWatch = watch == null ? null : DBManager.GetWatchByWatchID(watch.WatchUniquID);
                if (message.IsSuccess && dbWatch != null)
                {
                    dbWatch.FirmwareVersion = WatchFirmwareVersion();
                    DBManager.SaveWatch(dbWatch);
                }
                if (!string.IsNullOrEmpty(message.Message))
                {
                    ToastMessage = message.Message;
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// The connected watch's firmware version as its settings image says, "major.minor.build".
        /// </summary>
        public static string WatchFirmwareVersion()
        {
            var settings = WatchSettingsDynamicViewModel.LoadWatchSettings();
            return settings.Get_settings_version_firmware_major() + "." + settings.Get_settings_version_firmware_minor() + "." + settings.Get_settings_version_firmware_build();
        }

        /// <summary>
        /// Stores the firmware version the watch reports on its row here and on the server.
        /// </summary>
        protected async Task<string> RecordWatchFirmwareAsync(PluggedInWatch watch)
        {
            string version = WatchFirmwareVersion();
            await WebService.UpdateWatchAsync(watch.WatchUniquID, null, version);
            var dbWatch = DBManager.GetWatchByWatchID(watch.WatchUniquID);
            if (dbWatch != null)
            {
                dbWatch.FirmwareVersion = version;
                DBManager.SaveWatch(dbWatch);
            }
            return version;
        }

        /// <summary>
        /// Backs up the connected watch's settings file on the server after it was saved to the
        /// watch.
        /// </summary>
        public async void SyncWatchSettings()
        {
            try
            {
                var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                if (watch != null && watch.SettingsFile != null && Mvx.Resolve<INetworkService>().IsNetworkAvailable())
                {
                    var result = await WebService.BackupWatchSettingsAsync(watch.WatchUniquID, watch.SettingsFile);
                    if (!result.Success)
                    {
                        Mvx.Resolve<ILoggerService>().Debug(GetType().Name + " settings backup: " + result.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// With no watch in the plugged-in list, the watches plugged in before the user signed in
        /// (or before the program started) are read.
        /// </summary>
        protected static void LoadWatchesPluggedBeforeLogin()
        {
            var devices = Mvx.Resolve<IDeviceManagerService>();
            if (devices.getWatchPluggedInList().Count > 0)
            {
                return;
            }
            var help = Mvx.Resolve<ICynovexHelpService>();
            if (help.WatchesLoadedAtLaunch())
            {
                devices.SelectDeviceFromPluggedIn(false);
            }
            else
            {
                help.deviceMountedAtLaunch();
            }
        }

        /// <summary>
        /// The watch's model as stored here, else the model the setup registers.
        /// </summary>
        protected string WatchModelOf(PluggedInWatch watch)
        {
            var model = watch == null ? null : DBManager.GetWatchByWatchID(watch.WatchUniquID)?.WatchModel;
            return string.IsNullOrEmpty(model) ? SetupStepViewModel.WatchModel : model;
        }

        /// <summary>
        /// The user's units for the workouts, here and in the profile, follow the watch's system
        /// units (metric, else imperial); the screens showing them are told.
        /// </summary>
        protected void SaveUserUnits(int systemUnits)
        {
            var user = DBManager.GetCurrentUser();
            if (user != null)
            {
                user.Units = systemUnits == (int)SystemUnits.SYSTEM_UNITS_METRIC ? (int)UserInfo.Unit.Metric : (int)UserInfo.Unit.Imperial;
                DBManager.SaveUser(user);
                WebService.SaveProfileAsync(new WebUserProfile { Units = user.Units });
            }
            IMvxMessenger messenger;
            if (Mvx.TryResolve(out messenger))
            {
                messenger.Publish(new UnitsChangeMessage(this));
            }
        }

        /// <summary>
        /// A form's server call: shows the check's message if there is one; else, one call at a
        /// time under the spinner, hands a success to onSuccess. A failure that onFailure does not
        /// take (null or false) shows the server's message, or no internet when none answered.
        /// </summary>
        protected async void CallWebService<T>(string message, Func<Task<WebServiceResult<T>>> call, Action<T> onSuccess, Func<WebServiceResult<T>, bool> onFailure = null)
        {
            if (message != null)
            {
                ToastMessage = message;
                return;
            }
            if (IsBusy)
            {
                return;
            }
            try
            {
                IsBusy = true;
                var result = await call();
                IsBusy = false;
                if (result.Success)
                {
                    onSuccess(result.Data);
                }
                else if (onFailure == null || !onFailure(result))
                {
                    ToastMessage = result.StatusCode == 0 ? AppResources.No_internet : result.Message;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Signs the user out on the server and here, and returns to the login screen.
        /// </summary>
        protected async void Logout()
        {
            try
            {
                IsBusy = true;
                await WebService.LogOutAsync();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
            DBManager.LogoutCurrentUser();
            CynovexWebService.AuthToken = null;
            CurrentSelectedWatch = null;
            TIConstants.isFTSInProgress = false;
            ShowViewModel<LoginViewModel>(new { Logout = "true" });
        }
    }
}
