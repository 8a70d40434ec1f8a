/*
 * Drives the home screen through the running app. A USB arrival for the sample watch goes through
 * AppDelegate's handler into the device list, and the tests then wait on HomeViewModel properties,
 * the status-bar menu, sheets, alerts and posted notifications. The ProgramTest helpers (SignedIn,
 * Plug, Until, Sheet, Click and others) share one window and one plugged-in list across the
 * collection. For that reason, any extra watch a test adds is removed in a finally block. The
 * status menu is read through private members of AppDelegate, NSMenu and NSMenuItem, after
 * AppDelegate is asked to rebuild it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using AppKit;
using Foundation;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using Cynovex.DataAccessLayer;
using CynoVex.Mac;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Mac.Views;
using MvvmCross.Platform;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// Home, the watch plug, the watch pop-ups, status-bar menu and notifications: the sample watch
    /// plugged in through AppDelegate's USB handler, the home screen's view model and the watch
    /// sheets.
    /// </summary>
    [Collection("Program")]
    public class HomeTests : ProgramTest
    {
        [Fact]
        public void PluggedWatchShowsOnHomeAndInTheStatusMenuUntilUnplugged()
        {
            // With true the account already holds the sample watch as Ann's watch; with false, as
            // in the unknown-watch test, plugging it brings the new-watch sheet instead.
            var home = SignedIn("Ann", true);
            // Settings is an item with an action even before any watch is plugged.
            Assert.Contains(AppResources.Settings, MenuTitles(withAction: true));
            // Plug goes through AppDelegate's USB handler; 55052 is the product the handler takes,
            // unlike 1234 in the last test.
            Plug(55052);
            Until(() => home.IsWatchConnected, "the watch on home");
            // The connected watch's id, USB path and firmware 112 all come from the sample watch
            // in the watch folder.
            var watch = Devices.GetWatchConnected();
            Assert.Equal(WatchId, watch.WatchUniquID);
            Assert.Equal(TestEnvironment.WatchFolder, watch.RelatedUSBPath);
            Assert.Equal("112", watch.FirmwareVersion);
            // Battery and storage come from the watch; only the end of the storage text is fixed,
            // since the free space varies.
            Assert.Equal("78%", home.BatteryStatus);
            Assert.EndsWith(" MB free of 128.0 MB", home.Storage);
            Assert.Equal(0, home.IndexOfConnectedWatch);
            Assert.Equal("Ann's watch", home.ListofWatch.Single().WatchName);
            var menu = MenuTitles();
            // The watch's name is the menu item right after the Connected Watch heading.
            Assert.Equal("Ann's watch", menu[menu.IndexOf(AppResources.Connected_Watch) + 1]);
            Unplug();
            Until(() => !home.IsWatchConnected, "the watch gone");
            // Unplugging empties the plugged-in list and takes the Connected Watch heading out of
            // the menu.
            Assert.Empty(Devices.getWatchPluggedInList());
            Assert.DoesNotContain(AppResources.Connected_Watch, MenuTitles());

            // After logout, the connected watch unplugged leaves another one connected: no sheet opens.
            PlugWatch();
            // A second plugged watch whose path leads nowhere; it stays once the sample watch is
            // gone.
            Devices.addToWatchPluggedInList(new PluggedInWatch("CX0999", "CX0999", "Cynovex Ironman-CX0999", "21", "314") { RelatedUSBPath = "/nowhere" });
            try
            {
                // Logout comes first, so the unplug below happens on the login screen.
                Select(home, AppResources.logout);
                Screen<LoginViewModel>();
                Unplug();
                // The remaining watch becomes the connected one.
                Assert.Equal("CX0999", Devices.GetWatchConnected().WatchUniquID);
                // The empty main-queue blocks give work queued by the unplug, and by the end of
                // the syncs, a turn before the sheets are checked. A sheet opened late would still
                // be caught.
                OnMainQueue(() => { });
                SyncsEnded();
                OnMainQueue(() => { });
                Assert.Empty(Window.Sheets);
                Assert.IsType<LoginViewModel>(ScreenViewModel);
            }
            finally
            {
                // Only the id is filled in; removing this watch keeps the shared plugged-in list
                // as later tests expect it.
                Devices.removeWatchFromPluggedInList(new PluggedInWatch("CX0999", "", "", "", "-1"));
            }
        }

        [Fact]
        public void AWatchPluggedBeforeLoginIsTakenWhenHomeStarts()
        {
            // The watch plugs in while only the login screen is up; the home screen made by
            // SignedIn must pick it up on its own.
            ToLogin();
            Plug(55052);
            var home = SignedIn("Ann", true);
            // Waiting for the battery as well shows home has read the watch and not only marked it
            // connected.
            Until(() => home.IsWatchConnected && home.BatteryStatus == "78%", "the watch on home");
            Assert.Contains(AppResources.Connected_Watch, MenuTitles());
        }

        [Fact]
        public void APlugBringsTheClosedWindowForwardOnANewInstall()
        {
            SignedIn("Ann", true);
            // Emptying DBPCSettings makes the app look like a new install, the case in which a
            // plug brings the window back.
            Mvx.Resolve<ISQLite>().GetConnection().Execute("DELETE FROM DBPCSettings");
            // IsVisible is read through reflection as a non-public instance property of NSWindow.
            var visible = typeof(NSWindow).GetProperty("IsVisible", BindingFlags.Instance | BindingFlags.NonPublic);
            Window.Close();
            try
            {
                Plug(55052);
                // The plug must have made the closed window visible again.
                Assert.True((bool)visible.GetValue(Window));
            }
            finally
            {
                // Reopened in any case, because the other tests in the collection use this window.
                Window.MakeKeyAndOrderFront(null);
            }
        }

        [Fact]
        public void TabsShowTheirSectionsHelpOpensItsPageAndLogoutReturnsToLogin()
        {
            var home = SignedIn("Ann", false);
            Select(home, AppResources.Fitness_Sites);
            Assert.IsType<ThirdPartySitesView>(RightPane());
            Select(home, AppResources.PC_Settings);
            Assert.IsType<PCSettingsView>(RightPane());
            Select(home, AppResources.About);
            Assert.IsType<AboutView>(RightPane());
            // With no watch connected, Watch Settings leaves the About view in place and raises an
            // alert instead.
            Select(home, AppResources.Watch_Settings);
            Assert.IsType<AboutView>(RightPane());
            Assert.Contains(Alerts(), a => a.InformativeText == AppResources.watch_not_connected);
            DismissAlerts();

            // Printed captures the text written while the act runs; opening the help page appears
            // there as an [open] line with the URL.
            string printed = Printed(() => Select(home, AppResources.Help));
            Assert.Contains("[open] " + HomeViewModel.HelpURL, printed);
            using (var client = new HttpClient())
            {
                // A real HTTP request: the help address must answer with a page containing Help.
                Assert.Contains("Help", client.GetStringAsync(HomeViewModel.HelpURL).Result);
            }
            Select(home, AppResources.logout);
            Screen<LoginViewModel>();
            // Logout clears both the database's current user and the web service's token.
            Assert.Null(DB.GetCurrentUser());
            Assert.Null(CynovexWebService.AuthToken);
        }

        [Fact]
        public void StatusMenuSettingsAndAboutSelectTheirHomeSections()
        {
            var home = SignedIn("Ann", false);
            // ActivateMenu goes through the rebuilt status menu, so each item's action runs as a
            // click would.
            ActivateMenu(AppResources.Settings);
            Until(() => RightPane() is PCSettingsView, "PC settings");
            ActivateMenu(AppResources.About);
            Until(() => RightPane() is AboutView, "About");
            // The selected row ends on the About tab's cell index.
            Assert.Equal(home.TabsItemSource.First(t => t.Title == AppResources.About).CellIndex, home.SelectedRowChanged);
        }

        [Fact]
        public void UnknownWatchBringsNewWatchFoundConnectStartsItsSetupAndBackReturnsHome()
        {
            SignedIn("Ann", false);
            Plug(55052);
            // The account does not know this watch, so the plug opens the new-watch-found sheet
            // rather than showing the watch on home.
            var sheet = Sheet<NewWatchFoundWindowController>();
            var found = (NewWatchFoundViewModel)sheet.baseViewModel;
            Assert.Equal("Cynovex Ironman-" + WatchId, found.WatchesItemSource.Single().Title);
            // Connect makes the sample watch the connected one and opens the new watch setup in
            // the right pane.
            Click(sheet, "btnConnect");
            Until(() => RightPane() is NewWatchView, "the new watch setup");
            Assert.Equal(WatchId, Devices.GetWatchConnected().WatchUniquID);
            // Back on its first page: home again, still signed in.
            var home = ScreenViewModel;
            Click(Controller(RightPane()), "backButton");
            // Back builds a new HomeViewModel, hence the check that it differs from the one held
            // before.
            Until(() => ScreenViewModel is HomeViewModel && ScreenViewModel != home, "home again");
            // The token is still there, so Back did not sign out.
            Assert.NotNull(CynovexWebService.AuthToken);
        }

        [Fact]
        public void SecondWatchBringsTheSelectionSheetConnectSwitchesAndCancelKeepsTheConnectedWatch()
        {
            // The second watch's settings: another identity, the latest firmware.
            var settings = Mvx.Resolve<ISettingsFileManager>();
            var second = File.ReadAllBytes(Path.Combine(Sample, "SYSTEM", "m087.set"));
            // The id is overwritten in place, so the file keeps its length. IndexOf on the ASCII
            // text gives the byte offset, because ASCII has one byte per character. If the id is
            // missing, IndexOf gives -1 and CopyTo throws.
            Encoding.ASCII.GetBytes("CX0999").CopyTo(second, Encoding.ASCII.GetString(second).IndexOf(WatchId));
            // The shared settings image sets firmware 2.1.0 on the copy, and the bytes are taken
            // back out before the sign-in.
            settings.ReadSettingsBinary(second, second.Length);
            settings.Set_settings_version_firmware_major(2);
            settings.Set_settings_version_firmware_minor(1);
            settings.Set_settings_version_firmware_build(0);
            second = settings.GetSettingsBinary();
            var home = SignedIn("Ann", true);
            // The server learns of the second watch, and the forced refresh brings home's list to
            // two entries.
            Assert.True(Web.RegisterWatchAsync("CX0999", "Bob's watch", "M087", "1.12.27").Result.Success);
            home.RefreshWatchStatus(true);
            Until(() => home.ListofWatch.Count == 2, "both watches listed");
            Plug(55052);
            try
            {
                Until(() => home.IsWatchConnected, "the first watch");
                // Added straight to the plugged-in list, carrying its own settings bytes and a
                // battery of 50.
                Devices.addToWatchPluggedInList(new PluggedInWatch("CX0999", "CX0999", "Cynovex Ironman-CX0999", "21", "314") { BatteryPercentage = "50", RelatedUSBPath = "/nowhere", SettingsFile = second });
                // With two watches plugged, this opens the selection sheet rather than connecting
                // one directly.
                Devices.SelectDeviceFromPluggedIn();
                var sheet = Sheet<WatchSelectWindowController>();
                var selection = (WatchSelectionViewModel)sheet.baseViewModel;
                Assert.Equal(new[] { "Ann's watch", "Bob's watch" }, selection.WatchesItemSource.Select(w => w.Title));
                // Entry 1 is Bob's watch, per the order checked above.
                selection.TableSelectionCommand.Execute(selection.WatchesItemSource[1]);
                Click(sheet, "btnConnect");
                // Connect switches the connected watch and closes the selection sheet.
                Until(() => Devices.GetWatchConnected().WatchUniquID == "CX0999", "the second watch connected");
                Assert.Empty(Window.Sheets);
                // Home follows the switch: the battery shows 50% and the current selected watch is
                // the second one.
                Until(() => home.BatteryStatus == "50%" && HomeViewModel.CurrentSelectedWatch.WatchName == "Bob's watch", "home on the second watch");

                // Choosing the first watch from home's list switches back without any sheet.
                home.WatchSelectionCommand.Execute(home.ListofWatch.First(w => w.WatchUniqueId == WatchId));
                Until(() => Devices.GetWatchConnected().WatchUniquID == WatchId && home.BatteryStatus == "78%", "back on the first watch");

                // The second watch plugged again: its arrival opened it (here: no device) and read its settings.
                settings.ReadSettingsBinary(second, second.Length);
                // Letting go of the open device leaves none open, as after an arrival that found
                // no device.
                MtpBindings.LetGoDevice();
                Devices.SelectDeviceFromPluggedIn();
                var again = Sheet<WatchSelectWindowController>();
                // While the sheet is open the kept watch is the open device (a sync reads its workouts).
                Assert.Equal(WatchId, MtpBindings.GetStorageID());
                Click(again, "btnCancel");
                Until(() => Window.Sheets.Length == 0, "the sheet closed");
                // Cancel keeps the first watch, so the storage id is still its id.
                Assert.Equal(WatchId, MtpBindings.GetStorageID());
                // The updates sheet judges the kept first watch, whose firmware is older than the
                // second watch's 2.1.0, so it must not report firmware up to date.
                TXUtilities.Instance.ShowUpdatesView(false);
                Assert.False(((UpdatesViewModel)Sheet<UpdatesWindowController>().baseViewModel).IsFirmwareUptoDate);
            }
            finally
            {
                Devices.removeWatchFromPluggedInList(new PluggedInWatch("CX0999", "", "", "", "-1"));
            }
        }

        [Fact]
        public void TheWatchListShowsTheChosenWatchThoughItIsNotPlugged()
        {
            var home = SignedIn("Ann", true);
            Assert.True(Web.RegisterWatchAsync("CX0999", "Bob's watch", "M087", "1.12.27").Result.Success);
            Plug(55052);
            home.RefreshWatchStatus(true);
            Until(() => home.ListofWatch.Count == 2 && home.IsWatchConnected, "both watches listed");
            int rebuilt = 0;
            // Counts PropertyChanged events for ListofWatch, so the wait below knows the list was
            // rebuilt after the click.
            home.PropertyChanged += (sender, e) => rebuilt += e.PropertyName == nameof(HomeViewModel.ListofWatch) ? 1 : 0;
            // Outlet reads the pop-up button named btnWatchesList from the window's content
            // controller.
            var list = Outlet<NSPopUpButton>(Window.ContentViewController, "btnWatchesList");
            list.SelectItem("Bob's watch");
            list.PerformClick(null);
            Until(() => rebuilt > 0, "the watch list shown again");
            // The rebuilt list keeps Bob's watch selected, even though only the sample watch is
            // plugged.
            Assert.Equal("Bob's watch", list.TitleOfSelectedItem);
        }

        [Fact]
        public void TheHomeScreenAfterTheReadyPageAloneTellsOfNewFirmware()
        {
            // The first home screen stays alive after the Ready page builds a second one.
            var first = SignedIn("Ann", true);
            // The Ready page of a new watch's setup, in the home screen's right pane.
            Show(typeof(ReadyViewModel));
            ReadyViewController ready = null;
            // The wait catches both the Ready controller in the right pane and its Next button
            // turning enabled.
            Until(() => (ready = Controller(RightPane()) as ReadyViewController) != null && Outlet<NSButton>(ready, "btnNext").Enabled, "the Ready page");
            Click(ready, "btnNext");
            HomeViewModel second = null;
            Until(() => (second = ScreenViewModel as HomeViewModel) != null && second != first, "the new home screen");
            // Counts the updates-available notifications posted so far, so only new ones are
            // measured.
            Func<int> updates = () => Notifications().Count(n => n.InformativeText == AppResources.UpdatesAvailable);
            int before = updates();
            Plug(55052);
            Until(() => first.IsWatchConnected && second.IsWatchConnected && updates() > before, "both home screens on the watch, and the notification");
            // Both home screens see the watch, yet exactly one more notification is posted, not
            // one per screen.
            Assert.Equal(before + 1, updates());
        }

        [Fact]
        public void EjectOrUnmountingItsVolumeReleasesTheConnectedWatch()
        {
            var home = SignedIn("Ann", true);
            Plug(55052);
            Until(() => home.IsWatchConnected, "the watch on home");
            // Unmounting the watch's volume with diskutil, through AppDelegate.runCommand, must
            // release the watch without any USB unplug.
            AppDelegate.runCommand("diskutil unmount '" + TestEnvironment.WatchFolder + "'");
            Until(() => !home.IsWatchConnected, "the watch gone with its volume");
            // A full unplug and plug brings the watch back for the eject check.
            Unplug();
            Plug(55052);
            Until(() => home.IsWatchConnected, "the watch on home again");
            // Eject issues the same unmount command, seen in the printed output, and the connected
            // watch is cleared before the command returns.
            string printed = Printed(() => home.EjectWatchCommand.Execute());
            Assert.Contains("diskutil unmount '" + TestEnvironment.WatchFolder + "'", printed);
            Assert.False(home.IsWatchConnected);
            Assert.Null(Devices.GetWatchConnected());
        }

        [Fact]
        public void RemoveWatchDeletesItFromTheAccountAndTheDatabase()
        {
            var home = SignedIn("Ann", true);
            Until(() => home.ListofWatch.Count == 1, "the watch list");
            // The refresh makes the sample watch the current selected watch, which the removal
            // list then marks as selected.
            home.RefreshWatchStatus();
            Until(() => HomeViewModel.CurrentSelectedWatch?.WatchUniqueId == WatchId, "the shown watch");
            var list = new RemoveWatchListViewModel();
            Assert.Equal("Ann's watch", list.WatchesItemSource.Single(w => w.IsSelected).Title);
            // Remove opens the confirmation sheet naming the watch.
            list.RemoveCommand.Execute(null);
            var sheet = Sheet<RemoveWatchWindowController>();
            var remove = (RemoveWatchViewModel)sheet.baseViewModel;
            Assert.Contains("Ann's watch", remove.SubTitle);
            // Confirming deletes the watch from the database and the server account, and empties
            // home's list and current selection.
            Click(sheet, "btnRemove");
            Until(() => DB.GetWatchByWatchID(WatchId) == null, "the watch deleted");
            Assert.Empty(Web.GetWatchesAsync().Result.Data);
            Until(() => home.ListofWatch.Count == 0, "home's list emptied");
            Assert.Null(HomeViewModel.CurrentSelectedWatch);
        }

        [Fact]
        public void AboutWatchShowsTheWatchVersionsAndRenamesIt()
        {
            var home = SignedIn("Ann", true);
            Plug(55052);
            Until(() => home.IsWatchConnected, "the watch on home");
            // Built after the plug, so it reads the connected watch's battery, firmware, GPS
            // version and device id.
            var about = new AboutWatchViewModel();
            Assert.Equal("78%", about.BatterySubTitle);
            Assert.Equal("1.12.27", about.FirmwareSubTitle);
            Assert.Equal("3.1.4", about.GPSSubTitle);
            // Trailing NUL characters are trimmed from the device id before comparing.
            Assert.Equal("CX04175B219E0733D04A8C16F2B7E90A", about.DeviceIDSubTitle.TrimEnd('\0'));
            about.NickNameSubTitle = "Trail watch";
            // The rename reaches the database, the server and home's list.
            about.NickNameChangedCommnad.Execute();
            Until(() => DB.GetWatchByWatchID(WatchId).WatchName == "Trail watch", "the new name stored");
            Assert.Equal("Trail watch", Web.GetWatchesAsync().Result.Data.Single().Name);
            Until(() => home.ListofWatch.Single().WatchName == "Trail watch", "home's list renamed");

            // Longer than the setup's name page allows: told, and the name kept.
            about.NickNameSubTitle = new string('x', NameWatchViewModel.MaxNameLength + 1);
            // Toast returns the message shown while the command runs; a name one character over
            // MaxNameLength is refused.
            Assert.Equal(AppResources.watch_name_invalid, Toast(about, () => about.NickNameChangedCommnad.Execute()));
            // The nickname field goes back to the stored name, and the server keeps it.
            Assert.Equal("Trail watch", about.NickNameSubTitle);
            Assert.Equal("Trail watch", Web.GetWatchesAsync().Result.Data.Single().Name);
        }

        [Fact]
        public void ANewAppVersionIsNotifiedOnceAndItsUpdateButtonOpensTheUpdatesSheet()
        {
            // appUpdateNotified is a static flag that outlives home screens and tests; clearing it
            // lets this test see the notification posted.
            typeof(HomeViewModel).GetField("appUpdateNotified", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            Func<List<NSUserNotification>> posted = () => Notifications().Where(n => n.InformativeText == AppResources.timexconnect_app_update_available).ToList();
            int before = posted().Count;
            SignedIn("Ann", false);
            Until(() => posted().Count == before + 1, "the app update notification");
            // A second home screen runs its update check, marked by IsFirmwareUpdateAvailable
            // becoming 1, without posting the app notification again.
            var next = SignedIn("Ann", false);
            Until(() => next.IsFirmwareUpdateAvailable == 1, "the next home screen's update check");
            Assert.Equal(before + 1, posted().Count);
            // Activating the notification opens the updates sheet, which reports the app as out of
            // date.
            Activate(posted().Last());
            Assert.False(((UpdatesViewModel)Sheet<UpdatesWindowController>().baseViewModel).IsCynovexConnectUptoDate);
        }

        // ---- the USB arrival's other branches ----

        [Fact]
        public void AnUnknownProductIsIgnoredAndAnArrivalDuringAnUpdateWithTwoDevicesIsRefusedWithANotification()
        {
            SignedIn("Ann", true);
            // An unknown product adds nothing to the plugged-in list or to AppDelegate's
            // devicelist.
            Plug(1234);
            Assert.Empty(Devices.getWatchPluggedInList());
            Assert.False(AppDelegate.devicelist.ContainsKey("usbdev20.3"));
            Unplug();
            // With an update running and two devices already in devicelist, the arrival is
            // refused: the updates-in-progress message is printed and nothing is plugged. The
            // finally block clears the flag and both entries.
            TIConstants.IsUpdateInProgress = true;
            AppDelegate.devicelist["usbdev20.90"] = "A";
            AppDelegate.devicelist["usbdev20.91"] = "B";
            try
            {
                string printed = Printed(() => Plug(55052));
                Assert.Contains(AppResources.updates_in_Progress, printed);
                Assert.Empty(Devices.getWatchPluggedInList());
            }
            finally
            {
                TIConstants.IsUpdateInProgress = false;
                AppDelegate.devicelist.Remove("usbdev20.90");
                AppDelegate.devicelist.Remove("usbdev20.91");
                Unplug();
            }
        }

        // ---- the user's acts and what the window shows ----

        private static List<string> MenuTitles(bool withAction = false)
        {
            // With withAction, only items whose non-public HasAction is true are kept; MenuItems
            // rebuilds the menu on every call.
            return MenuItems().Where(i => !withAction || (bool)typeof(NSMenuItem).GetProperty("HasAction", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(i)).Select(i => i.Title).ToList();
        }

        private static IEnumerable<NSMenuItem> MenuItems()
        {
            // statusBarItem is a private field of the app delegate. UpdateStatusMenu rebuilds the
            // menu before its private Items list is read, so the titles match the current watch
            // state.
            var item = (NSStatusItem)typeof(AppDelegate).GetField("statusBarItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TestEnvironment.Delegate);
            TestEnvironment.Delegate.UpdateStatusMenu(item.Menu);
            return (List<NSMenuItem>)typeof(NSMenu).GetField("Items", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item.Menu);
        }

        private static void ActivateMenu(string title)
        {
            // First throws when no item has that title, which fails the test.
            var item = MenuItems().First(i => i.Title == title);
            // Activate is non-public on NSMenuItem, so it is called through reflection.
            typeof(NSMenuItem).GetMethod("Activate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, null);
        }

    }
}
