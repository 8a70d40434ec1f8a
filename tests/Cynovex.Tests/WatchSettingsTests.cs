/*
 * Drives the watch settings screens of the running app against a plugged sample watch and checks
 * the bytes they leave in the watch's settings file, in the time file and in the server backup.
 * Each test reaches its page through ToWatchSettings or Open and edits it through view-model
 * properties, commands or the combo boxes of the page's controller. It then calls LeavePage, which
 * switches home sections so the page writes its edits, and Saved rereads the file with a fresh
 * SettingsFileManager. The pages save in the background, so every check that follows an edit polls
 * through Until rather than reading once.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using AppKit;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.Utility;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings.Clock;
using Cynovex.Code.ViewModels.LaunchModels;
using CynoVex;
using LibUsbDotNet.DeviceNotify;
using MvvmCross.Mac.Views;
using MvvmCross.Platform;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// The watch settings, their restore and clock pages on the plugged sample watch: the settings
    /// tree, each page's values, and what leaving a page writes into the watch's settings file and
    /// backs up on the server; then the pages' rules.
    /// </summary>
    [Collection("Program")]
    public class WatchSettingsTests : ProgramTest
    {
        /// <summary>
        /// Path of the settings file on the plugged watch; LeavePage and Saved read it, and the
        /// restore test compares it byte for byte with sample.
        /// </summary>
        private static readonly string SettingsPath = Path.Combine(TestEnvironment.WatchFolder, "SYSTEM", "m087.set");
        /// <summary>
        /// The time file the clock page writes when a date or time is sent to the watch. As the
        /// asserts decode it, byte 0 is the month, byte 1 the day, bytes 2 and 3 the year with the
        /// high byte first, and byte 4 the hour.
        /// </summary>
        private static readonly string TimePath = Path.Combine(TestEnvironment.WatchFolder, "SYSTEM", "TIME.bin");
        /// <summary>
        /// The sample watch's own settings file, read for each test instance; the restore test
        /// checks the watch file still equals it after a refused or failed restore, and builds the
        /// other watch's backup from a clone of it.
        /// </summary>
        private readonly byte[] sample = File.ReadAllBytes(Path.Combine(Sample, "SYSTEM", "m087.set"));

        [Fact]
        public void TreeListsTheWatchSettingsAndALanguageChangeReachesTheWatchAndTheServer()
        {
            var tree = ToWatchSettings();
            Assert.Equal(AppResources.Watch_Settings, tree.ViewName);
            Assert.False(tree.IsBackVisible);
            // The language row is the fifth row of the tree, index 4; the asserts hold only while
            // the tree keeps that order.
            var language = tree.SettingsItemSource[4];
            Assert.Equal(AppResources.language, language.Title);
            Assert.Equal("English", language.SubTitle);
            Assert.Equal(AppResources.Metric, tree.SettingsItemSource.First(r => r.Title == AppResources.units).SubTitle);

            // The row's combo box lives in the table cell view made for row 4; selecting item 2
            // and clicking it makes the page take the choice as a user pick would.
            var combo = Outlet<NSComboBox>(Table().GetView(0, 4, true), "pickerView");
            combo.SelectItem(2);
            combo.PerformClick(null);
            LeavePage();

            // Index 2 is the item picked in the combo box, now read back from the file the page
            // wrote.
            Assert.Equal(2, Saved().Get_settings_globalflags_languageindex());
            // The backup reaches the server after the file is written; an absent backup compares
            // as an empty array, so the poll keeps going instead of throwing.
            Until(() => File.ReadAllBytes(SettingsPath).SequenceEqual(Web.RestoreWatchSettingsAsync(WatchId).Result.Data ?? new byte[0]), "the server backup");

            tree = Tree();
            // Selecting a sport row opens another WatchSettingsDynamicViewModel whose Profile is
            // that sport and which, unlike the root, shows a back button.
            tree.TableSelectionCommand.Execute(tree.SettingsItemSource.First(r => r.Title == AppResources.Run));
            var run = Page<WatchSettingsDynamicViewModel>(t => t.Profile == (int)WorkoutProfile.Run);
            Assert.True(run.IsBackVisible);
            run.TableSelectionCommand.Execute(run.SettingsItemSource.First(r => r.Title == AppResources.auto_scroll));
            // The auto scroll page opened from the run profile carries the run profile's number.
            Assert.Equal((int)WorkoutProfile.Run, Page<AutoScrollViewModel>().Profile);
        }

        [Fact]
        public void DateAndTimeSyncWithThisComputerAndTheTimeFormatIsSaved()
        {
            var clock = Open<ClockSettingsDateTimeViewModel>(AppResources.time_date);
            Assert.False(clock.IsMeridianVisible);
            // Both pickers are outlets of the clock page's controller in the right pane.
            var month = Outlet<NSComboBox>(Controller(RightPane()), "_monthPicker");
            var year = Outlet<NSComboBox>(Controller(RightPane()), "_yearPicker");
            // Month index m is the month after month m, with December wrapping to January, and the
            // year index is one past this year, so the pickers show a date other than today and
            // the sync below has something to correct.
            month.SelectItem(DateTime.Now.Month % 12);
            month.PerformClick(null);
            year.SelectItem(DateTime.Now.Year - ClockSettingsDateTimeViewModel.FirstYear + 1);
            year.PerformClick(null);
            // Syncing writes the computer's date and time to the time file.
            clock.SyncDataTimeWithPCCommand.Execute();
            var now = DateTime.Now;
            var sent = File.ReadAllBytes(TimePath);
            // The year is rebuilt from two bytes, high first: 2026 is 7 << 8 | 234.
            Assert.Equal(new[] { now.Month, now.Day, now.Year, now.Hour }, new[] { sent[0], sent[1], sent[2] << 8 | sent[3], sent[4] });
            // PickerMonth holds the month names in calendar order, so month n sits at index n - 1.
            Until(() => month.StringValue == clock.PickerMonth.ElementAt(now.Month - 1) && year.StringValue == now.Year.ToString(), "the synced date shown");

            // Format 0 is the one the next test shows to be twelve-hour, with AM/PM shown; leaving
            // the page stores it in the global flags.
            clock.TimeFormatCommand.Execute((nint)0);
            LeavePage();
            Assert.Equal(0, Saved().Get_settings_globalflags_timeformat());
        }

        [Fact]
        public void TwelveHourShowsTheSameTimeWithAmPmAndAnImpossibleDateBecomesTheMonthsLastDay()
        {
            var clock = Open<ClockSettingsDateTimeViewModel>(AppResources.time_date);
            // Hour index 18 is 18:00 in the 24-hour picker.
            clock.HourIndex = 18;
            clock.TimeFormatCommand.Execute((nint)0);
            Assert.True(clock.IsMeridianVisible);
            Assert.Equal(12, clock.PickerHour.Count());
            // In twelve-hour form the same time is hour index 5 of twelve items with meridian
            // index 1, and going back to 24 hours restores index 18.
            Assert.Equal(new[] { 5, 1 }, new[] { clock.HourIndex, clock.MeridianIndex });
            clock.TimeFormatCommand.Execute((nint)1);
            Assert.Equal(18, clock.HourIndex);

            // The year index counts from ClockSettingsDateTimeViewModel.FirstYear, so this is
            // 2026; month 0 with day index 30 is January 31.
            clock.YearIndex = 2026 - ClockSettingsDateTimeViewModel.FirstYear;
            clock.MonthIndex = 0;
            clock.DayIndex = 30;
            clock.DateSelectionChangeCommand.Execute();
            // Switching to February of 2026, a common year, shrinks the day list to 28 items and
            // clamps day index 30 to 27, the 28th, which is the day sent.
            clock.MonthIndex = 1;
            clock.DateSelectionChangeCommand.Execute();
            Assert.Equal(28, clock.PickerDay.Count());
            Assert.Equal(27, clock.DayIndex);
            var sent = File.ReadAllBytes(TimePath);
            // Month 2, day 28 and hour 18 are read back from the file the date change wrote.
            Assert.Equal(new[] { 2, 28, 18 }, new[] { (int)sent[0], sent[1], sent[4] });

            // A typed text that is no item (index -1) sends nothing; the next good pick is sent.
            var page = Controller(RightPane());
            foreach (var box in new[] { "_monthPicker", "_yearPicker" })
            {
                var combo = Outlet<NSComboBox>(page, box);
                // Typing 1999 matches no month item and no year item, so the box's index is -1.
                Type(combo, "1999");
                combo.PerformClick(null);
            }
            // The time file is unchanged byte for byte after both typed values.
            Assert.Equal(sent, File.ReadAllBytes(TimePath));
            // A real pick afterwards, March 2027, is written again.
            clock.MonthIndex = 2;
            clock.YearIndex = 2027 - ClockSettingsDateTimeViewModel.FirstYear;
            clock.DateSelectionChangeCommand.Execute();
            sent = File.ReadAllBytes(TimePath);
            Assert.Equal(new[] { 3, 2027 }, new[] { sent[0], sent[2] << 8 | sent[3] });
        }

        [Fact]
        public void AlarmsAreSavedWithTheirTimeRepeatDaysAndFeedback()
        {
            var alarms = Open<AlarmViewModel>(AppResources.alarms);
            // The first alarm as the sample file holds it: 06:15 on custom days.
            Assert.Equal("06:15", alarms.Time1);
            Assert.Equal(AlarmViewModel.RepeatCustom, alarms.Repeat1SelectedIndex);
            // The edits go to the second alarm, which the file stores at index 1.
            alarms.Time2 = "05:40";
            alarms.TimeOnOff2SelectedIndex = 1;
            alarms.RepeatCustom10 = false;
            alarms.RepeatCustom13 = true;
            alarms.Feedback2SelectedIndex = 2;
            // Turning the on/off choice to 1 enables alarm 2.
            Assert.True(alarms.EnableAlarm2);
            LeavePage();

            var saved = Saved();
            Assert.Equal(1, saved.Get_settings_alarms_enableFlag(1));
            Assert.Equal(new TimeSpan(5, 40, 0), saved.Get_settings_alarms_time(1).TimeOfDay);
            // The expected day mask 0b1001000 is 72, with only bits 3 and 6 set, after
            // RepeatCustom10 was turned off and RepeatCustom13 on.
            Assert.Equal(0b1001000, saved.Get_settings_alarms_DOWMask(1));
            Assert.Equal(2, saved.Get_settings_alarms_feedBack(1));
        }

        [Fact]
        public void AlarmTimesOutOfRangeAreRefusedAndDailyOrOnceSetTheDays()
        {
            var alarms = Open<AlarmViewModel>(AppResources.alarms);
            // Toast runs the act and returns the toast's text; an hour of 24 and a time without
            // two-digit fields are both refused, and Time1 keeps 06:15.
            Assert.Equal(AppResources.invalid_time, Toast(alarms, () => alarms.Time1 = "24:00"));
            Assert.Equal(AppResources.invalid_time, Toast(alarms, () => alarms.Time1 = "7:5"));
            Assert.Equal("06:15", alarms.Time1);

            // Daily ticks every custom day, the first and the last included, and writes AllDays to
            // the shared settings manager at once, before any page change.
            alarms.Repeat1SelectedIndex = AlarmViewModel.RepeatDaily;
            Assert.True(alarms.RepeatCustom00 && alarms.RepeatCustom06);
            var settings = Mvx.Resolve<ISettingsFileManager>();
            Assert.Equal(AlarmViewModel.AllDays, settings.Get_settings_alarms_DOWMask(0));
            // The custom days' row is hidden already: the page's scroll extent stays.
            var page = Outlet<NSScrollView>(Controller(RightPane()), "mainView");
            var bottom = page.ContentInsets.Bottom;
            alarms.Repeat1SelectedIndex = AlarmViewModel.RepeatOnce;
            Assert.Equal(bottom, page.ContentInsets.Bottom);
            Assert.False(alarms.RepeatCustom01);
            // A one-time alarm stores an empty day mask and a date instead.
            Assert.Equal(0, settings.Get_settings_alarms_DOWMask(0));
            // The date is today while 06:15 is still ahead of now, and tomorrow otherwise; at
            // 07:00 it is tomorrow.
            var next = DateTime.Today.Add(new TimeSpan(6, 15, 0)) > DateTime.Now ? DateTime.Today : DateTime.Today.AddDays(1);
            Assert.Equal(next, settings.Get_settings_alarms_date(0));

            // Format 0 is twelve-hour, so an AlarmViewModel built after this shows the meridian
            // pickers.
            settings.Set_settings_globalflags_timeformat(0);
            var twelve = new AlarmViewModel();
            Assert.True(twelve.IsMeridianVisible);
            // In twelve-hour form 13:00 is out of range.
            Assert.Equal(AppResources.invalid_time, Toast(twelve, () => twelve.Time3 = "13:00"));
            // 12:05 with meridian 0, AM, is stored as 00:05 in the third alarm, index 2.
            twelve.Time3 = "12:05";
            twelve.Meridian3SelectedIndex = 0;
            Assert.Equal(new TimeSpan(0, 5, 0), settings.Get_settings_alarms_time(2).TimeOfDay);
        }

        [Fact]
        public void TimerIsSavedAndATimeOutOfRangeIsRefused()
        {
            var timer = Open<ClockSettingsTimerViewModel>(AppResources.timer);
            // The sample's timer is ten minutes.
            Assert.Equal(new[] { "00", "10", "00" }, new[] { timer.Hours, timer.Minutes, timer.Seconds });
            // Minutes of 60 are refused only on save: the toast comes from SaveCommand and the
            // field goes back to 10.
            timer.Minutes = "60";
            Assert.Equal(AppResources.invalid_time, Toast(timer, () => timer.SaveCommand.Execute()));
            Assert.Equal("10", timer.Minutes);

            // Typed feedback that names no item is taken as none chosen.
            var feedback = Outlet<NSComboBox>(Controller(RightPane()), "_feedbackPicker");
            feedback.SelectItem(-1);
            feedback.PerformClick(null);
            Assert.Null(timer.FeedbackSelected);

            timer.Hours = "1";
            timer.Minutes = "5";
            // Repeat index 1 and the beep feedback are stored as repeat 1 and feedback 0.
            timer.RepeatSelectedIndex = 1;
            timer.FeedbackSelected = AppResources.beep;
            timer.SaveCommand.Execute();
            LeavePage();
            var saved = Saved();
            // The time is stored in milliseconds: 1 h 5 min is 3,600,000 + 300,000 = 3,900,000.
            Assert.Equal(3900000, saved.Get_settings_timer_time());
            Assert.Equal(new[] { 1, 0 }, new[] { (int)saved.Get_settings_timer_repeat(), saved.Get_settings_timer_feedBack() });
        }

        [Fact]
        public void ProfileBirthDateHeightWeightAndGenderAreSaved()
        {
            var profile = Open<UserInfoSettingsViewModel>(AppResources.user_info);
            var birth = profile.SettingsItemSource[0];
            // The sample's birth date is June 21, 1985, split over three subtitles, and its height
            // is 178 cm.
            Assert.Equal(new[] { "June", "21", "1985" }, new[] { birth.SubTitle, birth.SubTitle1, birth.SubTitle2 });
            Assert.Equal("178 " + AppResources.cm, profile.SettingsItemSource[1].SubTitle);
            var birthYear = Outlet<NSComboBox>(Table().GetView(0, 0, true), "thirdPickerView");
            // The birth year list starts a hundred years before this year, so 1990 sits at index
            // 1990 - (year - 100); in 2025 that is 65.
            birthYear.SelectItem(1990 - (DateTime.Today.Year - 100));
            birthYear.PerformClick(null);
            // The pick reaches the shared settings manager at once, and the month and day stay
            // June 21.
            Assert.Equal(new DateTime(1990, 6, 21), Mvx.Resolve<ISettingsFileManager>().Get_settings_user_birthDate());
            // A future date is refused: the date last stored stays and is shown again.
            Assert.Equal(AppResources.invalid_birthdate, Toast(profile, () => birth.SelectionCommand.Execute(DateTime.Today.AddDays(1))));
            Assert.Equal(new DateTime(1990, 6, 21), Mvx.Resolve<ISettingsFileManager>().Get_settings_user_birthDate());
            // After the refused date the page shows the stored year again in the row's third
            // picker.
            Until(() => Outlet<NSComboBox>(Table().GetView(0, 0, true), "thirdPickerView").StringValue == "1990", "the stored birth date shown again");
            birth.SelectionCommand.Execute(new DateTime(1991, 3, 15));
            // Choose picks the list entry by its shown text.
            Choose(profile.SettingsItemSource[1], "170 " + AppResources.cm);
            Choose(profile.SettingsItemSource[2], "80 " + AppResources.kg);

            // Open reuses the tree shown in the right pane; the gender page is another of its
            // rows.
            var gender = Open<UserInfoGenderViewModel>(AppResources.gender);
            // The sample holds gender 0; setting 1 is read back as Female.
            Assert.Equal(0, gender.Gender);
            gender.Gender = 1;
            LeavePage();

            var saved = Saved();
            Assert.Equal(Gender.Female, saved.Get_settings_user_flags_gender());
            Assert.Equal(new DateTime(1991, 3, 15), saved.Get_settings_user_birthDate());
            Assert.Equal(new[] { 170, 80 }, new[] { saved.Get_settings_user_height(), saved.Get_settings_user_weight() });
        }

        [Fact]
        public void AutoScrollOfAProfileIsSaved()
        {
            var tree = ToWatchSettings();
            tree.TableSelectionCommand.Execute(tree.SettingsItemSource.First(r => r.Title == AppResources.Bike));
            var bike = Page<WatchSettingsDynamicViewModel>(t => t.Profile == (int)WorkoutProfile.Bike);
            bike.TableSelectionCommand.Execute(bike.SettingsItemSource.First(r => r.Title == AppResources.auto_scroll));
            var scroll = Page<AutoScrollViewModel>();
            scroll.AutoScrollModeIndex = 1;
            scroll.AutoScrollSpeedIndex = 3;
            scroll.SaveSettings();
            LeavePage();
            var saved = Saved();
            Assert.Equal(1, saved.Get_settings_workoutProfiles_display_flags_autoScrollEN((int)WorkoutProfile.Bike));
            Assert.Equal(3, saved.Get_settings_workoutProfiles_display_flags_autoScrollSpeed((int)WorkoutProfile.Bike));
        }

        [Fact]
        public void RestoreNeedsAChosenWatchAndCopiesItsBackupOntoThisWatch()
        {
            // Sets up the account with the other watch CX7777 and its backup besides the plugged
            // one.
            ToWatchSettings(other: "CX7777");
            var restore = Restore();
            // Without a chosen watch the restore returns false and toasts, and the watch's file
            // stays as the sample.
            Assert.Equal(AppResources.select_watch_to_restore, Toast(restore, () => Assert.False(restore.RestoreAsync().Result)));
            Assert.True(sample.SequenceEqual(File.ReadAllBytes(SettingsPath)));
            // The list holds a single watch, the other one.
            var old = restore.WatchesItemSource.Single();
            Assert.Equal("CX7777", old.WatchUniqueId);
            // Choosing the watch alone does not restore: the user's units are still metric.
            restore.TableSelectionCommand.Execute(old);
            Assert.Equal((int)UserInfo.Unit.Metric, DB.GetCurrentUser().Units);
            // A watch whose storage went away keeps its settings, and the restore says it failed.
            Directory.Move(TestEnvironment.WatchFolder, TestEnvironment.WatchFolder + ".gone");
            // The finally puts the folder back even when the assert fails, so the later steps find
            // the watch.
            try
            {
                Assert.Equal(AppResources.restore_failed, Toast(restore, () => Assert.False(restore.RestoreAsync().Result)));
            }
            finally
            {
                Directory.Move(TestEnvironment.WatchFolder + ".gone", TestEnvironment.WatchFolder);
            }
            Assert.True(sample.SequenceEqual(File.ReadAllBytes(SettingsPath)));
            // With the folder back, the same restore now succeeds.
            Assert.True(restore.RestoreAsync().Result);

            var saved = Saved();
            // Language 3 and timer 300000 come from the backup built in ToWatchSettings, while the
            // version id keeps the plugged watch's id in its first six bytes.
            Assert.Equal(3, saved.Get_settings_globalflags_languageindex());
            Assert.Equal(300000, saved.Get_settings_timer_time());
            Assert.Equal(WatchId, System.Text.Encoding.ASCII.GetString(saved.Get_settings_version_id(), 0, 6));
            // The old watch's settings are carried onto the current watch's identity.
            byte[] oldWatch = Web.RestoreWatchSettingsAsync("CX7777").Result.Data;
            // CopySettingsFromData is called directly on the same inputs to check its rule.
            byte[] carried = saved.CopySettingsFromData(OldWatchSet: oldWatch, CurrentWatchSet: sample);
            // Joining the six ASCII bytes at offset 56 with byte 122 checks both at once: the id
            // is the current watch's, and byte 122 is the old watch's.
            Assert.Equal(WatchId + oldWatch[122], System.Text.Encoding.ASCII.GetString(carried, 56, 6) + carried[122]);
            Until(() => File.ReadAllBytes(SettingsPath).SequenceEqual(Web.RestoreWatchSettingsAsync(WatchId).Result.Data ?? new byte[0]), "the server backup");
            // The user's units follow the restored ones, here and in the profile.
            Assert.Equal((int)SystemUnits.SYSTEM_UNITS_STANDARD, saved.Get_settings_globalflags_systemunits());
            Assert.Equal((int)UserInfo.Unit.Imperial, DB.GetCurrentUser().Units);
            // The server profile is read by logging in again, polling until the update lands.
            Until(() => Web.LogInAsync(DB.GetCurrentUser().Email, Password).Result.Data.Units == (int)UserInfo.Unit.Imperial, "the profile's units");
        }

        // ---- the user's acts and what the window shows ----

        /// <summary>
        /// A new account with setup done and the sample watch on it (and another watch with a
        /// settings backup when asked), logged in, the watch plugged, the Watch Settings tab open.
        /// </summary>
        private WatchSettingsDynamicViewModel ToWatchSettings(string other = null)
        {
            // The callback runs against the web service while the account is set up; only when
            // other is given does it add a profile, the other watch and its settings backup.
            SignedIn("Sam", true, web =>
            {
                if (other != null)
                {
                    // Metric units on the server profile, so the restore's change to imperial can
                    // be seen.
                    Assert.True(web.SaveProfileAsync(new WebUserProfile { Units = (int)UserInfo.Unit.Metric }).Result.Success);
                    Assert.True(web.RegisterWatchAsync(other, "Old watch", "M087", "1.12.27").Result.Success);
                    var backup = (byte[])sample.Clone();
                    // The backup is the sample with the other watch's id written over the six
                    // bytes at offset 56.
                    Array.Copy(System.Text.Encoding.ASCII.GetBytes(other), 0, backup, 56, 6);
                    // Keeps the high three bits of byte 122 and sets its low five bits to 3, the
                    // value the restore test then reads as the language index.
                    backup[122] = (byte)(backup[122] & ~0x1F | 3);
                    // Imperial: every unit field of the global flags 0.
                    backup[120] = 0;
                    // Also clears the two low bits of byte 121.
                    backup[121] &= 0xFC;
                    // Writes 300000 as four bytes in the machine's byte order at offset 172; the
                    // restore test reads this back as the timer time.
                    BitConverter.GetBytes(300000).CopyTo(backup, 172);
                    Assert.True(web.BackupWatchSettingsAsync(other, backup).Result.Success);
                }
            });
            PlugWatch();
            // The app makes the plugged watch current asynchronously, so this waits for its id.
            Until(() => BaseViewModel.CurrentSelectedWatch?.WatchUniqueId == WatchId, "the plugged watch");
            return Tree();
        }

        /// <summary>The Watch Settings tab of the home screen: the root of the settings tree.</summary>
        private static WatchSettingsDynamicViewModel Tree()
        {
            Select(Screen<HomeViewModel>(), AppResources.Watch_Settings);
            // The root of the tree has a negative Profile; the sport pages carry their sport's
            // number.
            return Page<WatchSettingsDynamicViewModel>(t => t.Profile < 0);
        }

        /// <summary>The tree's row with this title, and the page it leads to.</summary>
        private T Open<T>(string title) where T : BaseViewModel
        {
            // When the right pane already shows the tree, its view model is both where the row is
            // chosen and the page whose save must finish.
            var left = ScreenViewModel is HomeViewModel ? ScreenPage() as BaseViewModel : null;
            var tree = left as WatchSettingsDynamicViewModel;
            if (tree == null)
            {
                // Otherwise the tree is reached from the home screen if a watch is connected, or
                // through the full account setup if not.
                tree = ScreenViewModel is HomeViewModel && Devices.GetWatchConnected() != null ? Tree() : ToWatchSettings();
            }
            // Only arrow rows lead to pages, so a row with the same title and another cell type is
            // skipped.
            tree.TableSelectionCommand.Execute(tree.SettingsItemSource.First(r => r.Title == title && r.CellType == SettingsCellType.Arrow));
            var page = Page<T>();
            // The page left saves its edits in the background; the next edits come after.
            Until(() => left == null || !left.IsBusy, "the save of the page left");
            return page;
        }

        /// <summary>The restore sheet's list once the account's watches reached this computer.</summary>
        private static RestoreWatchListViewModel Restore()
        {
            RestoreWatchListViewModel restore = null;
            // A fresh view model is built on each poll, and the first one whose list is filled is
            // returned.
            Until(() => (restore = new RestoreWatchListViewModel()).WatchesItemSource.Count > 0, "the other watch");
            return restore;
        }

        /// <summary>
        /// Another home section replaces the page, which saves what it changed onto the watch.
        /// </summary>
        private static void LeavePage()
        {
            // The file's bytes before leaving; the wait below needs the page to have changed
            // something, or it never sees a difference.
            var before = File.ReadAllBytes(SettingsPath);
            var page = (BaseViewModel)ScreenPage();
            // Fitness Sites replaces the settings page in the right pane, which makes the page
            // save.
            Select(Screen<HomeViewModel>(), AppResources.Fitness_Sites);
            Until(() => !File.ReadAllBytes(SettingsPath).SequenceEqual(before), "the save to the watch");
            // The file can change before the page's save finishes, so the busy flag is waited out
            // too.
            Until(() => !page.IsBusy, "the end of the page's save");
        }

        /// <summary>The watch's settings file as a new SettingsFileManager reads it.</summary>
        private static ISettingsFileManager Saved()
        {
            var settings = new SettingsFileManager();
            // A nonzero result from ReadSettingsFromFile is retried, which covers a file still
            // being written.
            Until(() => settings.ReadSettingsFromFile(SettingsPath) == 0, "the watch's settings file");
            return settings;
        }

        /// <summary>
        /// Sets the row's picker to the entry with this text and runs the row's command as a pick
        /// would; text not in the list gives index -1.
        /// </summary>
        private static void Choose(SettingsModelItem row, string text)
        {
            row.PickerSelectionIndex = row.PickerData.ToList().IndexOf(text);
            row.SelectionCommand.Execute(row);
        }

        private static NSTableView Table()
        {
            // The settings table of the page shown in the right pane.
            return Outlet<NSTableView>(Controller(RightPane()), "settingsTableView");
        }

        private static object ScreenPage()
        {
            // The view model of the right pane's controller, or null when that controller is no
            // MvvmCross view.
            return (Controller(RightPane()) as IMvxMacView)?.ViewModel;
        }

        private static T Page<T>(Func<T, bool> which = null) where T : class
        {
            T found = null;
            // Polls until the right pane shows a T that passes which; the type's name labels the
            // wait.
            Until(() => (found = ScreenPage() as T) != null && (which == null || which(found)), typeof(T).Name);
            return found;
        }
    }
}
