/*
 * Drives the home screen: the section list, the user's watch list and the connected watch's
 * battery, storage, eject and update state. RefreshWatchStatus is the central path. Messenger
 * messages, network recovery, finished firmware updates, Start and RefreshCurrent all lead into
 * it. It finds the connected watch, may reload the watch list from the server through a background
 * job, records a changed firmware version, and asks the web service about newer firmware.
 * ShowWatchStatus then sets every bound property on the main thread. It may also open the
 * new-watch sheet or post one-time update notifications. The static current field marks the active
 * instance; section selection and popups act only on it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynovex.Code.Messages;
using Cynovex.Code.Model.BackgroundJobsLayer;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.ViewModels.HomeModels;
using Cynovex.Utility.Messages;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The home screen: the sections on the left, the user's watches, and the connected watch's
    /// battery and storage, update and eject buttons. Its status follows every change of the
    /// plugged-in watches; an unknown watch brings the New watch found sheet.
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        public static string HelpURL
        {
            // The server address has any trailing slash trimmed, so a base ending in "/" still
            // yields a single slash before legal/help.
            get { return TIConstants.ServerURL.TrimEnd('/') + "/legal/help"; }
        }

        /// <summary>
        /// The most recently constructed instance; older instances still subscribed to messages
        /// skip the popups and section jumps by checking it.
        /// </summary>
        private static HomeViewModel current;
        /// <summary>
        /// The messenger keeps a subscription only while its token is referenced, so the tokens are
        /// held in fields for this object's lifetime.
        /// </summary>
        private readonly MvxSubscriptionToken refreshToken;
        private readonly MvxSubscriptionToken pcSettingsToken;
        private readonly MvxSubscriptionToken aboutToken;
        private readonly MvxSubscriptionToken networkToken;
        private ObservableCollection<HomeTabsModelItem> tabsItemSource;
        private List<DBWatches> listofWatch = new List<DBWatches>();
        private string userName;
        private string storage;
        private string batteryStatus;
        private string ejectBtnToolTipStr;
        private bool isWatchConnected;
        private bool isUpdatesInProgress;
        private bool? isLanguageChanged;
        /// <summary>
        /// Starts at 1 so the update button is usable before the first status refresh.
        /// </summary>
        private int isFirmwareButtonEnable = 1;
        private int isFirmwareUpdateAvailable;
        private int indexOfConnectedWatch = -1;
        private int selectedRowChanged = -1;
        /// <summary>
        /// Unique id of the watch seen at the previous refresh, null when none; used to tell a new
        /// arrival from a repeated refresh.
        /// </summary>
        private string lastConnectedWatchId;
        /// <summary>
        /// The watch already told about newer firmware, so the notification is not repeated on
        /// every refresh.
        /// </summary>
        private string updateNotifiedWatchId;
        /// <summary>
        /// Static, so the app-update notification appears once per process run, whichever instance
        /// shows it.
        /// </summary>
        private static bool appUpdateNotified;

        public HomeViewModel()
        {
            // Set before subscribing so messages handled by this instance pass the current == this
            // checks.
            current = this;
            TabsItemSource = CreateTabs();
            var messenger = Mvx.Resolve<IMvxMessenger>();
            refreshToken = messenger.SubscribeOnMainThread<RefreshWatchSelectViewMessage>(message => RefreshWatchStatus());
            pcSettingsToken = messenger.SubscribeOnMainThread<ShowPCSettings>(message => ShowSection(typeof(PCSettingsViewModel)));
            aboutToken = messenger.SubscribeOnMainThread<ShowAboutMessage>(message => ShowSection(typeof(AboutViewModel)));
            networkToken = messenger.SubscribeOnMainThread<NetworkChangeMessage>(message =>
            {
                if (message.IsAvailable)
                {
                    // A network that comes back forces a sync of the watch list with the server.
                    RefreshWatchStatus(true);
                }
            });
        }

        #region Properties

        public ObservableCollection<HomeTabsModelItem> TabsItemSource
        {
            get { return tabsItemSource; }
            set { SetProperty(ref tabsItemSource, value); }
        }

        public string UserName
        {
            get { return userName; }
            set { SetProperty(ref userName, value); }
        }

        public string Storage
        {
            get { return storage; }
            set { SetProperty(ref storage, value); }
        }

        public string BatteryStatus
        {
            get { return batteryStatus; }
            set { SetProperty(ref batteryStatus, value); }
        }

        public string EjectBtnToolTipStr
        {
            get { return ejectBtnToolTipStr; }
            set { SetProperty(ref ejectBtnToolTipStr, value); }
        }

        public bool IsWatchConnected
        {
            get { return isWatchConnected; }
            set { SetProperty(ref isWatchConnected, value); }
        }

        public bool IsUpdatesInProgress
        {
            get { return isUpdatesInProgress; }
            set { SetProperty(ref isUpdatesInProgress, value); }
        }

        public bool? IsLanguageChanged
        {
            get { return isLanguageChanged; }
            // Notifies on every set, even when the value is unchanged.
            set { isLanguageChanged = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// 1 when the update button can be used (no update running), else 0.
        /// </summary>
        public int IsFirmwareButtonEnable
        {
            get { return isFirmwareButtonEnable; }
            set { SetProperty(ref isFirmwareButtonEnable, value); }
        }

        /// <summary>
        /// 1 when newer firmware for the connected watch or a newer desktop app is offered.
        /// </summary>
        public int IsFirmwareUpdateAvailable
        {
            get { return isFirmwareUpdateAvailable; }
            set { SetProperty(ref isFirmwareUpdateAvailable, value); }
        }

        /// <summary>
        /// The user's watches, in the order of the watch list button.
        /// </summary>
        public List<DBWatches> ListofWatch
        {
            get { return listofWatch; }
            // Null is stored as an empty list, so readers never get null.
            set { listofWatch = value ?? new List<DBWatches>(); RaisePropertyChanged(); }
        }

        public int IndexOfConnectedWatch
        {
            get { return indexOfConnectedWatch; }
            // -1 means no listed watch is connected.
            set { indexOfConnectedWatch = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The section row the view is asked to select (it then runs TableSelectionCommand).
        /// </summary>
        public int SelectedRowChanged
        {
            get { return selectedRowChanged; }
            // Notifies on every set, so asking for the same row again still reaches the view.
            set { selectedRowChanged = value; RaisePropertyChanged(); }
        }

        #endregion

        #region Commands

        public ICommand TableSelectionCommand
        {
            get { return new MvxCommand<HomeTabsModelItem>(TableSelection); }
        }

        public ICommand WatchSelectionCommand
        {
            get { return new MvxCommand<DBWatches>(WatchSelection); }
        }

        public IMvxCommand EjectWatchCommand
        {
            get { return new MvxCommand(EjectWatch); }
        }

        public ICommand UpdateFirmwareCommand
        {
            get { return new MvxCommand(UpdateFirmware); }
        }

        #endregion

        public override void Start()
        {
            base.Start();
            UserName = TXUtilities.Instance.GetCurrentUserName();
            // Subscribed here and again before opening the updates view, so the OnFirmwareUpdated
            // override below refreshes the status.
            SubscribeFirmwareUpdatedMessage();
            NetworkStatusViewModel.ListenForNetworkChanges();
            UpdatesViewModel.ListenForRestoreWatch();
            LoadWatchesPluggedBeforeLogin();
            // Cached on TXUtilities because ShowWatchStatus reads the flag on every refresh.
            TXUtilities.Instance.IsAppUpdateAvailable = Mvx.Resolve<ICynovexHelpService>().IsPCAppUpdateAvailable();
            // Forces a server sync on first show, so watches added elsewhere appear.
            RefreshWatchStatus(true);
            // The first section opens once the home screen hosts the right pane.
            Task.Run(() => ShowViewModel<WorkoutsViewModel>());
        }

        /// <summary>
        /// The home screen on show reads the watches and the update state again; an update tells
        /// it when it starts and ends.
        /// </summary>
        public static void RefreshCurrent()
        {
            // Does nothing until a home screen has been constructed.
            current?.RefreshWatchStatus();
        }

        private ObservableCollection<HomeTabsModelItem> CreateTabs()
        {
            var tabs = new[]
            {
                new HomeTabsModelItem { Title = AppResources.Workouts, MainImage = "workouts", ViewModelType = typeof(WorkoutsViewModel) },
                new HomeTabsModelItem { Title = AppResources.Fitness_Sites, MainImage = "fitness_sites", ViewModelType = typeof(ThirdPartyFitnessViewModel) },
                new HomeTabsModelItem { Title = AppResources.Watch_Settings, MainImage = "watch_settings", ViewModelType = typeof(WatchSettingsDynamicViewModel) },
                new HomeTabsModelItem { Title = AppResources.PC_Settings, MainImage = "pc_settings", ViewModelType = typeof(PCSettingsViewModel) },
                new HomeTabsModelItem { Title = AppResources.About, MainImage = "about", ViewModelType = typeof(AboutViewModel) },
                new HomeTabsModelItem { Title = AppResources.Help, MainImage = "help" },
                new HomeTabsModelItem { Title = AppResources.logout, MainImage = "logout" },
            };
            // CellIndex equals the row position, which ShowSection relies on when it sets
            // SelectedRowChanged.
            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i].CellIndex = i;
            }
            // Workouts starts selected, matching the section Start opens.
            tabs[0].IsSelected = true;
            return new ObservableCollection<HomeTabsModelItem>(tabs);
        }

        /// <summary>
        /// Help opens the support page, logout signs out; Watch Settings opens only for the
        /// connected watch; every other section is shown in the right pane.
        /// </summary>
        private void TableSelection(HomeTabsModelItem item)
        {
            try
            {
                if (item == null)
                {
                    return;
                }
                // Help and logout have no ViewModelType, so they are recognised by their localized
                // titles.
                if (item.Title == AppResources.Help)
                {
                    Mvx.Resolve<ICynovexHelpService>().OpenURL(HelpURL);
                    return;
                }
                if (item.Title == AppResources.logout)
                {
                    LogoutCommand.Execute();
                    return;
                }
                if (item.ViewModelType == typeof(WatchSettingsDynamicViewModel))
                {
                    var connected = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                    // Watch Settings edits the plugged-in watch's image, so it opens only when
                    // that watch is also the selected one.
                    if (connected == null || CurrentSelectedWatch == null || connected.WatchUniquID != CurrentSelectedWatch.WatchUniqueId)
                    {
                        ShowAlert(AppResources.watch_not_connected);
                        return;
                    }
                }
                ShowViewModel(item.ViewModelType);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// The status menu's Settings and About select their section, which the view then opens.
        /// </summary>
        private void ShowSection(Type viewModelType)
        {
            // Only the active home screen reacts to the status menu.
            if (current != this)
            {
                return;
            }
            var tab = TabsItemSource.FirstOrDefault(t => t.ViewModelType == viewModelType);
            if (tab != null)
            {
                SelectedRowChanged = tab.CellIndex;
            }
        }

        /// <summary>
        /// Shows another of the user's watches (the sections follow the watch list change); when
        /// it is plugged in it also becomes the connected watch.
        /// </summary>
        private void WatchSelection(DBWatches watch)
        {
            if (watch == null)
            {
                return;
            }
            CurrentSelectedWatch = watch;
            // When SelectWatch returns false, the refresh message is published; this class's own
            // subscription then runs RefreshWatchStatus.
            if (!Mvx.Resolve<IDeviceManagerService>().SelectWatch(watch.WatchUniqueId))
            {
                Mvx.Resolve<IMvxMessenger>().Publish(new RefreshWatchSelectViewMessage(this));
            }
        }

        private void EjectWatch()
        {
            try
            {
                var connected = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                // No eject while a watch update is running.
                if (connected == null || TIConstants.IsUpdateInProgress)
                {
                    return;
                }
                IsBusy = true;
                Mvx.Resolve<ICynovexHelpService>().EjectUSBAtPath(connected.RelatedUSBPath);
                // Only the device path is filled in on the removal key.
                Mvx.Resolve<IDeviceManagerService>().removeWatchFromPluggedInList(new PluggedInWatch(connected.DevicePath, "", "", "", "-1"));
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void UpdateFirmware()
        {
            if (TIConstants.IsUpdateInProgress)
            {
                ShowAlert(AppResources.updates_in_Progress);
                return;
            }
            // Subscribed before the updates view opens, so the result comes back through
            // OnFirmwareUpdated.
            SubscribeFirmwareUpdatedMessage();
            ShowUpdatesView(Mvx.Resolve<ICynovexHelpService>().IsPCAppUpdateAvailable());
        }

        protected override void OnFirmwareUpdated(FirmwareUpdateStatusMessage message)
        {
            base.OnFirmwareUpdated(message);
            // Bound properties change during the refresh, so it is moved onto the main thread.
            InvokeOnMainThread(() => RefreshWatchStatus());
        }

        /// <summary>
        /// Reads the plugged-in watches again: the user's watch list (from the server too when
        /// syncWatchList is set or a watch not stored here connects), the connected watch's battery
        /// and storage, and the update state. A newly connected watch that is not on the account
        /// brings the New watch found sheet; newer firmware for it a notification, as a new app
        /// version does once a run.
        /// </summary>
        public async void RefreshWatchStatus(bool syncWatchList = false)
        {
            // As for a watch's arrival (AppDelegate), nothing is done for a watch while nobody is signed in.
            if (!TXUtilities.Instance.IsUserLoggedIn())
            {
                return;
            }
            try
            {
                var connected = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                // True only for a watch not seen at the previous refresh; unplugging clears
                // lastConnectedWatchId, so plugging the same watch back in counts as new again.
                bool newlyConnected = connected != null && connected.WatchUniquID != lastConnectedWatchId;
                lastConnectedWatchId = connected?.WatchUniquID;
                bool unknown = false;
                // The server is asked when forced or when a new arrival is not yet stored locally;
                // a watch still missing afterwards is unknown to the account.
                if (syncWatchList || (newlyConnected && DBManager.GetWatchByWatchID(connected.WatchUniquID) == null))
                {
                    await RefreshWatchListFromServer();
                    unknown = connected != null && DBManager.GetWatchByWatchID(connected.WatchUniquID) == null;
                }
                // The watch's firmware as it reports it (new after a restore-mode reinstall).
                var dbWatch = connected == null ? null : DBManager.GetWatchByWatchID(connected.WatchUniquID);
                // A changed firmware version is recorded only for a new arrival that is stored
                // locally.
                if (newlyConnected && dbWatch != null && dbWatch.FirmwareVersion != WatchFirmwareVersion())
                {
                    await RecordWatchFirmwareAsync(connected);
                }
                // False without a watch or network, so ShowWatchStatus can read
                // connected.WatchUniquID whenever firmwareNewer is true.
                bool firmwareNewer = await IsFirmwareNewer(connected);
                // The sheet is offered only on first detection, not when a forced sync alone finds
                // an unknown watch.
                InvokeOnMainThread(() => ShowWatchStatus(connected, newlyConnected, newlyConnected && unknown, firmwareNewer));
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        private void ShowWatchStatus(PluggedInWatch connected, bool newlyConnected, bool unknown, bool firmwareNewer)
        {
            var watches = DBManager.GetWatches() ?? new List<DBWatches>();
            var connectedWatch = connected == null ? null : watches.FirstOrDefault(w => w.WatchUniqueId == connected.WatchUniquID);
            if (newlyConnected && connectedWatch != null)
            {
                // A newly plugged known watch becomes the selected watch.
                CurrentSelectedWatch = connectedWatch;
            }
            // The selection is re-pointed to the same watch in the fresh list, else to the first
            // watch; it ends up null when no watches are stored.
            CurrentSelectedWatch = watches.FirstOrDefault(w => w.WatchUniqueId == CurrentSelectedWatch?.WatchUniqueId) ?? watches.FirstOrDefault();
            ListofWatch = watches;
            IndexOfConnectedWatch = connectedWatch == null ? -1 : watches.IndexOf(connectedWatch);
            IsUpdatesInProgress = TIConstants.IsUpdateInProgress;
            // Bound as 0/1, the inverse of the update-in-progress flag.
            IsFirmwareButtonEnable = TIConstants.IsUpdateInProgress ? 0 : 1;
            if (connected != null)
            {
                BatteryStatus = connected.BatteryPercentage + "%";
                Storage = string.Format(AppResources.storage_free, FormatSize(connected.FreeSize), FormatSize(connected.TotalSize));
                // Prefers the stored name, falling back to the name the plugged watch reports.
                EjectBtnToolTipStr = string.Format(AppResources.eject_watch, connectedWatch?.WatchName ?? connected.WatchName);
            }
            else
            {
                BatteryStatus = "";
                Storage = "";
                EjectBtnToolTipStr = "";
            }
            IsWatchConnected = connected != null;
            // One flag covers both firmware and app updates.
            IsFirmwareUpdateAvailable = firmwareNewer || TXUtilities.Instance.IsAppUpdateAvailable ? 1 : 0;
            // The new-watch sheet wins over the firmware notification, and neither shows during
            // first-time setup for the sheet or from an inactive instance.
            if (unknown && !TIConstants.isFTSInProgress && current == this)
            {
                ShowViewModel<NewWatchFoundViewModel>(new { popup = "NewWatchFoundView" });
            }
            else if (firmwareNewer && connected.WatchUniquID != updateNotifiedWatchId && current == this)
            {
                // Remembered per watch id, so the notice repeats only when a different watch with
                // newer firmware connects.
                updateNotifiedWatchId = connected.WatchUniquID;
                Mvx.Resolve<ICynovexHelpService>().DisplayNotification(AppResources.UpdatesAvailable, AppResources.update);
            }
            if (TXUtilities.Instance.IsAppUpdateAvailable && !appUpdateNotified && current == this)
            {
                appUpdateNotified = true;
                Mvx.Resolve<ICynovexHelpService>().DisplayNotification(AppResources.timexconnect_app_update_available, AppResources.update);
            }
        }

        private async Task RefreshWatchListFromServer()
        {
            var user = DBManager.GetCurrentUser();
            // Without a signed-in user or network the local list is kept as it is.
            if (user != null && Mvx.Resolve<INetworkService>().IsNetworkAvailable())
            {
                await Mvx.Resolve<ITIJobManagerService>().ExecuteJobWithParm(typeof(TIWatchListJob), new Dictionary<string, string> { { "UserID", user.UserID } });
            }
        }

        /// <summary>
        /// The server offers newer firmware than the connected watch's (as its settings image
        /// says).
        /// </summary>
        private async Task<bool> IsFirmwareNewer(PluggedInWatch connected)
        {
            try
            {
                if (connected == null || !Mvx.Resolve<INetworkService>().IsNetworkAvailable())
                {
                    return false;
                }
                var result = await WebService.GetLatestFirmwareAsync(WatchModelOf(connected));
                // A positive comparison of the server's version against the watch's counts as
                // newer; a failed call or missing data counts as not newer.
                return result.Success && result.Data != null && TXUtilities.CompareVersions(result.Data.Version, WatchFirmwareVersion()) > 0;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                return false;
            }
        }

        private static string FormatSize(ulong bytes)
        {
            // Bytes are divided by 1024 × 1024 and shown with one decimal in the current culture:
            // 5242880 bytes gives "5.0 MB".
            return (bytes / 1048576.0).ToString("0.0") + " MB";
        }
    }
}
