/*
 * Acts as the macOS application delegate. It builds the main window and the status-bar menu,
 * starts the MvvmCross setup, and reacts to USB arrivals and removals of watches by adding them
 * to, or dropping them from, the device manager service. USB events from the LibUsbDotNet notifier
 * go through onDevNotify, which keeps the static devicelist map of USB device name to storage path
 * in step with the device manager's plugged-in list, and UpdateStatusMenu rebuilds the menu from
 * that list. Launch behaviour follows the stored PC settings through a per-user launch agent and a
 * login item, both driven by shell and osascript calls. Startup order matters: WillFinishLaunching
 * sets up the status item and the USB notifier, and DidFinishLaunching initialises MTP, the
 * window, the presenter and Setup before the services used for plist reading, app start and
 * launch-agent updates are resolved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using LibUsbDotNet.DeviceNotify;
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Platform;
using MvvmCross.Mac.Presenters;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using ObjCRuntime;
using Sparkle;
using CynoVex;
using Cynovex;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.ViewModels;
using Cynovex.DataAccessLayer;
using Cynovex.Utility.Messages;
using Cynovex.Utility.Watch;
using CynoVex.Mac;
using CynoVex.Mac.Code.Utility;

namespace CynoVex.Mac
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name so native code can refer to
    /// it.
    /// </summary>
    [Register("AppDelegate")]
    public class AppDelegate : MvxApplicationDelegate, IStatusMenuUpdate, INSUserNotificationCenterDelegate, INSWindowDelegate
    {
        /// <summary>
        /// Set from outside this class; DidActivateNotification passes action-button clicks to a
        /// view model only when this is non-null.
        /// </summary>
        public BaseViewModel BaseViewModel;

        /// <summary>
        /// Maps the USB device name reported by the notifier to the MTP storage ID used as that
        /// watch's path. It is filled on arrival and read and emptied on removal, and its count
        /// limits arrivals while an update is running.
        /// </summary>
        public static Dictionary<string, string> devicelist = new Dictionary<string, string>();
        private NSUserNotificationCenter userNotificationCenter;

        public static string ApplicationPAth = "/Applications/Cynovex Connect.app/Contents";

        /// <summary>
        /// While true, onDevNotify skips both arrival registration and removal handling. Arrival
        /// still runs the auto-launch, device-open and restore-mode steps before that check.
        /// </summary>
        public static bool disableRemove = false;
        /// <summary>
        /// Decides whether UpdateStatusMenu gives the Settings and About items click handlers; when
        /// false they are added with no action.
        /// </summary>
        public static bool IsPcSettingsAccesible = false;
        /// <summary>
        /// Set when a second running copy terminates itself at launch, so that WillTerminate skips
        /// unloading and reloading the launch agent.
        /// </summary>
        private bool disablePlistReset;

        /// <summary>
        /// Square status-bar item created in WillFinishLaunching; UpdateStatusMenu edits its menu
        /// in place, so it must exist before that is called.
        /// </summary>
        private NSStatusItem statusBarItem;

        /// <summary>
        /// Kept in a field so the menu's delegate object stays referenced after WillFinishLaunching
        /// returns.
        /// </summary>
        private StatusBarMenuDelegate menuDelegate;

        /// <summary>
        /// USB hot-plug notifier opened once in WillFinishLaunching; its events feed onDevNotify.
        /// </summary>
        private IDeviceNotifier devNotifier;

        /// <summary>
        /// Main window, created in DidFinishLaunching with ReleasedWhenClosed false, so closing it
        /// only hides it and the reopen and status-menu paths can show it again.
        /// </summary>
        public NSWindow _window;

        /// <summary>
        /// Static handle to the running delegate, assigned in DidFinishLaunching and null before
        /// that.
        /// </summary>
        public static AppDelegate appDelegate { get; private set; }

        public AppDelegate()
        {
        }

        /// <summary>
        /// Handles USB hot-plug events, ignoring any device whose product ID the help service
        /// rejects. On arrival with a logged-in user it may bring the window forward, opens the MTP
        /// device unless an update is running, handles restore-mode watches, then reads device info
        /// and adds a PluggedInWatch to the device manager. On complete removal it drops the watch
        /// by its stored path and releases the MTP device. Every exception is logged and swallowed.
        /// </summary>
        private void onDevNotify(object sender, DeviceNotifyEventArgs e)
        {
            try
            {
                if (!Mvx.Resolve<ICynovexHelpService>().IsValidDevice(e.Device.IdProduct.ToString())) { return; }

                // An arrival with no logged-in user falls through to the else-if, which tests only
                // for removal, so nothing happens for it.
                if (e.EventType == EventType.DeviceArrival && TXUtilities.Instance.IsUserLoggedIn())
                {
                    try
                    {
                        var dbManager = Mvx.Resolve<IDBManagerService>();
                        // Auto-launch happens only when the stored PC settings allow it. The
                        // window calls are queued onto the main thread with InvokeOnMainThread.
                        if(dbManager!=null && dbManager.GetCurrentPCSettings().AutoLaunchWhenWatchConnected)
                        InvokeOnMainThread(() =>
                        {
                            NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
                            OpenTimeXhandler(null, null);
                        });
                    }
                    catch (Exception exx) { 
                 // A failure here only skips the auto-launch; the device-open and registration
                 // steps below still run.
                 System.Console.WriteLine(exx.Message);
                    }
                    Mvx.Resolve<ILoggerService>().Debug("* MtpBindings.getDevice(); from  Appdelegate");
                    // While an update is in progress the device is not opened here, but the later
                    // steps still run and read the storage ID.
                    if(!TIConstants.IsUpdateInProgress)
                    MtpBindings.getDevice("");

                    // Product id 55044 is handled as a restore-mode watch. The first arrival outside
                    // a firmware update is recorded and the method returns; a later arrival, or one
                    // during a firmware update, goes on to be registered as below.
                    if (e.Device.IdProduct == 55044)
                    {
                        if (string.IsNullOrWhiteSpace(TIConstants.RestoreModeWatchID) && !TIConstants.isFWUpdateInProgress)
                        {
                            // The storage ID recorded here, together with RestoreWatchMode, is
                            // what the else branch checks to spot the same watch coming back in
                            // normal mode.
                            TIConstants.RestoreModeWatchID = MtpBindings.GetStorageID();
							TXUtilities.Instance.RestoreWatchMode = WatchMode.RestoreMode.ToString();
                            Mvx.Resolve<IMvxMessenger>().Publish(new RestoreWatchPluggedInMessage(this));
                            return;
                        }
                    }
                    else
                    {
                        // A normal-mode arrival while a restore ID is stored and RestoreWatchMode
                        // is still RestoreMode counts as the restored watch restarting. All three
                        // restore flags are cleared and RestartedRestoreWatchMessage is published,
                        // and then the watch is registered like any other.
                        if (!string.IsNullOrWhiteSpace(TIConstants.RestoreModeWatchID))
                        {
                            if (TXUtilities.Instance.RestoreWatchMode == WatchMode.RestoreMode.ToString())
                            {
                                TXUtilities.Instance.RestoreWatchMode = string.Empty;
                                TIConstants.RestoreModeWatchID = "";
								TIConstants.isFWUpdateInProgress = false;
                                Mvx.Resolve<IMvxMessenger>().Publish(new RestartedRestoreWatchMessage(this, true, ""));
                            }
                        }
                    }

                    if (!disableRemove)
                    {
                        // Arrivals during an update are refused once devicelist already holds more
                        // than one entry. For example, with two names recorded, a third arrival
                        // shows the in-progress notification on the main thread and registers
                        // nothing.
                        if (TIConstants.IsUpdateInProgress && devicelist.Count > 1)
                        {
                            InvokeOnMainThread(() =>
                            {
                                Mvx.Resolve<ICynovexHelpService>().DisplayNotification(AppResources.updates_in_Progress);
                            });
                            return;
                        }

                        Mvx.Resolve<ILoggerService>().Debug("* MtpBindings.GetStorageID(); from  Appdelegate");
                        // The MTP storage ID of the current device serves both as the watch's path
                        // and as the value stored in devicelist.
                        string watchId = MtpBindings.GetStorageID();
                        string path = watchId;

                        if (Mvx.Resolve<ICynovexHelpService>().IsValidDevice(e.Device.IdProduct.ToString()))
                        {
                            PluggedDeviceInfo devinfo = null;
                            // InvokeOnMainThread waits for the block to finish, so devinfo is
                            // already set when the null check runs; a null result means no watch
                            // is registered.
                            InvokeOnMainThread(() =>
                            {
                                devinfo = Mvx.Resolve<ICynovexHelpService>().LoadDeviceInfo(path);
                            });	
                            if (devinfo != null)
                            {
                                // Remaining device-info fields are copied on after construction,
                                // and NewWatchUniqueId starts out equal to the watch's unique ID.
                                PluggedInWatch plgwatch = new PluggedInWatch(path, devinfo.WatchUniqueID, devinfo.WatchName, devinfo.WatchFirmwareVersion, devinfo.WatchGpsVersion);
                                plgwatch.SettingsFile = devinfo.settingsFile;
                                plgwatch.BatteryPercentage = devinfo.BatteryPercentage;
                                plgwatch.FreeSize = devinfo.FreeSize;
                                plgwatch.TotalSize = devinfo.TotalSize;
                                plgwatch.RelatedUSBPath = devinfo.RelatedUSBPath;
                                plgwatch.NewWatchUniqueId = plgwatch.WatchUniquID;
                                plgwatch.DisplayWatchId = devinfo.DisplayWatchId;
                                // The friendly name is a dash followed by the storage ID, e.g. "-"
                                // + "ABC" gives "-ABC".
                                TIConstants.WatchFriendlyName = "-" + watchId;
                                Mvx.Resolve<ILoggerService>().Debug("plugged in device watchid=" + plgwatch.WatchUniquID);
                                Mvx.Resolve<IDeviceManagerService>().addToWatchPluggedInList(plgwatch);

                                // A name is added only once, so a repeat arrival under the same
                                // name keeps the first recorded path.
                                if (!devicelist.ContainsKey(e.Device.Name))
                                {
                                    devicelist.Add(e.Device.Name, path);
                                }
                                // Selection is requested only after the new watch is in the device
                                // manager's plugged-in list.
                                Mvx.Resolve<IDeviceManagerService>().SelectDeviceFromPluggedIn();
                            }
                        }
                    }
                }
                else if (e.EventType == EventType.DeviceRemoveComplete && !disableRemove)
                {
                    Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                    string path = string.Empty;
                    // If the name was never recorded, TryGetValue sets path to null, and the
                    // removal call receives a watch with a null path.
                    devicelist.TryGetValue(e.Device.Name, out path);
                    PluggedInWatch pluggedWatch = new PluggedInWatch(path, "", "", "", "-1");
                    Mvx.Resolve<IDeviceManagerService>().removeWatchFromPluggedInList(pluggedWatch);
                    Mvx.Resolve<ILoggerService>().Debug("** MtpBindings.LetGoDevice(); from  Appdelegate");
                    // The MTP device is released before the map entry is dropped, and the
                    // ContainsKey guard makes an unknown name a no-op.
                    MtpBindings.LetGoDevice();
                    if (devicelist.ContainsKey(e.Device.Name))
                    {
                        devicelist.Remove(e.Device.Name);
                    }
                }
            }
            catch (Exception err)
            {
                Mvx.Resolve<ILoggerService>().Debug(err.ToString());
            }

        }

        /// <summary>
        /// Bound by selector because this object is the window's delegate. Marking the app as not
        /// in the foreground makes the next DidBecomeActive push the ephemeris file again.
        /// </summary>
        [Export("windowWillClose:")]
        public void WillClose(NSNotification notification)
        {
            TIConstants.IsAppInForeground = false;
        }



        /// <summary>
        /// When the app comes back from the background with a connected watch, a logged-in user and
        /// no update running, pushes the ephemeris file to the watch in the background, then marks
        /// the app as in the foreground. TryResolve lets this run quietly before Setup has
        /// registered the device manager, in which case nothing changes.
        /// </summary>
        public override void DidBecomeActive(NSNotification notification)
        {
            try
            {
                IDeviceManagerService deviceManagerService;
                Mvx.TryResolve<IDeviceManagerService>(out deviceManagerService);
                if (deviceManagerService != null)
                {
                    var connectedWatch = deviceManagerService.GetWatchConnected();
                    if (!TIConstants.IsAppInForeground && connectedWatch != null && TXUtilities.Instance.IsUserLoggedIn() && !TIConstants.IsUpdateInProgress)
                    {

                        // The transfer runs on a worker task so activation is not held up;
                        // exceptions thrown inside it stay on the task and do not reach this
                        // catch.
                        Task.Factory.StartNew(() =>
                                              Mvx.Resolve<IGPSFileManagerService>().TransferEphemerisFileToMTPWatch());
                    }
                    TIConstants.IsAppInForeground = true;
                }
            }
            catch (Exception ex){
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Activates the app ahead of other apps and makes the main window key. It needs _window,
        /// so it only works after DidFinishLaunching has run.
        /// </summary>
        void BringWindowToFront(){
            NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
            _window.MakeKeyAndOrderFront(this);
        }

        /// <summary>
        /// Target of the Open status-menu item and of auto-launch; onDevNotify calls it with a null
        /// sender and null args.
        /// </summary>
        private void OpenTimeXhandler(object o, EventArgs e){
			BringWindowToFront();
		}

		/// <summary>
		/// Asks the help service synchronously whether an app update exists, then shows the updates
		/// view from a thread-pool task using that answer.
		/// </summary>
		private void CheckForUpdatesHandler(object o, EventArgs e){
            
            BringWindowToFront();

            bool hasUpdate = Mvx.Resolve<ICynovexHelpService>().IsPCAppUpdateAvailable();

            Task.Run(()=> {
                TXUtilities.Instance.ShowUpdatesView(isUpdateAvailable: hasUpdate);
            });

		}

		/// <summary>
		/// Brings the window forward and publishes ShowPCSettings through the messenger, which
		/// leaves opening the settings to whichever subscriber handles it.
		/// </summary>
		private void SettingsHandler(object o, EventArgs e){
            
            BringWindowToFront();
            IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();
            ShowPCSettings message = new ShowPCSettings(this, true);
            messenger.Publish(message);
		}

		/// <summary>
		/// Same pattern as SettingsHandler, publishing ShowAboutMessage instead.
		/// </summary>
		private void AboutHandler(object o, EventArgs e){
            
            BringWindowToFront();
            IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();
            ShowAboutMessage message = new ShowAboutMessage(this, true);
            messenger.Publish (message);
		}

        /// <summary>
        /// Token for the LaunchDrivesMessage subscription. MvvmCross messenger subscriptions are
        /// held weakly by default, so this field keeps the subscription alive until it is dropped
        /// on quit.
        /// </summary>
        private MvxSubscriptionToken _tokenQuitDrives;
        private IMvxMessenger messengerService;

        /// <summary>
        /// Unsubscribes from the drives message first. Then, on the main thread, it ends every
        /// sheet attached to the main window and terminates the app, which leads AppKit to call
        /// WillTerminate.
        /// </summary>
        private void QuitCynoVexHandler(object o, EventArgs e)
        {
            try
            {
                messengerService.Unsubscribe<LaunchDrivesMessage>(_tokenQuitDrives);
                _tokenQuitDrives = null;

                InvokeOnMainThread(() =>
                {
                    foreach (var window in _window.Sheets)
                    {
                        _window.EndSheet(window);
                    }
                    NSApplication.SharedApplication.Terminate(this);
                });
            }
            catch( Exception ex )
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }


		//Used to do anything that needs to happen early in the life of this app, like set up your crash reporting, logging, debug, and analytics environment.
		public override void WillFinishLaunching(NSNotification notification){
            // Creates the status item with an empty menu handed to StatusBarMenuDelegate, runs
            // "mount" through the shell, and starts USB notifications. It then looks for a second
            // running copy; if one exists, this copy sets disablePlistReset and asks to terminate.
            try
            {
                statusBarItem = NSStatusBar.SystemStatusBar.CreateStatusItem(NSStatusItemLength.Square);
                statusBarItem.Image = NSImage.ImageNamed("app-logo");

                NSMenu statusMenu = new NSMenu();
                menuDelegate = new StatusBarMenuDelegate(this);
                statusMenu.Delegate = menuDelegate;

                statusBarItem.Menu = statusMenu;

                // The shell output is only written to the console; the return value is not used.
                runCommand("mount");
                devNotifier = DeviceNotifier.OpenDeviceNotifier();
                devNotifier.OnDeviceNotify += onDevNotify;
                var appcount = 0;
                var bundleIdentifier = NSBundle.MainBundle.BundleIdentifier;
                // Every running app with this bundle identifier is counted, this process included,
                // so a count above one means another copy is already running.
                foreach (var app in NSWorkspace.SharedWorkspace.RunningApplications)
                {
                    if (app.BundleIdentifier == bundleIdentifier)
                    {
                        appcount++;
                    }
                }
                if (appcount > 1)
                {
                    disablePlistReset = true;
                    NSApplication.SharedApplication.Terminate(this);
                }

                // Removes temporary MTP files as part of startup.
                FileManager.removeTemporaryMtpFiles();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString()); }
        }


		/// <summary>
		/// A Dock reopen with no visible window shows the hidden main window again; returning true
		/// lets AppKit carry on with its normal reopen handling.
		/// </summary>
		public override bool ApplicationShouldHandleReopen (NSApplication sender, bool hasVisibleWindows){
            if (!hasVisibleWindows)
            {
                _window.MakeKeyAndOrderFront(this);
            }
            return true;
        }

        //Application initilization code goes here
        public override void DidFinishLaunching(NSNotification notification)
        {
            // Order matters here: Setup.Initialize must run before the Mvx.Resolve calls below,
            // the presenter is registered as ICustomPresenter only after setup, and app start runs
            // before updateLaunchPlists and the drives subscription. Any exception stops the
            // remaining steps and is only logged.
            try
            {
                // Takes a snapshot of running cloud-storage clients into RunningApplications for
                // later LaunchDrivesMessage handling; the returned flag is not used here.
                CheckCloudServices();
                userNotificationCenter = NSUserNotificationCenter.DefaultUserNotificationCenter;
                // Setting this delegate routes ShouldPresentNotification and
                // DidActivateNotification to this object.
                userNotificationCenter.Delegate = this;
                TXUtilities.WatchType = WatchType.GPS;
                NSNotificationCenter workspaceNotificationCenter = NSWorkspace.SharedWorkspace.NotificationCenter;
                workspaceNotificationCenter.AddObserver(NSWorkspace.DidMountNotification, deviceMounted);
                workspaceNotificationCenter.AddObserver(NSWorkspace.DidUnmountNotification, deviceUnMounted);
                appDelegate = this;
                MtpBindings.LibMTPInit();
                // The window is sized by Mac_Utility.getWindowResolution with 0.65 and is titled,
                // closable and miniaturizable, with no resizable style.
                _window = new NSWindow(Mac_Utility.getWindowResolution(0.65), NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable, NSBackingStore.Buffered, false, NSScreen.MainScreen)
                {
                    Title = AppResources.Cynovex_Connect,
                };
                _window.ReleasedWhenClosed = false;
                // The presenter is given this delegate and the window, and Setup is built with
                // that presenter.
                var presenter = new CustomPresenter(this, _window);
                var setup = new Setup(this, presenter);
                setup.Initialize();
                Mvx.RegisterSingleton<ICustomPresenter>(presenter);
                Mac_CynovexHelp.CreateMapFiles();
                _window.MakeKeyAndOrderFront(this); 
                _window.Delegate = this;

                var plistData = NSBundle.MainBundle.InfoDictionary;
                // SERVER_URL from Info.plist replaces TIConstants.ServerURL only when the key is
                // present.
                if (plistData.ContainsKey(new NSString("SERVER_URL")))
                {
                    string serverURL = plistData.ObjectForKey(new NSString("SERVER_URL")).ToString();
                    if (serverURL == null)
                    {
                        serverURL = "";
                    }
                    TIConstants.ServerURL = serverURL;
                    Mvx.Resolve<ILoggerService>().Debug("Server URL is : " + serverURL);
                }
                // SUFeedURL is the Info.plist key Sparkle reads its update feed from; when present
                // it is also copied into TIConstants.APP_UPDATE_URL_MAC.
                if (plistData.ContainsKey(new NSString("SUFeedURL")))
                {
                    string PCAppUpdateURl = plistData.ObjectForKey(new NSString("SUFeedURL")).ToString();
                    if (PCAppUpdateURl == null)
                    {
                        PCAppUpdateURl = "http://assets.updates.example/firmware/desktop_app/pcappinstaller/AutoUpdate_Mac.xml";
                    }
                    TIConstants.APP_UPDATE_URL_MAC = PCAppUpdateURl;
                    Mvx.Resolve<ILoggerService>().Debug("PC App Update URL is : " + PCAppUpdateURl);
                }
                // Starts the MvvmCross app, then brings the launch agent and login item in line
                // with the stored settings.
                Mvx.Resolve<IMvxAppStart>().Start();
                updateLaunchPlists();
                messengerService = Mvx.Resolve<IMvxMessenger>();
                // This token is the one QuitCynoVexHandler drops when the user quits.
                _tokenQuitDrives = messengerService.Subscribe<LaunchDrivesMessage>(LaunchOrQuitDrives);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Rebuilds statusBarItem's menu from scratch on each call. The order is Open and Check for
        /// Updates; then, for a logged-in user with plugged-in watches, a titled list of watches
        /// between separators; then Settings, About and Quit.
        /// </summary>
        public void UpdateStatusMenu(NSMenu statusMenu)
        {
            NSMenu myStatusMenu = statusBarItem.Menu;
            myStatusMenu.RemoveAllItems();
			NSMenuItem openCynoVex = new NSMenuItem(AppResources.Open_cynovex_connect, new EventHandler(OpenTimeXhandler));
            myStatusMenu.AddItem(openCynoVex); 
		
			NSMenuItem checkForUpdates = new NSMenuItem(AppResources.Check_for_Updates, new EventHandler(CheckForUpdatesHandler));
            myStatusMenu.AddItem(checkForUpdates);

            // Each watch title comes from the database record matching its unique ID when one
            // exists, otherwise from the plugged-in entry's own name. The items have no action, so
            // they act only as labels.
            List<PluggedInWatch> deviceList = Mvx.Resolve<IDeviceManagerService>().getWatchPluggedInList();
            var dbManager = Mvx.Resolve<IDBManagerService>();
            if (deviceList.Count > 0 && TXUtilities.Instance.IsUserLoggedIn())
            {
                NSMenuItem deviceSeperator = NSMenuItem.SeparatorItem;
                myStatusMenu.AddItem(deviceSeperator);

                NSMenuItem deviceTitle = new NSMenuItem(AppResources.Connected_Watch, "", null);
                myStatusMenu.AddItem(deviceTitle);

                foreach (var item in deviceList)
                {
                    var dbWatch = dbManager.GetWatchByWatchID(item?.WatchUniquID);
                    if (dbWatch != null)
                    {
                        var deviceItem = new NSMenuItem(dbWatch.WatchName, "", null);
                        myStatusMenu.AddItem(deviceItem);
                    }
                    else
                    {
                        var deviceItem = new NSMenuItem(item.WatchName, "", null);
                        myStatusMenu.AddItem(deviceItem);
                    }
                }

                NSMenuItem deviceSeperator2 = NSMenuItem.SeparatorItem;
                myStatusMenu.AddItem(deviceSeperator2);
            }
            // Without PC settings access, Settings and About are still listed but have no action,
            // so choosing them triggers nothing.
            if (IsPcSettingsAccesible)
            {
                NSMenuItem settingsMenu = new NSMenuItem(AppResources.Settings, new EventHandler(SettingsHandler));
				myStatusMenu.AddItem(settingsMenu);

                NSMenuItem aboutMenu = new NSMenuItem(AppResources.About, new EventHandler(AboutHandler));
                myStatusMenu.AddItem(aboutMenu);
            }
            else
            {
				NSMenuItem settingsMenu = new NSMenuItem(AppResources.Settings);
                myStatusMenu.AddItem(settingsMenu);

                NSMenuItem aboutMenu = new NSMenuItem(AppResources.About);
                myStatusMenu.AddItem(aboutMenu);
            }
            NSMenuItem quitCynovex = new NSMenuItem(AppResources.Quit_Cynovex_Connect, new EventHandler(QuitCynoVexHandler));
            myStatusMenu.AddItem(quitCynovex);
		}

        /// <summary>
        /// Reads the volume path from the NSDevicePath key of the workspace unmount notification
        /// and asks the device manager to remove a watch with that path, built with empty strings
        /// and "-1" for its other fields. Errors, such as a missing key, are logged.
        /// </summary>
        public void deviceUnMounted(NSNotification notification)
        {
            try
            {
                String path = notification.UserInfo.ValueForKey(new NSString("NSDevicePath")).ToString();
                PluggedInWatch watch = new PluggedInWatch(path, "", "", "", "-1");
                Mvx.Resolve<IDeviceManagerService>().removeWatchFromPluggedInList(watch);
            }
            catch(Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(ex.ToString());
            }
        }

        public void deviceMounted(NSNotification notification)
        {
            String path = notification.UserInfo.ValueForKey(new NSString("NSDevicePath")).ToString();
        }

        /// <summary>
        /// Delivers a banner with the default sound through the shared notification center. Unlike
        /// DisplayNotification, it schedules no automatic removal.
        /// </summary>
        private void ShowNotification(string message) {

            NSUserNotification notify = new NSUserNotification();
            notify.Title = AppResources.CYNOVEX;
            notify.InformativeText= message;
            notify.SoundName = (string)NSUserNotification.NSUserNotificationDefaultSoundName;
            NSUserNotificationCenter.DefaultUserNotificationCenter.DeliverNotification(notify);
        }

        //Called when application is about to terminate. Save data, if needed.
        public override void WillTerminate(NSNotification notification)
        {
            // Calls LetGoDevice and then getDevice with an empty string. Unless a second copy is
            // the one quitting, it then unloads and loads the launch agent, and finally clears the
            // delivered notifications. A failure skips whatever steps remain and is logged.
            try
            {
                MtpBindings.LetGoDevice();
                MtpBindings.getDevice("");
                if (!disablePlistReset)
                {
                    runCommand("launchctl unload ~/Library/LaunchAgents/com.beltarix.cynovex.plist");
                    runCommand("launchctl load ~/Library/LaunchAgents/com.beltarix.cynovex.plist");
                }
                userNotificationCenter.RemoveAllDeliveredNotifications();
                Mvx.Resolve<ILoggerService>().Debug("**** MtpBindings.LetGoDevice(); from  Appdelegate");
            }
            catch (Exception exx)
            {
                Mvx.Resolve<ILoggerService>().Debug("Exception in will terminate");
            }
            Mvx.Resolve<ILoggerService>().Debug("AppDelegate WillTerminate");
        }

        /// <summary>
        /// Runs the string through /bin/sh -c, so shell syntax such as ~ expansion works, and
        /// blocks until the command's standard output reaches end of file. The UTF-8 text is echoed
        /// to the console and returned; standard error is not captured.
        /// </summary>
        public static string runCommand(string commandToRun)
        {

            var task = new NSTask();
            task.LaunchPath = "/bin/sh";
            task.Arguments = new[] { "-c", commandToRun };
            var pipe = new NSPipe();
            task.StandardOutput = pipe;
            var handle = pipe.ReadHandle;
            task.Launch();
            string output = (string)NSString.FromData(handle.ReadDataToEndOfFile(),
												  NSStringEncoding.UTF8);
            Console.WriteLine(output);
            return output;

        }

        /// <summary>
        /// Installs or removes the per-user launch agent. When enabling and the file is missing,
        /// the bundled plist is copied into ~/Library/LaunchAgents and loaded; when disabling and
        /// the file exists, it is unloaded first and then deleted. An existing file is left as it
        /// is when enabling, and a missing one is ignored when disabling.
        /// </summary>
        public static void createLaunchAgentFiles(bool shouldLaunchOnPlugin)
        {
            try
            {
                NSString filename = new NSString("com.beltarix.cynovex.plist");
                string filePath = NSBundle.MainBundle.PathForResource((string)filename, "plist");

                NSString filename2 = new NSString("com.beltarix.cynovex.plist");

                // The copy source is looked up with an empty extension, so the resource name has
                // to match the full file name.
                string filePath2 = NSBundle.MainBundle.PathForResource((string)filename2, "");

                // The target is the user's Library directory plus LaunchAgents, the same file the
                // launchctl commands reach through ~.
                var fileURL = Path.Combine(NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.LibraryDirectory, NSSearchPathDomain.User)[0].Path, "LaunchAgents/com.beltarix.cynovex.plist");

                if (shouldLaunchOnPlugin)
                {
                    if (!File.Exists(fileURL))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(fileURL));
                        File.Copy(filePath2, fileURL, true);
                        runCommand("launchctl load ~/Library/LaunchAgents/com.beltarix.cynovex.plist");
                    }
                }
                else
                {
                    if (File.Exists(fileURL))
                    {
                        runCommand("launchctl unload ~/Library/LaunchAgents/com.beltarix.cynovex.plist");
                        File.Delete(fileURL);
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug("AppDelegate createLaunchAgentFiles");
            }
        }

        /// <summary>
        /// Adds or removes a login item by passing a one-line AppleScript to osascript, then waits
        /// for it to exit.
        /// </summary>
        public static void ModifyAppLaunchOnStart(bool shouldRestart)
        {
            try
            {

            	if (shouldRestart)
            	{
					// The login item is added by application path but removed by its display name,
					// "Cynovex Connect".
					string scriptToAutostartCynovex = string.Format("-e 'tell application \"System Events\" to make login item at end with properties {{path:\"{0}\", hidden:false}}'", "/Applications/Cynovex Connect.app");
					Console.WriteLine(scriptToAutostartCynovex);
                    // WaitForExit blocks the caller until osascript finishes.
                    Process AutoStartProcess = Process.Start(new ProcessStartInfo()
                    {
                        FileName = "/usr/bin/osascript",
                        Arguments = scriptToAutostartCynovex,
                        CreateNoWindow = false,
                        UseShellExecute = false,
                        ErrorDialog = true,
                        WindowStyle = ProcessWindowStyle.Normal,
                        RedirectStandardError = true,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true
                    });
					AutoStartProcess.WaitForExit();

				}
                else
                {
					string scriptToCancelStartup = string.Format("-e 'tell application \"System Events\" to delete login item \"{0}\"'", "Cynovex Connect");
					Console.WriteLine(scriptToCancelStartup);
                    Process AutoCancelStartProcess = Process.Start(new ProcessStartInfo()
                    {
                        FileName = "/usr/bin/osascript",
                        Arguments = scriptToCancelStartup,
                        CreateNoWindow = false,
                        UseShellExecute = false,
                        ErrorDialog = true,
                        WindowStyle = ProcessWindowStyle.Normal,
                        RedirectStandardError = true,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true
                    });
                    AutoCancelStartProcess.WaitForExit();
                }
            }
            catch (Exception err)
            {
                Mvx.Resolve<ILoggerService>().Debug("Exception In AppDelegate ModifyAppLaunchOnStart " + err.StackTrace + err.ToString());
            }
        }

        /// <summary>
        /// On the main thread, turns off Sparkle's automatic checks and starts an update check; a
        /// null shared updater is skipped.
        /// </summary>
        public void CheckUpdates()
        {
            try
            {
                InvokeOnMainThread(() =>
                {
                    // Perform any UI tasks here.
                    SUUpdater updater = Sparkle.SUUpdater.SharedUpdater;
					if (updater != null)
					{ 
						updater.AutomaticallyChecksForUpdates = false;
						updater.CheckForUpdates(new Foundation.NSObject());
					}
                });
            }
            catch( Exception ex )
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
		}

        /// <summary>
        /// Returning true makes banners appear even while the app is frontmost.
        /// </summary>
        [Export("userNotificationCenter:shouldPresentNotification:")]
		public bool ShouldPresentNotification(NSUserNotificationCenter center, NSUserNotification notification)
		{
			return true;
		}

        /// <summary>
        /// Delivers a notification and schedules its removal on the main thread: after 30 seconds
        /// when it has an action button, after 10 otherwise. A notification with an action button
        /// is not shown at all while TIConstants.isFTSInProgress is set. A null otherButtonTitle
        /// becomes an empty string.
        /// </summary>
        public void DisplayNotification(string message, string actionButtonTitle = null, string otherButtonTitle = null)
        {
            try
            {
                if (TIConstants.isFTSInProgress && actionButtonTitle!=null)
                {
                    return;
                }
                NSUserNotification notify = new NSUserNotification();
                notify.Title = AppResources.Cynovex_Connect;
                notify.InformativeText = message;
                notify.SoundName = (string)NSUserNotification.NSUserNotificationDefaultSoundName;

                if (actionButtonTitle != null)
                {
                    notify.HasActionButton = true;
                    notify.ActionButtonTitle = actionButtonTitle;
                }
                else
                {
                    notify.HasActionButton = false;
                }
                if (otherButtonTitle != null)
                {
                    notify.OtherButtonTitle = otherButtonTitle;
                }
                else
                {
                    notify.OtherButtonTitle = "";
                }

                userNotificationCenter.DeliverNotification(notify);
                InvokeOnMainThread(() =>
                {
                    if (notify.HasActionButton)
                    {
                        userNotificationCenter.PerformSelector(new Selector("removeDeliveredNotification:"), notify, 30);
                    }
                    else
                    {
                        userNotificationCenter.PerformSelector(new Selector("removeDeliveredNotification:"), notify, 10);
                    }
                });
            }
            catch( Exception ex )
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Clicking the body only removes the notification. Clicking the action button brings the
        /// window forward and branches on the button title. The open title shows the GPS
        /// performance alert. The update title opens the updates view: as an app update when the
        /// text matches the app-update message, otherwise as a firmware update after
        /// BaseViewModel.SubscribeFirmwareUpdatedMessage. The firmware path stops if
        /// isFTSInProgress is set, or tells the user an update is in progress if one has already
        /// started.
        /// </summary>
        [Export("userNotificationCenter:didActivateNotification:")]
        public void DidActivateNotification(NSUserNotificationCenter center, NSUserNotification notification)
        {
            try
            {
                switch (notification.ActivationType)
                {
                    case NSUserNotificationActivationType.ContentsClicked:
                        center.RemoveDeliveredNotification(notification);
                        break;
                    case NSUserNotificationActivationType.ActionButtonClicked:
                        BringWindowToFront();

                        if (notification.ActionButtonTitle == AppResources.open)
						{
							if (BaseViewModel != null && !TIConstants.isFTSInProgress)
							{
								BaseViewModel.ShowAlert(AppResources.gps_performance_update);
							}
                        }
                        else if (notification.ActionButtonTitle == AppResources.update)
                        {
                            if (BaseViewModel != null)
                            {
                                bool isUpdateAvailable = false;
                                if (notification.InformativeText == AppResources.timexconnect_app_update_available)
                                {
                                    isUpdateAvailable = true;
                                }
                                else
                                {
                                    if (TIConstants.isFTSInProgress)
                                    {
                                        return;
                                    }
                                    else if (TIConstants.isFWUpdateStarted)
                                    {
                                        Mvx.Resolve<ICynovexHelpService>().DisplayNotification(AppResources.updates_in_Progress);
                                        return;
                                    }
                                    else
                                    {
                                        BaseViewModel.SubscribeFirmwareUpdatedMessage();
                                    }
                                }
                                BaseViewModel.ShowUpdatesView(isUpdateAvailable: isUpdateAvailable);
                            }
                        }
                        break;
                }
            }
            catch ( Exception ex )
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// With no stored PC settings, the launch agent is installed and the login item removed;
        /// otherwise they follow AutoLaunchWhenWatchConnected and AutoLaunchWhenComputerStarts.
        /// </summary>
        public void updateLaunchPlists() {
            try
            {
                var pcSettings = Mvx.Resolve<IDBManagerService>().GetCurrentPCSettings();
                if (pcSettings == null)
                {
                    createLaunchAgentFiles(true);
                    ModifyAppLaunchOnStart(false);
                }
                else
                {
                    createLaunchAgentFiles(pcSettings.AutoLaunchWhenWatchConnected);
                    ModifyAppLaunchOnStart(pcSettings.AutoLaunchWhenComputerStarts);
                }
            }
            catch( Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Filled by CheckCloudServices and used by LaunchOrQuitDrives; it stays null until
        /// DidFinishLaunching runs the check.
        /// </summary>
        public List<NSRunningApplication> RunningApplications = null;

        /// <summary>
        /// Rebuilds RunningApplications from every running app whose lower-cased bundle identifier
        /// contains one of the listed substrings, skipping apps with no identifier, and returns
        /// true when at least one matches. The test is a plain substring match, so any identifier
        /// containing "mega" anywhere counts.
        /// </summary>
        public bool CheckCloudServices() {
            if (RunningApplications == null)
            {
                RunningApplications = new List<NSRunningApplication>();
            }
            RunningApplications.Clear();
            foreach (NSRunningApplication app in NSWorkspace.SharedWorkspace.RunningApplications.Where(c => c.BundleIdentifier != null).ToArray())
            {
                String bundleIdentifier = app.BundleIdentifier.ToLower();
                if (bundleIdentifier.Contains("google drive") ||
                    bundleIdentifier.Contains("googledrive") ||
                    bundleIdentifier.Contains("dropbox") ||
                    bundleIdentifier.Contains(".box") ||
                    bundleIdentifier.Contains("nextcloud") ||
                    bundleIdentifier.Contains("mega") ||
                    bundleIdentifier.Contains("spideroak") ||
                    bundleIdentifier.Contains("onedrive") ||
                    bundleIdentifier.Contains("idrive") ||
                    bundleIdentifier.Contains("icloud") ||
                    bundleIdentifier.Contains("pcloud"))
                {
                    RunningApplications.Add(app);
                }
            }
            if (RunningApplications.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// For a launch message, each remembered app is relaunched asynchronously by bundle
        /// identifier and the list is then cleared, so a second launch does nothing until
        /// CheckCloudServices runs again. For a quit message, each app is asked to terminate and
        /// the list is kept, so a later launch message can start them again.
        /// </summary>
        public void LaunchOrQuitDrives(LaunchDrivesMessage message) {
            if (message.isLaunch)
            {
                foreach (NSRunningApplication app in RunningApplications)
                {
                    if (app.BundleIdentifier != null)
                    {
                        NSWorkspace.SharedWorkspace.LaunchApp(app.BundleIdentifier, NSWorkspaceLaunchOptions.Async | NSWorkspaceLaunchOptions.AllowingClassicStartup, new NSAppleEventDescriptor(), IntPtr.Zero);
                    }
                }
                if (RunningApplications != null)
                {
                    RunningApplications.Clear();
                }
            }
            else
            {
                foreach (NSRunningApplication app in RunningApplications)
                {
                    app.Terminate();
                }
            }
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
