/*
 * Drives the updates sheet and the other settings jobs end to end against the one program every
 * Program test shares. Each result is checked in the view models, the local database, the server's
 * records and the files on the sample watch. OpenUpdates closes any open sheets and asks the app
 * to show the updates sheet, which the update tests then click through. Tests that publish other
 * versions on the server restore firmware 2.1.0 and app 1.1.0 in finally blocks, because the next
 * test expects those to be the latest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using AppKit;
using Cynovex.Code.Model.BackgroundJobsLayer;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.HomeModels;
using Cynovex.Utility.Messages;
using CynoVex.Mac;
using MvvmCross.Mac.Views;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// Updates, cloud-sync apps, desktop-app settings, About and launch at login: the updates sheet
    /// against the server's catalogue and feed, the firmware sent to the sample watch, and the
    /// platform side of each job.
    /// </summary>
    [Collection("Program")]
    public class UpdatesTests : ProgramTest
    {
        [Fact]
        public void UpdateNowIsRefusedWhileAnotherUpdateRunsElseInstallsTheServersFirmwareAndTheWatchThenReportsIt()
        {
            SignedInWithWatch();
            var home = Screen<HomeViewModel>();
            var sheet = OpenUpdates();
            var updates = (UpdatesViewModel)sheet.baseViewModel;
            Assert.False(updates.IsFirmwareUptoDate);
            // While this flag is set, the download is answered with the in-progress toast and the
            // sheet stays on its main view; the flag is cleared before the real click.
            TIConstants.IsUpdateInProgress = true;
            Assert.Equal(AppResources.updates_in_Progress, Toast(updates, () => Click(sheet, "download1")));
            Assert.True(updates.ShowMainView);
            TIConstants.IsUpdateInProgress = false;

            Click(sheet, "download1");
            Assert.True(updates.ShowUpdatingView);
            // Home's header follows the running update: the firmware button reads 0 during it and
            // 1 after.
            Until(() => home.IsUpdatesInProgress && home.IsFirmwareButtonEnable == 0, "home's header updating", 10);
            // The sheet opened again meanwhile (the status menu's Check for Updates) follows the update.
            sheet = OpenUpdates();
            updates = (UpdatesViewModel)sheet.baseViewModel;
            Assert.True(updates.ShowUpdatingView);
            // Reopened mid-update, the sheet shows the running update together with its progress
            // text.
            Assert.NotEmpty(updates.UpdatesProgressStatus);
            // A long wait, since the firmware goes to the watch before the result shows.
            Until(() => updates.ShowStatusView, "the update's result", 90);
            Until(() => !home.IsUpdatesInProgress && home.IsFirmwareButtonEnable == 1, "home's header after the update");

            Assert.True(updates.IsUpdateSuccess);
            Assert.Equal(string.Format(AppResources.firmware_update_success, "2.1.0"), updates.StatusInfo);
            Assert.False(TIConstants.IsUpdateInProgress);
            // The new version is checked everywhere it is kept: the server's record, the local
            // database, the watch itself (which reports it without dots) and the major part in the
            // settings file.
            Assert.Equal("2.1.0", Web.GetWatchesAsync().Result.Data.Single(w => w.UniqueId == WatchId).FirmwareVersion);
            Until(() => DB.GetWatchByWatchID(WatchId).FirmwareVersion == "2.1.0", "the watch's new version stored");
            Assert.Equal("21", Devices.GetWatchConnected().FirmwareVersion);
            Assert.Equal(2, Mvx.Resolve<ISettingsFileManager>().Get_settings_version_firmware_major());
            // OK on the result closes the sheet, leaving the window with none.
            Click(sheet, "OkButton");
            Assert.Empty(Window.Sheets);
        }

        [Fact]
        public void AnUpToDateWatchAndAppShowNoUpdates()
        {
            SignedInWithWatch();
            // Publishing the versions the watch and app already have makes both rows up to date.
            Publish("M087", "1.12.27");
            Publish(null, TIConstants.APP_VERSION);
            try
            {
                var updates = (UpdatesViewModel)OpenUpdates().baseViewModel;
                Assert.True(updates.IsFirmwareUptoDate);
                Assert.True(updates.IsCynovexConnectUptoDate);
                Assert.True(updates.ShowStatusView);
                Assert.False(updates.ShowMainView);
                Assert.Equal(AppResources.UpdatesUnAvailable, updates.StatusInfo);
                // Versions are compared part by part: 1.1 is after 1.0.0.
                Publish(null, "1.1");
                Assert.True(Mvx.Resolve<ICynovexHelpService>().IsPCAppUpdateAvailable());
            }
            finally
            {
                // Restores the versions other tests expect as the latest, even when an assertion
                // failed.
                Publish("M087", "2.1.0");
                Publish(null, "1.1.0");
            }
        }

        [Fact]
        public void AFirmwareThatCannotBeDownloadedFailsAndLeavesTheWatchAsItWas()
        {
            SignedInWithWatch();
            var sheet = OpenUpdates();
            var updates = (UpdatesViewModel)sheet.baseViewModel;
            // Published after the sheet opened, so the sheet offers this version, which the server
            // cannot deliver.
            Publish("M087", "2.2.0");
            try
            {
                Click(sheet, "download1");
                Until(() => updates.ShowStatusView, "the update's result");
                Assert.False(updates.IsUpdateSuccess);
                Assert.Equal(AppResources.firmware_download_failed, updates.StatusInfo);
                Assert.False(TIConstants.IsUpdateInProgress);
                // The settings file still holds major 1, so nothing reached the watch.
                Assert.Equal(1, Mvx.Resolve<ISettingsFileManager>().Get_settings_version_firmware_major());
            }
            finally
            {
                Publish("M087", "2.1.0");
            }
        }

        [Fact]
        public void ARestoreModeWatchIsAnnouncedNotRegisteredGetsTheUpdatesSheetAndComesBackWithTheNewFirmware()
        {
            SignedInWithWatch();
            // No sheet is left open before the plug, so the updates sheet checked below is the one
            // the plug opened.
            EndSheets();
            // Started explicitly so the restore-mode message is acted on in this test.
            UpdatesViewModel.ListenForRestoreWatch();
            var announced = new List<RestoreWatchPluggedInMessage>();
            // The token is kept in a local so the subscription lasts while the test runs;
            // announced collects each message.
            var token = Mvx.Resolve<IMvxMessenger>().Subscribe<RestoreWatchPluggedInMessage>(announced.Add);
            Unplug();
            Plug(55044);
            // After this plug the watch is known only as the restore-mode watch: it is announced
            // once and is not in the plugged-in list.
            Assert.Equal(WatchId, TIConstants.RestoreModeWatchID);
            Assert.Single(announced);
            Assert.Empty(Devices.getWatchPluggedInList());
            var sheet = Sheet<UpdatesWindowController>();
            var updates = (UpdatesViewModel)sheet.baseViewModel;
            Assert.False(updates.IsFirmwareUptoDate);

            Click(sheet, "download1");
            Until(() => updates.ShowStatusView, "the update's result", 90);
            Assert.True(updates.IsUpdateSuccess);
            // A restore-mode update ends with its own message rather than the plain firmware
            // success.
            Assert.Equal(AppResources.restore_mode_update_done, updates.StatusInfo);

            Unplug();
            // Plugged again with a different argument, the watch comes back as a normal watch on
            // the new firmware, and both restore-mode markers are cleared to empty.
            Plug(55052);
            Until(() => Devices.GetWatchConnected()?.FirmwareVersion == "21", "the watch back with firmware 2.1");
            Assert.Equal("", TIConstants.RestoreModeWatchID);
            Assert.Equal("", TXUtilities.Instance.RestoreWatchMode);
            Until(() => DB.GetWatchByWatchID(WatchId).FirmwareVersion == "2.1.0", "the new version stored");
            Assert.Equal("2.1.0", Web.GetWatchesAsync().Result.Data.Single(w => w.UniqueId == WatchId).FirmwareVersion);
        }

        [Fact]
        public void TheAppRowHandsTheUpdateToSparkleWhichReadsTheFeed()
        {
            SignedInWithWatch();
            var sheet = OpenUpdates();
            Assert.False(((UpdatesViewModel)sheet.baseViewModel).IsCynovexConnectUptoDate);
            // The app row's download hands over to the app updater, whose output shows it read
            // version 1.1.0 from the feed; the sheet then closes.
            string printed = Printed(() => Click(sheet, "download2"));
            Assert.Contains("[sparkle] latest version 1.1.0", printed);
            Until(() => Window.Sheets.Length == 0, "the sheet to close");
        }

        [Fact]
        public void LosingTheServerShowsTheNetworkStatusSheet()
        {
            SignedInWithWatch();
            // Subscribes the network sheet to network messages before a message reporting no
            // network is published.
            NetworkStatusViewModel.ListenForNetworkChanges();
            Mvx.Resolve<IMvxMessenger>().Publish(new NetworkChangeMessage(this, false));
            var sheet = Sheet<NetworkStatusWindowController>();
            Assert.Equal(AppResources.network_unavailable, ((NetworkStatusViewModel)sheet.baseViewModel).SubTitle);
            Click(sheet, "btnCancel");
            Until(() => Window.Sheets.Length == 0, "the sheet to close");
        }

        [Fact]
        public void ComingToTheFrontPutsTodaysEphemerisOnThePluggedWatch()
        {
            SignedInWithWatch();
            // Deleted first, so the file's presence afterwards can only come from this activation.
            string file = Path.Combine(TestEnvironment.WatchFolder, "GPS", "EPHEMERIS.BIN");
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            // Marked as in the background, so the activation below counts as coming to the front.
            TIConstants.IsAppInForeground = false;
            TestEnvironment.Delegate.DidBecomeActive(null);
            // The file is expected at exactly 1024 bytes, beginning with a header that carries
            // today's UTC date.
            Until(() => File.Exists(file) && new FileInfo(file).Length == 1024, "the ephemeris file on the watch");
            Assert.StartsWith("CYNOVEX EPHEMERIS " + DateTime.UtcNow.ToString("yyyy-MM-dd"), File.ReadAllText(file));
            // Its notification's Open tells the user of the update.
            Activate(Notifications().Last(n => n.ActionButtonTitle == AppResources.open));
            Assert.Contains(Alerts(), a => a.InformativeText == AppResources.gps_performance_update);
        }

        [Fact]
        public void PCSettingsTogglesAreStoredAndInstallOrRemoveTheLaunchAgent()
        {
            SignedInWithWatch();
            // Lies under the HOME the test environment set, so the agent is written inside the
            // temporary folder.
            string agent = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Library", "LaunchAgents", "com.beltarix.cynovex.plist");
            // Turned off first so the test starts from a known state: no agent file, and the
            // stored setting false.
            var onPlugin = new PCSettingsViewModel().SettingsItemSource.First(i => i.Title == AppResources.launch_on_watch_connect);
            onPlugin.IsSelected = false;
            onPlugin.SelectionCommand.Execute();
            Assert.False(File.Exists(agent));
            Assert.False(DB.GetCurrentPCSettings().AutoLaunchWhenWatchConnected);
            // A new account's Library has no LaunchAgents folder.
            Directory.Delete(Path.GetDirectoryName(agent), true);

            // A new view model reads the stored setting, which shows the off state was saved.
            onPlugin = new PCSettingsViewModel().SettingsItemSource.First(i => i.Title == AppResources.launch_on_watch_connect);
            Assert.False(onPlugin.IsSelected);
            onPlugin.IsSelected = true;
            // Turning it on must create the missing LaunchAgents folder and write the agent file
            // with the program's label.
            onPlugin.SelectionCommand.Execute();
            Assert.True(File.Exists(agent));
            Assert.Contains("<string>com.beltarix.cynovex</string>", File.ReadAllText(agent));
            Assert.True(DB.GetCurrentPCSettings().AutoLaunchWhenWatchConnected);
        }

        [Fact]
        public void AboutShowsTheVersionsAndTheWatchsLastSync()
        {
            SignedInWithWatch();
            // The sync the plug started stores its own time: it ends first.
            SyncsEnded();
            var watch = DB.GetWatchByWatchID(WatchId);
            // A fixed UTC time; About is expected to show it in local time, in the short "g"
            // format.
            var synced = new DateTime(2024, 5, 14, 9, 30, 0, DateTimeKind.Utc);
            watch.LastSyncTime = synced;
            DB.SaveWatch(watch);

            var about = new AboutViewModel();
            // Waited for, since only this call fills in the last-sync row.
            about.GetWatchLastSyncTime().Wait();
            var rows = about.SettingsItemSource.ToDictionary(i => i.Title, i => i.SubTitle);
            Assert.Equal(TIConstants.APP_VERSION, rows[AppResources.app_version]);
            Assert.Equal(watch.FirmwareVersion, rows[AppResources.firmware_version]);
            Assert.Equal(synced.ToLocalTime().ToString("g"), rows[AppResources.last_sync]);
        }

        [Fact]
        public void CloudDrivesSheetClosesTheRunningDrivesForTheUpdateAndStartsThemAfterItOrWhenNoneCame()
        {
            SignedInWithWatch();
            // The cloud drive runs for the whole body: the first half cancels the update, the
            // second half carries it out.
            WithDropboxRunning(() =>
            {
                Click(OpenUpdates(), "download1");
                var drives = Sheet<CloudDrivesPopUpWindowController>();
                Assert.Equal("Dropbox", Outlet<NSTextField>(drives, "DrivesList1Label").StringValue);
                // OK on the drives sheet closes the running drive so the update can go ahead.
                Click(drives, "Okbutton");
                Assert.False(DropboxRuns());
                // Closing the updates sheet without an update starts it again.
                Click(Sheet<UpdatesWindowController>(), "cancelAll");
                Assert.True(DropboxRuns());

                Click(OpenUpdates(), "download1");
                Click(Sheet<CloudDrivesPopUpWindowController>(), "Okbutton");
                // With the drive closed, the download goes ahead, and the drive stays closed until
                // the update ends.
                Click(Sheet<UpdatesWindowController>(), "download1");
                Assert.False(DropboxRuns());
                Until(DropboxRuns, "Dropbox started after the update", 90);
                // After the drive restarts, the closed-drives flag is reset.
                Assert.False(CloudDrivesPopUpViewModel.AreDrivesClosed);
            });
        }

        private static UpdatesWindowController OpenUpdates()
        {
            // Ends any open sheet first, so the sheet returned is the new one.
            EndSheets();
            // The help service is asked whether an app update is available and the answer is
            // passed in, so the sheet's app row matches the published version.
            TXUtilities.Instance.ShowUpdatesView(Mvx.Resolve<ICynovexHelpService>().IsPCAppUpdateAvailable());
            return Sheet<UpdatesWindowController>();
        }
    }
}
