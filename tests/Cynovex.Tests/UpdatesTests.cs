using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using AppKit;
using Cynovex.Code.Messages;
using Cynovex.Code.Model.BackgroundJobsLayer;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.HomeModels;
using Cynovex.DataAccessLayer;
using Cynovex.Utility.Messages;
using CynoVex.Mac;
using LibUsbDotNet.DeviceNotify;
using MvvmCross.Mac.Views;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// Updates, desktop-app settings and About (H1-H3, I1, I2, N4, N8-N10): the updates sheet
    /// against the server's catalogue and feed, the firmware sent to the sample watch, and the
    /// platform side of each job.
    /// </summary>
    [Collection("Program")]
    public class UpdatesTests : IDisposable
    {
        /// <summary>
        /// Closes what a test left open (the updates sheet survives other navigation) and unplugs
        /// the watch.
        /// </summary>
        public void Dispose()
        {
            UpdatesGroup.CleanUp();
        }

        [Fact]
        public void UpdateNowInstallsTheServersFirmwareAndTheWatchThenReportsIt()
        {
            UpdatesGroup.SignedInWithWatch();
            UpdatesGroup.KeepingTheWatchSettings(() =>
            {
                var sheet = OpenUpdates();
                var updates = (UpdatesViewModel)sheet.baseViewModel;
                Assert.False(updates.IsFirmwareUptoDate);
                Assert.True(updates.ShowMainView);

                UpdatesGroup.Click(sheet, "download1");
                Assert.True(updates.ShowUpdatingView);
                UpdatesGroup.Until(() => updates.ShowStatusView, "the update's result", 90);

                Assert.True(updates.IsUpdateSuccess);
                Assert.Equal(string.Format(AppResources.firmware_update_success, "2.1.0"), updates.StatusInfo);
                Assert.False(TIConstants.IsUpdateInProgress);
                Assert.Equal("2.1.0", Mvx.Resolve<CynovexWebService>().GetWatchesAsync().Result.Data.Single(w => w.UniqueId == UpdatesGroup.WatchId).FirmwareVersion);
                UpdatesGroup.Until(() => Mvx.Resolve<IDBManagerService>().GetWatchByWatchID(UpdatesGroup.WatchId).FirmwareVersion == "2.1.0", "the watch's new version stored");
                Assert.Equal("21", Mvx.Resolve<IDeviceManagerService>().GetWatchConnected().FirmwareVersion);
                Assert.Equal(2, Mvx.Resolve<ISettingsFileManager>().Get_settings_version_firmware_major());
                UpdatesGroup.Click(sheet, "OkButton");
                Assert.Empty(UpdatesGroup.Window.Sheets);
            });
        }

        [Fact]
        public void AnUpToDateWatchAndAppShowNoUpdates()
        {
            UpdatesGroup.SignedInWithWatch();
            UpdatesGroup.Publish("/api/firmware/M087", "1.12.27");
            UpdatesGroup.Publish("/appcast.xml", TIConstants.APP_VERSION);
            try
            {
                var updates = (UpdatesViewModel)OpenUpdates().baseViewModel;
                Assert.True(updates.IsFirmwareUptoDate);
                Assert.True(updates.IsCynovexConnectUptoDate);
                Assert.True(updates.ShowStatusView);
                Assert.False(updates.ShowMainView);
                Assert.Equal(AppResources.UpdatesUnAvailable, updates.StatusInfo);
            }
            finally
            {
                UpdatesGroup.Publish("/api/firmware/M087", "2.1.0");
                UpdatesGroup.Publish("/appcast.xml", "1.1.0");
            }
        }

        [Fact]
        public void AFirmwareThatCannotBeDownloadedFailsAndLeavesTheWatchAsItWas()
        {
            UpdatesGroup.SignedInWithWatch();
            var sheet = OpenUpdates();
            var updates = (UpdatesViewModel)sheet.baseViewModel;
            UpdatesGroup.Publish("/api/firmware/M087", "2.2.0");
            try
            {
                UpdatesGroup.Click(sheet, "download1");
                UpdatesGroup.Until(() => updates.ShowStatusView, "the update's result");
                Assert.False(updates.IsUpdateSuccess);
                Assert.Equal(AppResources.firmware_download_failed, updates.StatusInfo);
                Assert.False(TIConstants.IsUpdateInProgress);
                Assert.Equal(1, Mvx.Resolve<ISettingsFileManager>().Get_settings_version_firmware_major());
            }
            finally
            {
                UpdatesGroup.Publish("/api/firmware/M087", "2.1.0");
            }
        }

        [Fact]
        public void UpdateNowIsRefusedWhileAnotherUpdateRuns()
        {
            UpdatesGroup.SignedInWithWatch();
            var sheet = OpenUpdates();
            TIConstants.IsUpdateInProgress = true;
            try
            {
                Assert.Equal(AppResources.updates_in_Progress, UpdatesGroup.Toast(sheet.baseViewModel, () => UpdatesGroup.Click(sheet, "download1")));
                Assert.True(((UpdatesViewModel)sheet.baseViewModel).ShowMainView);
            }
            finally
            {
                TIConstants.IsUpdateInProgress = false;
            }
        }

        [Fact]
        public void ARestoreModeWatchGetsTheUpdatesSheetAndComesBackWithTheNewFirmware()
        {
            UpdatesGroup.SignedInWithWatch();
            UpdatesGroup.EndSheets();
            UpdatesGroup.KeepingTheWatchSettings(() =>
            {
                UpdatesViewModel.ListenForRestoreWatch();
                DeviceNotifier.Unplug().Wait();
                DeviceNotifier.Plug(55044).Wait();
                Assert.False(string.IsNullOrEmpty(TIConstants.RestoreModeWatchID));
                var sheet = UpdatesGroup.Sheet<UpdatesWindowController>();
                var updates = (UpdatesViewModel)sheet.baseViewModel;
                Assert.False(updates.IsFirmwareUptoDate);

                UpdatesGroup.Click(sheet, "download1");
                UpdatesGroup.Until(() => updates.ShowStatusView, "the update's result", 90);
                Assert.True(updates.IsUpdateSuccess);
                Assert.Equal(AppResources.restore_mode_update_done, updates.StatusInfo);

                DeviceNotifier.Unplug().Wait();
                DeviceNotifier.Plug(55052).Wait();
                UpdatesGroup.Until(() => Mvx.Resolve<IDeviceManagerService>().GetWatchConnected()?.FirmwareVersion == "21", "the watch back with firmware 2.1");
                Assert.Equal("", TIConstants.RestoreModeWatchID);
                Assert.Equal("", TXUtilities.Instance.RestoreWatchMode);
            });
        }

        [Fact]
        public void TheAppRowHandsTheUpdateToSparkleWhichReadsTheFeed()
        {
            UpdatesGroup.SignedInWithWatch();
            var sheet = OpenUpdates();
            Assert.False(((UpdatesViewModel)sheet.baseViewModel).IsCynovexConnectUptoDate);
            string printed = UpdatesGroup.Printed(() => UpdatesGroup.Click(sheet, "download2"));
            Assert.Contains("[sparkle] latest version 1.1.0", printed);
            UpdatesGroup.Until(() => UpdatesGroup.Window.Sheets.Length == 0, "the sheet to close");
        }

        [Fact]
        public void LosingTheServerShowsTheNetworkStatusSheet()
        {
            UpdatesGroup.SignedInWithWatch();
            NetworkStatusViewModel.ListenForNetworkChanges();
            Mvx.Resolve<IMvxMessenger>().Publish(new NetworkChangeMessage(this, false));
            var sheet = UpdatesGroup.Sheet<NetworkStatusWindowController>();
            Assert.Equal(AppResources.network_unavailable, ((NetworkStatusViewModel)sheet.baseViewModel).SubTitle);
            UpdatesGroup.Click(sheet, "btnCancel");
            UpdatesGroup.Until(() => UpdatesGroup.Window.Sheets.Length == 0, "the sheet to close");
        }

        [Fact]
        public void ComingToTheFrontPutsTodaysEphemerisOnThePluggedWatch()
        {
            UpdatesGroup.SignedInWithWatch();
            string file = Path.Combine(TestEnvironment.WatchFolder, "GPS", "EPHEMERIS.BIN");
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            TIConstants.IsAppInForeground = false;
            TestEnvironment.Delegate.DidBecomeActive(null);
            UpdatesGroup.Until(() => File.Exists(file) && new FileInfo(file).Length == 1024, "the ephemeris file on the watch");
            Assert.StartsWith("CYNOVEX EPHEMERIS " + DateTime.UtcNow.ToString("yyyy-MM-dd"), File.ReadAllText(file));
        }

        [Fact]
        public void PCSettingsTogglesAreStoredAndInstallOrRemoveTheLaunchAgent()
        {
            UpdatesGroup.SignedInWithWatch();
            string home = Environment.GetEnvironmentVariable("HOME");
            string fakeHome = Path.Combine(TestEnvironment.AppFolder, "home");
            string agent = Path.Combine(fakeHome, "Library", "LaunchAgents", "com.beltarix.cynovex.plist");
            Directory.CreateDirectory(Path.GetDirectoryName(agent));
            Environment.SetEnvironmentVariable("HOME", fakeHome);
            try
            {
                var onPlugin = new PCSettingsViewModel().SettingsItemSource.First(i => i.Title == AppResources.launch_on_watch_connect);
                onPlugin.IsSelected = false;
                onPlugin.SelectionCommand.Execute();
                Assert.False(File.Exists(agent));
                Assert.False(Mvx.Resolve<IDBManagerService>().GetCurrentPCSettings().AutoLaunchWhenWatchConnected);

                onPlugin = new PCSettingsViewModel().SettingsItemSource.First(i => i.Title == AppResources.launch_on_watch_connect);
                Assert.False(onPlugin.IsSelected);
                onPlugin.IsSelected = true;
                onPlugin.SelectionCommand.Execute();
                Assert.True(File.Exists(agent));
                Assert.Contains("<string>com.beltarix.cynovex</string>", File.ReadAllText(agent));
                Assert.True(Mvx.Resolve<IDBManagerService>().GetCurrentPCSettings().AutoLaunchWhenWatchConnected);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }

        [Fact]
        public void AboutShowsTheVersionsAndTheWatchsLastSync()
        {
            UpdatesGroup.SignedInWithWatch();
            var db = Mvx.Resolve<IDBManagerService>();
            var watch = db.GetWatchByWatchID(UpdatesGroup.WatchId);
            var synced = new DateTime(2024, 5, 14, 9, 30, 0, DateTimeKind.Utc);
            watch.LastSyncTime = synced;
            db.SaveWatch(watch);

            var about = new AboutViewModel();
            about.GetWatchLastSyncTime().Wait();
            var rows = about.SettingsItemSource.ToDictionary(i => i.Title, i => i.SubTitle);
            Assert.Equal(TIConstants.APP_VERSION, rows[AppResources.app_version]);
            Assert.Equal(watch.FirmwareVersion, rows[AppResources.firmware_version]);
            // A sync the plug started may have finished meanwhile and stored its own time.
            var stored = db.GetWatchByWatchID(UpdatesGroup.WatchId).LastSyncTime ?? synced;
            Assert.Contains(rows[AppResources.last_sync], new[] { synced.ToLocalTime().ToString("g"), stored.ToLocalTime().ToString("g") });
        }

        [Fact]
        public void CloudDrivesSheetQuitsTheDrivesAndReturnsToTheUpdates()
        {
            UpdatesGroup.SignedInWithWatch();
            var launches = new List<bool>();
            var token = Mvx.Resolve<IMvxMessenger>().Subscribe<LaunchDrivesMessage>(m => launches.Add(m.isLaunch));
            var drives = new CloudDrivesPopUpViewModel(false);
            drives.OKCommand.Execute(null);
            Assert.Equal(new[] { false }, launches);
            Assert.True(CloudDrivesPopUpViewModel.AreDrivesClosed);
            UpdatesGroup.Sheet<UpdatesWindowController>();

            CloudDrivesPopUpViewModel.RelaunchDrives(this);
            Assert.Equal(new[] { false, true }, launches);
            Assert.False(CloudDrivesPopUpViewModel.AreDrivesClosed);
            token.Dispose();
        }

        private static UpdatesWindowController OpenUpdates()
        {
            UpdatesGroup.EndSheets();
            TXUtilities.Instance.ShowUpdatesView(Mvx.Resolve<ICynovexHelpService>().IsPCAppUpdateAvailable());
            return UpdatesGroup.Sheet<UpdatesWindowController>();
        }
    }

    /// <summary>
    /// The acts the updates and fitness-site tests share: a signed-in user on the home screen with
    /// the sample watch plugged, and what the window shows.
    /// </summary>
    internal static class UpdatesGroup
    {
        public const string WatchId = "CX0417";
        private const string Password = "Secret123";
        private static Thread mainQueue;

        public static NSWindow Window
        {
            get { return TestEnvironment.Delegate._window; }
        }

        /// <summary>
        /// A new account (setup done, the sample watch registered to it) signed in on the login
        /// screen, on the home screen with the watch plugged in.
        /// </summary>
        public static void SignedInWithWatch()
        {
            RunMainQueue();
            string email = "upd" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
            var web = Mvx.Resolve<CynovexWebService>();
            Assert.True(web.SignUpAsync("Ann", email, Password).Result.Success);
            Assert.True(web.VerifyAccountAsync(email, TestEnvironment.LastPin(email)).Result.Success);
            Assert.True(web.SaveProfileAsync(new WebUserProfile { IsSetupDone = true }).Result.Success);
            Assert.True(web.RegisterWatchAsync(WatchId, "Ann's watch", "M087", "1.12.27").Result.Success);

            EndSheets();
            if (!(ScreenViewModel is LoginViewModel))
            {
                ((BaseViewModel)ScreenViewModel).LogoutCommand.Execute();
            }
            Until(() => ScreenViewModel is LoginViewModel, "the login screen");
            var login = (LoginViewModel)ScreenViewModel;
            login.Email = email;
            login.Password = Password;
            Click(Window.ContentViewController, "loginButton");
            Until(() => ScreenViewModel is HomeViewModel, "the home screen");

            var db = Mvx.Resolve<IDBManagerService>();
            new TIWatchListJob().Execute(new Dictionary<string, string> { { "UserID", db.GetCurrentUser().UserID } }).Wait();
            if (Mvx.Resolve<IDeviceManagerService>().GetWatchConnected() == null)
            {
                DeviceNotifier.Plug(55052).Wait();
            }
            Until(() => Mvx.Resolve<IDeviceManagerService>().GetWatchConnected() != null && db.GetWatchByWatchID(WatchId) != null, "the plugged watch");
            EndSheets();
        }

        /// <summary>
        /// Work the program queues to the main run loop (web view loads, delayed calls) runs on a
        /// thread of its own, as NSApplication.Main runs it in the program. (Belongs in
        /// TestEnvironment.)
        /// </summary>
        private static void RunMainQueue()
        {
            lock (typeof(UpdatesGroup))
            {
                if (mainQueue == null)
                {
                    var run = typeof(Foundation.NSObject).Assembly.GetType("Foundation.MainQueue").GetMethod("Run", BindingFlags.Static | BindingFlags.NonPublic);
                    mainQueue = new Thread(() => run.Invoke(null, new object[] { (Func<bool>)(() => false), DateTime.MaxValue })) { IsBackground = true };
                    mainQueue.Start();
                }
            }
        }

        /// <summary>
        /// Runs act and puts the watch's settings file back as it was (a firmware update changes it).
        /// </summary>
        public static void KeepingTheWatchSettings(Action act)
        {
            string file = Path.Combine(TestEnvironment.WatchFolder, "SYSTEM", "m087.set");
            byte[] before = File.ReadAllBytes(file);
            try
            {
                act();
            }
            finally
            {
                File.WriteAllBytes(file, before);
                Mvx.Resolve<ISettingsFileManager>().ReadSettingsBinary(before, before.Length);
                var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                if (watch != null)
                {
                    watch.FirmwareVersion = "112";
                }
                TIConstants.IsUpdateInProgress = false;
            }
        }

        /// <summary>Publishes a release on the server stand-in (PUT path {version}).</summary>
        public static void Publish(string path, string version)
        {
            using (var client = new HttpClient())
            {
                var body = new StringContent("{\"version\":\"" + version + "\"}", Encoding.UTF8, "application/json");
                Assert.True(client.PutAsync(TestEnvironment.ServerUrl + path, body).Result.IsSuccessStatusCode);
            }
        }

        public static int Uploads(string site)
        {
            using (var client = new HttpClient())
            {
                return Newtonsoft.Json.Linq.JArray.Parse(client.GetStringAsync(TestEnvironment.ServerUrl + "/sites/" + site + "/uploads").Result).Count;
            }
        }

        public static void CleanUp()
        {
            EndSheets();
            var devices = Mvx.Resolve<IDeviceManagerService>();
            for (int i = 0; i < 8 && devices.getWatchPluggedInList().Count > 0; i++)
            {
                DeviceNotifier.Unplug().Wait();
            }
        }

        public static void EndSheets()
        {
            foreach (var sheet in Window.Sheets)
            {
                Window.EndSheet(sheet);
            }
        }

        public static object ScreenViewModel
        {
            get { return (Window.ContentViewController as IMvxMacView)?.ViewModel; }
        }

        public static T Sheet<T>() where T : NSWindowController
        {
            T found = null;
            Until(() => (found = Window.Sheets.Select(s => s.WindowController).OfType<T>().FirstOrDefault()) != null, typeof(T).Name);
            return found;
        }

        public static void Until(Func<bool> condition, string what, int seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                try
                {
                    if (condition())
                    {
                        return;
                    }
                }
                catch (InvalidOperationException)
                {
                }
                Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        public static T Outlet<T>(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return (T)property.GetValue(owner);
                }
            }
            throw new ArgumentException("no outlet " + name);
        }

        public static void Click(object owner, string button)
        {
            Outlet<NSButton>(owner, button).PerformClick(null);
        }

        public static string Toast(BaseViewModel viewModel, Action act)
        {
            string message = null;
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (e.PropertyName == nameof(BaseViewModel.ToastMessage))
                {
                    message = viewModel.ToastMessage;
                }
            };
            viewModel.PropertyChanged += handler;
            try
            {
                act();
                Until(() => message != null, "a toast");
            }
            finally
            {
                viewModel.PropertyChanged -= handler;
            }
            return message;
        }

        public static string Printed(Action act)
        {
            var before = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(before);
            }
            return printed.ToString();
        }
    }
}
