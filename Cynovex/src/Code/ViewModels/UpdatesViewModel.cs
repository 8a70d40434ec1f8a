/*
 * Builds the updates sheet by checking, once and inside the constructor, the watch firmware
 * against the server and the app version against the update feed. It then shows exactly one of
 * three panes: the main offer, the progress pane, or the status pane. An install started here runs
 * on the thread pool and reports through UpdateProgress and UpdatesProgressStatus (0, 50, then
 * 100). A static reference to the sheet that started the install lets any sheet opened later
 * mirror that install until its result. Shared TIConstants flags mark the update as running, and
 * CancelAll and UpdateDownload both depend on them.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynovex.Code.Messages;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Utility.Messages;
using Cynovex.Utility.Watch;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The updates sheet: the connected (or restore-mode) watch's firmware against the server's
    /// catalogue, and this app's version against the update feed. Update now installs the
    /// firmware through FileManager.WatchFirmwareUpdate or hands the app update to Sparkle.
    /// </summary>
    public class UpdatesViewModel : BaseViewModel
    {
        /// <summary>
        /// Static so the restore-mode subscription is made once per process, however many sheets
        /// are created.
        /// </summary>
        private static MvxSubscriptionToken restoreWatchToken;
        /// <summary>
        /// The sheet whose install is running or ran last; it is set when an install starts and
        /// never cleared, and FollowRunningUpdate reads it only while
        /// TIConstants.IsUpdateInProgress is true.
        /// </summary>
        private static UpdatesViewModel running;
        private WebFirmware latestFirmware;
        private string updatingInfo;
        private string updatingInfo1;
        private string statusInfo;
        private string updatesProgressStatus;
        private string cancelAllTitle;
        private bool showMainView;
        private bool showUpdatingView;
        private bool showStatusView;
        /// <summary>
        /// Starts true, so a status pane shown before any result counts as a success.
        /// </summary>
        private bool isUpdateSuccess = true;
        private double updateProgress;
        private bool isFromOnBoarding;
        /// <summary>
        /// Set only when this sheet starts an install, and read by CancelAll to decide whether the
        /// setup's firmware page must be told that no update came.
        /// </summary>
        private bool firmwareUpdateStarted;

        public UpdatesViewModel(bool isFromOnBoarding)
        {
            this.isFromOnBoarding = isFromOnBoarding;
            Title = AppResources.UpdatesAvailable;
            CancelAllTitle = AppResources.cancel_all;
            UpdatingInfo = AppResources.update_in_Progress;
            UpdatingInfo1 = AppResources.update_estimation;
            CynovexIronmanGPSWatchTitle = AppResources.CynoVex_Ironman;
            CynovexConnectApplication = AppResources.Cynovex_Connect;
            // Both flags start true, so a component whose check is skipped (no watch, no network,
            // no feed update) counts as up to date.
            IsFirmwareUptoDate = true;
            IsCynovexConnectUptoDate = true;
            try
            {
                // The check may block on a network call and may throw; any exception is logged and
                // the constructor still completes.
                CheckForUpdates();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        #region Properties

        public string CynovexIronmanGPSWatchTitle { get; private set; }
        public string CynovexConnectApplication { get; private set; }
        public bool IsFirmwareUptoDate { get; private set; }
        public bool IsCynovexConnectUptoDate { get; private set; }

        public string UpdatingInfo
        {
            get { return updatingInfo; }
            set { SetProperty(ref updatingInfo, value); }
        }

        public string UpdatingInfo1
        {
            get { return updatingInfo1; }
            set { SetProperty(ref updatingInfo1, value); }
        }

        public string StatusInfo
        {
            get { return statusInfo; }
            set { SetProperty(ref statusInfo, value); }
        }

        public string UpdatesProgressStatus
        {
            get { return updatesProgressStatus; }
            set { SetProperty(ref updatesProgressStatus, value); }
        }

        public string CancelAllTitle
        {
            get { return cancelAllTitle; }
            set { SetProperty(ref cancelAllTitle, value); }
        }

        public bool ShowMainView
        {
            get { return showMainView; }
            set { SetProperty(ref showMainView, value); }
        }

        public bool ShowUpdatingView
        {
            get { return showUpdatingView; }
            set { SetProperty(ref showUpdatingView, value); }
        }

        public bool ShowStatusView
        {
            get { return showStatusView; }
            set { SetProperty(ref showStatusView, value); }
        }

        public bool IsUpdateSuccess
        {
            get { return isUpdateSuccess; }
            set { SetProperty(ref isUpdateSuccess, value); }
        }

        public double UpdateProgress
        {
            get { return updateProgress; }
            set { SetProperty(ref updateProgress, value); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Closes the sheet; a firmware update already sent to the watch goes on.
        /// </summary>
        public ICommand cancelAllCommand
        {
            get { return new MvxCommand(CancelAll); }
        }

        /// <summary>
        /// Closes the sheet; with no update running, the cloud-sync apps closed for one start
        /// again, and the setup's firmware page, waiting for an update that was never started, is
        /// told that none came.
        /// </summary>
        private void CancelAll()
        {
            ShowViewModel<UpdatesViewModel>(new { DismissPopup = "true" });
            if (!TIConstants.IsUpdateInProgress)
            {
                CloudDrivesPopUpViewModel.RelaunchDrives(this);
                if (isFromOnBoarding && !firmwareUpdateStarted)
                {
                    Mvx.Resolve<IMvxMessenger>().Publish(new FirmwareUpdateStatusMessage(this, false, ""));
                }
            }
        }

        /// <summary>
        /// 0: the watch firmware, 1: the desktop app.
        /// </summary>
        public ICommand UpdateDownloadCommand
        {
            get { return new MvxCommand<int>(UpdateDownload); }
        }

        #endregion

        /// <summary>
        /// A watch plugged in restore mode (AppDelegate) gets the updates sheet, which offers to
        /// install the firmware again.
        /// </summary>
        public static void ListenForRestoreWatch()
        {
            if (restoreWatchToken == null)
            {
                // The handler passes false, so a sheet opened this way is not treated as coming
                // from onboarding.
                restoreWatchToken = Mvx.Resolve<IMvxMessenger>().Subscribe<RestoreWatchPluggedInMessage>(message => TXUtilities.Instance.ShowUpdatesView(false));
            }
        }

        private static bool IsRestoreMode
        {
            // Restore mode needs both the mode flag and a non-empty restore-mode watch ID.
            get { return TXUtilities.Instance.RestoreWatchMode == WatchMode.RestoreMode.ToString() && !string.IsNullOrEmpty(TIConstants.RestoreModeWatchID); }
        }

        private void CheckForUpdates()
        {
            var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
            // Without a network the sheet goes straight to the status pane, and neither component
            // is compared.
            if (!Mvx.Resolve<INetworkService>().IsNetworkAvailable())
            {
                ShowResult(false, AppResources.network_unavailable);
                return;
            }
            if (watch != null || IsRestoreMode)
            {
                // The asynchronous request runs on the pool and is waited on, so the titles and
                // flags are set before the constructor returns.
                var result = Task.Run(() => WebService.GetLatestFirmwareAsync(WatchModelOf(watch))).Result;
                if (result.Success && result.Data != null)
                {
                    latestFirmware = result.Data;
                    CynovexIronmanGPSWatchTitle = string.Format(AppResources.version_available, AppResources.CynoVex_Ironman, latestFirmware.Version);
                    // A restore-mode watch never counts as up to date, so its firmware can be
                    // installed again. Otherwise a comparison result of zero or less (server
                    // version not newer) counts as current.
                    IsFirmwareUptoDate = !IsRestoreMode && TXUtilities.CompareVersions(latestFirmware.Version, WatchFirmwareVersion()) <= 0;
                }
            }
            var help = Mvx.Resolve<ICynovexHelpService>();
            if (help.IsPCAppUpdateAvailable())
            {
                IsCynovexConnectUptoDate = false;
                CynovexConnectApplication = string.Format(AppResources.version_available, AppResources.Cynovex_Connect, TXUtilities.Instance.GetLatestAppVersionMAC(TIConstants.APP_UPDATE_URL_MAC));
            }
            // A running update takes precedence over the check results, and this sheet shows its
            // progress instead of offering a second install.
            if (TIConstants.IsUpdateInProgress)
            {
                ShowUpdatingView = true;
                FollowRunningUpdate();
            }
            else if (IsFirmwareUptoDate && IsCynovexConnectUptoDate)
            {
                Title = AppResources.UpdatesUnAvailable;
                ShowResult(true, AppResources.UpdatesUnAvailable);
            }
            else
            {
                ShowMainView = true;
            }
        }

        /// <summary>
        /// A sheet opened while an update runs shows that update's progress and then its result.
        /// </summary>
        private void FollowRunningUpdate()
        {
            var update = running;
            if (update == null)
            {
                return;
            }
            // The handler is declared before it is assigned so that it can unsubscribe itself.
            PropertyChangedEventHandler follow = null;
            follow = (sender, e) =>
            {
                UpdateProgress = update.UpdateProgress;
                UpdatesProgressStatus = update.UpdatesProgressStatus;
                if (update.ShowStatusView)
                {
                    // Once the running sheet shows its status, this sheet copies the title and
                    // result and stops listening, so later changes there no longer reach this
                    // sheet.
                    update.PropertyChanged -= follow;
                    Title = update.Title;
                    ShowResult(update.IsUpdateSuccess, update.StatusInfo);
                }
            };
            update.PropertyChanged += follow;
            // Calling the handler once right away copies the current progress, or the result if it
            // is already there, without waiting for the next change.
            follow(update, null);
        }

        /// <summary>
        /// Switches to the status pane only, and relabels the cancel button so it dismisses the
        /// sheet.
        /// </summary>
        private void ShowResult(bool success, string message)
        {
            IsUpdateSuccess = success;
            StatusInfo = message;
            CancelAllTitle = AppResources.ok;
            ShowMainView = false;
            ShowUpdatingView = false;
            ShowStatusView = true;
        }

        private void UpdateDownload(int which)
        {
            try
            {
                // Index 1 hands the app update to the help service and closes the sheet; every
                // other index goes down the firmware path.
                if (which == 1)
                {
                    Mvx.Resolve<ICynovexHelpService>().CheckPCAutoUpdate();
                    CancelAll();
                    return;
                }
                if (TIConstants.IsUpdateInProgress)
                {
                    ToastMessage = AppResources.updates_in_Progress;
                    return;
                }
                // No firmware was found by the check (no watch, request failed, or empty data), so
                // there is nothing to install.
                if (latestFirmware == null)
                {
                    return;
                }
                if (!Mvx.Resolve<INetworkService>().IsNetworkAvailable())
                {
                    ToastMessage = AppResources.No_internet;
                    return;
                }
                // While cloud-sync apps are running and have not yet been closed, this sheet is
                // replaced by the cloud-drives popup and no install starts.
                if (!CloudDrivesPopUpViewModel.AreDrivesClosed && Mvx.Resolve<IFileManager>().IsAnyCloudServiceRunning())
                {
                    ShowViewModel<UpdatesViewModel>(new { DismissPopup = "true" });
                    ShowViewModel<CloudDrivesPopUpViewModel>(new { popup = "CloudDrivesPopUpView", IsFromOnBoarding = TIConstants.isFTSInProgress.ToString() });
                    return;
                }
                // These flags are set before the task starts so that any sheet opened meanwhile
                // follows this install, and CancelAll does not relaunch the cloud drives while it
                // runs.
                running = this;
                TIConstants.IsUpdateInProgress = true;
                TIConstants.isFWUpdateInProgress = true;
                TIConstants.isFWUpdateStarted = true;
                HomeViewModel.RefreshCurrent();
                firmwareUpdateStarted = true;
                UpdateProgress = 0;
                UpdatesProgressStatus = AppResources.downloading_firmware;
                ShowMainView = false;
                ShowUpdatingView = true;
                // Runs on the pool so the command returns at once; results come back only through
                // the bound properties.
                Task.Run(InstallFirmware);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Downloads the firmware into the application folder (DBFirmware.FirmwareURI names it) and
        /// sends it to the watch, which restarts with it; then reads the watch's new version.
        /// </summary>
        private async Task InstallFirmware()
        {
            // Failure is the default: an exception anywhere leaves success false, with the generic
            // failure message unless the download was already reported as failed.
            bool success = false;
            string message = AppResources.firmware_update_failed;
            try
            {
                var fileManager = Mvx.Resolve<IFileManager>();
                var file = await WebService.DownloadFileAsync(latestFirmware.Url);
                // A failed, missing or empty download skips both saving the file and flashing the
                // watch.
                if (!file.Success || file.Data == null || file.Data.Length == 0)
                {
                    message = AppResources.firmware_download_failed;
                }
                else
                {
                    DBManager.SaveFirmware(new DBFirmware { FirmwareURI = latestFirmware.Url });
                    // The file is named after the last URL segment; for example, an address ending
                    // in "/fw/a.bin" gives "a.bin". A URL with no slash gives LastIndexOf −1, so
                    // the whole URL is used.
                    fileManager.SaveDataToFile(Path.Combine(fileManager.ApplicationDirectory, latestFirmware.Url.Substring(latestFirmware.Url.LastIndexOf('/') + 1)), file.Data);
                    UpdateProgress = 50;
                    UpdatesProgressStatus = AppResources.installing_firmware;
                    // Read before the watch is flashed; this reading alone picks the restore-mode
                    // success message.
                    bool restore = IsRestoreMode;
                    var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                    fileManager.SetRemoveNoti(true);
                    // With no connected watch, the restore-mode watch ID is passed in place of a
                    // device path.
                    success = fileManager.WatchFirmwareUpdate(watch?.DevicePath ?? TIConstants.RestoreModeWatchID);
                    if (success && restore)
                    {
                        message = AppResources.restore_mode_update_done;
                    }
                    else if (success)
                    {
                        message = string.Format(AppResources.firmware_update_success, ReadWatchFirmware(fileManager, watch));
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            // Runs whatever the outcome, including after a caught exception, so the flags never
            // stay set and the cloud drives are always relaunched.
            TIConstants.IsUpdateInProgress = false;
            TIConstants.isFWUpdateInProgress = false;
            TIConstants.isFWUpdateStarted = false;
            HomeViewModel.RefreshCurrent();
            UpdateProgress = 100;
            UpdatesProgressStatus = string.Empty;
            Title = AppResources.update;
            ShowResult(success, message);
            CloudDrivesPopUpViewModel.RelaunchDrives(this);
        }

        /// <summary>
        /// The version the watch reports after its restart, stored on the watch's row here and on
        /// the server.
        /// </summary>
        private string ReadWatchFirmware(IFileManager fileManager, PluggedInWatch watch)
        {
            // Settings read back from the watch are parsed into the settings manager and kept on
            // the connected watch's object.
            var bytes = fileManager.GetSettingsFileByteArray();
            if (bytes != null)
            {
                Mvx.Resolve<ISettingsFileManager>().ReadSettingsBinary(bytes, bytes.Length);
                if (watch != null)
                {
                    watch.SettingsFile = bytes;
                }
            }
            // A restore-mode install has no connected watch object, so the version comes from
            // WatchFirmwareVersion instead.
            if (watch == null)
            {
                return WatchFirmwareVersion();
            }
            // The pool task is waited on; this method already runs off the UI thread inside
            // InstallFirmware.
            var version = Task.Run(() => RecordWatchFirmwareAsync(watch)).Result;
            // The stored version keeps only the first two dot-separated parts, joined without a
            // dot; for example, "2.15.3" becomes "215".
            watch.FirmwareVersion = string.Concat(version.Split('.').Take(2));
            return version;
        }
    }
}
