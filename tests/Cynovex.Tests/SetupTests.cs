/*
 * Walks the first-time setup page by page in the running app after a sign-up. Each page's view
 * model and buttons are checked, then the settings file written to the watch folder and the
 * profile the server keeps. Pages are reached either by clicking through from the sign-up or
 * directly with Show. The settings manager resolved from Mvx holds one shared image. Tests load
 * the sample settings into it, change fields and plug a watch carrying the result through
 * PlugWatch, which rewrites the watch folder's m087.set.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using AppKit;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.LaunchModels;
using CynoVex.Mac;
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Views;
using MvvmCross.Platform;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// Each page of the first-time setup of a new account with the sample watch plugged in: the
    /// pages' own view models and buttons, the watch's settings file and the server's profile.
    /// </summary>
    [Collection("Program")]
    public class SetupTests : ProgramTest
    {
        /// <summary>
        /// The sample settings as read from Sample; the tests here write their changed copies only
        /// to the watch folder.
        /// </summary>
        private readonly byte[] sampleSettings = File.ReadAllBytes(Path.Combine(Sample, "SYSTEM", "m087.set"));

        private static string WatchFile(string name)
        {
            // The setup writes the plugged watch's files into the SYSTEM folder under the watch
            // folder.
            return Path.Combine(TestEnvironment.WatchFolder, "SYSTEM", name);
        }

        [Fact]
        public void ANewUserSetsUpTheWatchPageByPageAndLandsOnHome()
        {
            // SignUp returns the new account's email, used at the end to log in and read the
            // server's profile.
            string email = SignUp();
            var language = Screen<LanguageViewModel>();
            // Language index 2 is French: it shows as index 2 in the settings file and as fr on
            // the server.
            language.Languageindex = 2;
            Assert.Equal("Français", language.CurrentLanguage);
            Click("btnNext");

            var connect = Screen<ConnectWatchViewModel>();
            Assert.False(connect.IsWatchConnected);
            // The watch is plugged only after the connect page is up, so the page must notice the
            // arrival.
            PlugWatch(sampleSettings);
            Until(() => connect.IsWatchConnected, "watch connected");
            Click("btnNext");

            Screen<NameWatchViewModel>().WatchName = "Ann's watch";
            // The Next outlet on this page is named _btnNext rather than btnNext.
            Click("_btnNext");

            Screen<UnitsViewModel>();
            Click("_btnMetric");
            Click("btnNext");
            Screen<GenderViewModel>();
            Click("_btnFemale");
            Click("btnNext");
            var birthdate = Screen<BirthdateViewModel>();
            // The indexes count from zero. The year is its offset from FirstBirthYear, month 2 is
            // March and day 14 is the 15th, giving the 15 March 1984 checked in the file.
            birthdate.YearIndex = 1984 - BirthdateViewModel.FirstBirthYear;
            birthdate.MonthIndex = 2;
            birthdate.DayIndex = 14;
            birthdate.DOBSelectionChangeCommand.Execute();
            Click("btnNext");
            var tall = Screen<TallViewModel>();
            Assert.Equal(AppResources.height_m, tall.HeightUnitStrH);
            // In metric units the two fields hold meters and centimeters: 1 and 82 give the 182
            // stored as the height.
            tall.Heightft = 1;
            tall.Heightin = 82;
            Click("btnNext");
            Screen<DateViewModel>();
            Click("btnNext");
            var time = Screen<TimeViewModel>();
            Click("_btn24h");
            Assert.Equal(24, time.PickerHour.Count);
            Click("btnNext");

            var firmware = Screen<FirmwareUpdateViewModel>();
            // The firmware page opens the updates sheet, and Next stays disabled until the update
            // ends.
            var updates = Sheet<UpdatesWindowController>();
            Assert.True(File.Exists(WatchFile("TIME.bin")));
            Assert.False(firmware.IsNextButtonEnable);
            // download1 starts the firmware update, and the wait allows up to 60 for it to finish.
            Outlet<NSButton>(updates, "download1").PerformClick(null);
            Until(() => firmware.IsNextButtonEnable, "firmware updated", 60);
            Assert.True(firmware.IsUpdateSuccess);
            Assert.Equal(AppResources.firmware_updated, firmware.Title);
            // Closing the remaining sheets lets the page's Next be clicked.
            EndSheets();
            Click("btnNext");

            var ready = Screen<ReadyViewModel>();
            // IsNext turns true once the setup is marked done, so Next is not clicked before then.
            Until(() => ready.IsNext, "setup marked done");
            Click("btnNext");
            Screen<HomeViewModel>();

            // The shared image loads the watch folder's file to check that every answer reached
            // the watch. Timeformat 1 follows from the 24h choice and firmware major 2 from the
            // update.
            var settings = Mvx.Resolve<ISettingsFileManager>();
            var file = File.ReadAllBytes(WatchFile("m087.set"));
            settings.ReadSettingsBinary(file, file.Length);
            Assert.Equal(1, settings.Get_settings_version_fts_done());
            Assert.Equal(2, settings.Get_settings_globalflags_languageindex());
            Assert.Equal((int)SystemUnits.SYSTEM_UNITS_METRIC, settings.Get_settings_globalflags_speedunits());
            Assert.Equal(Gender.Female, settings.Get_settings_user_flags_gender());
            Assert.Equal(new DateTime(1984, 3, 15), settings.Get_settings_user_birthDate());
            Assert.Equal(182, settings.Get_settings_user_height());
            Assert.Equal(1, settings.Get_settings_globalflags_timeformat());
            Assert.Equal(2, settings.Get_settings_version_firmware_major());

            var profile = Web.LogInAsync(email, Password).Result.Data;
            Assert.Equal("fr", profile.Language);
            Assert.Equal((int)UserInfo.Unit.Metric, profile.Units);
            Assert.Equal(1, profile.Gender);
            Assert.Equal(182, profile.Height);
            Assert.True(profile.IsSetupDone);
            Assert.Contains(Web.GetWatchesAsync().Result.Data, w => w.Name == "Ann's watch" && w.HasSettingsBackup);
            Assert.True(DB.GetCurrentUser().IsSetupDone);
            // The setup-in-progress flag is cleared once home is reached.
            Assert.False(TIConstants.isFTSInProgress);
        }

        [Fact]
        public void CustomUnitsAskForSpeedThenElevationAndBackKeepsTheAnswers()
        {
            SignUp();
            // Custom asks for speed and elevation on separate pages; a mix of metric and imperial
            // becomes UserDefined.
            Show<UnitsViewModel>().GoCustomCommand.Execute();
            Click("btnNext");
            Screen<CustomUnitViewModel>().CustomSpeed = UserInfo.Unit.Metric;
            Click("btnNext");
            Screen<CustomUnitElevationViewModel>().CustomElevation = UserInfo.Unit.Imperial;
            Click("btnNext");
            var gender = Screen<GenderViewModel>();
            Assert.Equal(UserInfo.Unit.UserDefined, gender.Item.UserUnits);

            // Going back shows each page's earlier answer.
            Click("btnBack");
            Assert.Equal(UserInfo.Unit.Imperial, Screen<CustomUnitElevationViewModel>().CustomElevation);
            Click("btnBack");
            Assert.Equal(UserInfo.Unit.Metric, Screen<CustomUnitViewModel>().CustomSpeed);
        }

        [Fact]
        public void AWatchAlreadySetUpOffersToKeepItsSettingsOrStartNew()
        {
            SignUp();
            var settings = Mvx.Resolve<ISettingsFileManager>();
            settings.ReadSettingsBinary(sampleSettings, sampleSettings.Length);
            // fts_done set to 1 marks the watch as already set up, which brings the keep-settings
            // page. Female then shows whether the kept settings reached later pages.
            settings.Set_settings_version_fts_done(1);
            settings.Set_settings_user_flags_gender(Gender.Female);
            Click("btnNext");
            PlugWatch(settings.GetSettingsBinary());
            Until(() => Screen<ConnectWatchViewModel>().IsWatchConnected, "watch connected");
            Click("btnNext");

            var keep = Screen<KeepWatchSettingsViewModel>();
            // Keeping the watch's settings is the default choice.
            Assert.True(keep.KeepWatchSettings);
            Click("nextButton");
            Assert.Equal(Gender.Female, Screen<NameWatchViewModel>().Item.Gender);

            Click("_btnBack");
            Screen<KeepWatchSettingsViewModel>();
            // New settings start from defaults, where the gender is Male.
            Click("newSettingsButton");
            Click("nextButton");
            Assert.Equal(Gender.Male, Screen<NameWatchViewModel>().Item.Gender);
        }

        [Fact]
        public void AUserWithAnotherWatchCanCopyItsSettings()
        {
            SignUp();
            var settings = Mvx.Resolve<ISettingsFileManager>();
            settings.ReadSettingsBinary(sampleSettings, sampleSettings.Length);
            // A backup with language index 3 and the 24-hour format, stored on the server under
            // another watch of the same account.
            settings.Set_settings_globalflags_languageindex(3);
            settings.Set_settings_globalflags_timeformat(1);
            Assert.True(Web.RegisterWatchAsync("BK0001", "Bike watch", SetupStepViewModel.WatchModel, "1.12.27").Result.Success);
            Assert.True(Web.BackupWatchSettingsAsync("BK0001", settings.GetSettingsBinary()).Result.Success);
            Click("btnNext");
            PlugWatch(sampleSettings);
            Until(() => Screen<ConnectWatchViewModel>().IsWatchConnected, "watch connected");
            Click("btnNext");

            var newWatch = Screen<NewWatchViewModel>();
            Until(() => newWatch.WatchNickNamesList.Contains("Bike watch"), "the user's watches");
            newWatch.UseWatchSettings = true;
            // Choosing to copy settings keeps Next off until one of the account's watches is
            // picked.
            Assert.False(newWatch.IsNext);
            newWatch.SelectedIndex = 1;
            Assert.Equal("Bike watch", newWatch.MyWatchesTitle);
            Click("nextButton");

            var name = Screen<NameWatchViewModel>();
            // The copied backup supplies language 3 and the 24-hour format.
            Assert.Equal(3, name.Item.LanguageIndex);
            Assert.Equal(UserInfo.TimeFormat.TwentyFourHour, name.Item.UserTimeFormat);
            // The id in the shared image still starts with CX0417, the plugged watch's own id, not
            // BK0001.
            Assert.StartsWith("CX0417", System.Text.Encoding.ASCII.GetString(settings.Get_settings_version_id()));
        }

        [Fact]
        public void AWatchWithTheLatestFirmwareNeedsNoUpdate()
        {
            SignUp();
            var settings = Mvx.Resolve<ISettingsFileManager>();
            settings.ReadSettingsBinary(sampleSettings, sampleSettings.Length);
            // Firmware 2.1.0 counts as current: the page enables Next with the up-to-date title
            // and opens no updates sheet.
            settings.Set_settings_version_firmware_major(2);
            settings.Set_settings_version_firmware_minor(1);
            settings.Set_settings_version_firmware_build(0);
            PlugWatch(settings.GetSettingsBinary());
            var firmware = Show<FirmwareUpdateViewModel>();
            Until(() => firmware.IsNextButtonEnable, "firmware checked");
            Assert.Equal(AppResources.firmware_up_to_date, firmware.Title);
            Assert.Empty(Window.Sheets);
            // A display cycle lays the page out: its title strip loads its own nib then.
            typeof(NSView).GetMethod("LayoutTree", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Window.ContentView, null);
            Assert.True(Outlet<NSButton>(Outlet<LaunchSetupTitleView>(Window.ContentViewController, "launchSetupTitleView"), "logoutButton").Enabled);
        }

        [Fact]
        public void CancelOnTheCloudDrivesSheetTellsTheFirmwarePageThatNoUpdateCame()
        {
            SignUp();
            PlugWatch(sampleSettings);
            // The cloud drives sheet appears after download1 because WithDropboxRunning has a
            // drive running during the body.
            WithDropboxRunning(() =>
            {
                var firmware = Show<FirmwareUpdateViewModel>();
                Click(Sheet<UpdatesWindowController>(), "download1");
                // Cancel ends the attempt: Next is enabled, the title reads failed and the drive
                // keeps running.
                Click(Sheet<CloudDrivesPopUpWindowController>(), "cancelButton");
                Until(() => firmware.IsNextButtonEnable, "Next enabled");
                Assert.Equal(AppResources.firmware_update_failed, firmware.Title);
                Assert.True(DropboxRuns());
            });
        }

        [Fact]
        public void TheAppsUpdateNowStartsTheClosedDrivesAgainAndTellsTheFirmwarePageThatNoUpdateCame()
        {
            SignUp();
            PlugWatch(sampleSettings);
            WithDropboxRunning(() =>
            {
                var firmware = Show<FirmwareUpdateViewModel>();
                Click(Sheet<UpdatesWindowController>(), "download1");
                // OK closes the drive before the update; after download2, Next is enabled, all
                // sheets are gone and the drive runs again.
                Click(Sheet<CloudDrivesPopUpWindowController>(), "Okbutton");
                Assert.False(DropboxRuns());
                Click(Sheet<UpdatesWindowController>(), "download2");
                Until(() => firmware.IsNextButtonEnable, "Next enabled");
                Assert.Empty(Window.Sheets);
                Assert.True(DropboxRuns());
            });
        }

        [Fact]
        public void AWatchPluggedBeforeSignUpIsSeenByTheConnectPage()
        {
            ToLogin();
            // Plugged while only the login screen is up; the connect page must find the watch
            // after sign-up, within 10.
            Plug(55052);
            SignUp();
            Click("btnNext");
            var connect = Screen<ConnectWatchViewModel>();
            Until(() => connect.IsWatchConnected, "watch connected", 10);
            Assert.Equal(WatchId, Devices.GetWatchConnected().WatchUniquID);
        }

        [Fact]
        public void WhyDoWeNeedThisOpensTheInfoSheet()
        {
            SignUp();
            Show<GenderViewModel>();
            // The info button opens a sheet whose subtitle is info_subtitle; OK closes it.
            Click("infoButton");
            var info = Sheet<InfoWindowController>();
            Assert.Equal(AppResources.info_subtitle, ((InfoViewModel)info.baseViewModel).SubTitle);
            Outlet<NSButton>(info, "okButton").PerformClick(null);
            Until(() => Window.Sheets.Length == 0, "sheet closed");
        }

        [Fact]
        public void AnEmptyOrLongNicknameIsToldAndKeepsNextDisabled()
        {
            SignUp();
            PlugWatch(sampleSettings);
            var name = Show<NameWatchViewModel>();
            var next = Outlet<NSButton>(Window.ContentViewController, "_btnNext");
            // Whitespace alone and one character over MaxNameLength both disable Next and bring
            // the invalid-name toast from GoCommand.
            foreach (var bad in new[] { "   ", new string('x', NameWatchViewModel.MaxNameLength + 1) })
            {
                name.WatchName = bad;
                Until(() => !next.Enabled, "Next disabled");
                Assert.Equal(AppResources.watch_name_invalid, Toast(name, () => name.GoCommand.Execute()));
            }
            name.WatchName = "Run";
            Until(() => next.Enabled, "Next enabled");
        }

        [Fact]
        public void ImpossibleDatesAndFutureBirthdaysAreToldAndKeepNextDisabled()
        {
            SignUp();
            var birthdate = Show<BirthdateViewModel>();
            // MonthIndex 1 and DayIndex 28 make 29 February, which is refused in 2019 and accepted
            // in 2020, a leap year.
            birthdate.YearIndex = 2019 - BirthdateViewModel.FirstBirthYear;
            birthdate.MonthIndex = 1;
            birthdate.DayIndex = 28;
            Assert.Equal(AppResources.invalid_birthdate, Toast(birthdate, () => birthdate.DOBSelectionChangeCommand.Execute()));
            Assert.False(birthdate.IsNext);
            birthdate.YearIndex = 2020 - BirthdateViewModel.FirstBirthYear;
            birthdate.DOBSelectionChangeCommand.Execute();
            Assert.True(birthdate.IsNext);
            Assert.Equal(new DateTime(2020, 2, 29), birthdate.Item.BirthDate);
            // 31 December of the current year lies in the future except on that day itself, so the
            // check is skipped then.
            if (DateTime.Today < new DateTime(DateTime.Today.Year, 12, 31))
            {
                birthdate.YearIndex = DateTime.Today.Year - BirthdateViewModel.FirstBirthYear;
                birthdate.MonthIndex = 11;
                birthdate.DayIndex = 30;
                Assert.Equal(AppResources.invalid_birthdate, Toast(birthdate, () => birthdate.DOBSelectionChangeCommand.Execute()));
            }

            var date = Show<DateViewModel>();
            // Month index 3 with day index 30 gives 31 April, which does not exist.
            date.MonthIndex = 3;
            date.DayIndex = 30;
            Assert.Equal(AppResources.invalid_date, Toast(date, () => date.DateSelectionChangeCommand.Execute()));
            Until(() => !Outlet<NSButton>(Window.ContentViewController, "btnNext").Enabled, "Next disabled");
        }

        [Fact]
        public void AHeightOutOfRangeIsToldAndKeepsNextDisabled()
        {
            SignUp();
            // In imperial units the fields hold feet and inches.
            Show<UnitsViewModel>().ImperialCommand.Execute();
            var tall = Show<TallViewModel>();
            Assert.Equal(AppResources.height_Ft, tall.HeightUnitStrH);
            // 9 feet is refused: Next stays off, and GoCommand shows the range toast.
            tall.Heightft = 9;
            tall.Heightin = 0;
            Assert.False(tall.IsNext);
            Assert.Equal(AppResources.height_out_of_range, Toast(tall, () => tall.GoCommand.Execute()));
            // 12 inches is refused as well. 5 feet 10 inches is 70 inches, which is 177.8 cm,
            // stored rounded as 178.
            tall.Heightft = 5;
            tall.Heightin = 12;
            Assert.False(tall.IsNext);
            tall.Heightin = 10;
            Assert.True(tall.IsNext);
            Assert.Equal(178, tall.Item.Height);

            // Switching to metric turns 178 cm into 1 and 78.
            tall.MetricCommand.Execute();
            Assert.Equal(1, tall.Heightft);
            Assert.Equal(78, tall.Heightin);
            // With no centimeters, 3 m is refused, and so is 0 m 99 cm.
            tall.Heightin = null;
            tall.Heightft = 3;
            Assert.False(tall.IsNext);
            tall.Heightft = 0;
            tall.Heightin = 99;
            Assert.False(tall.IsNext);
        }

        /// <summary>The sample watch with these settings, plugged in alone.</summary>
        private static void PlugWatch(byte[] settings)
        {
            // Unplugging first means the following plug brings one watch alone, carrying the new
            // m087.set.
            UnplugWatches();
            File.WriteAllBytes(WatchFile("m087.set"), settings);
            PlugWatch();
        }

        /// <summary>The page of that view model, shown as the chain shows it.</summary>
        private static T Show<T>() where T : class, IMvxViewModel
        {
            // Show displays the view model's page as the navigation chain would, and Screen
            // returns that page's view model.
            Show(typeof(T));
            return Screen<T>();
        }
    }
}
