/*
 * Drives the workout settings view models, one workout profile at a time, against the settings
 * image that ISettingsFileManager holds. Each test checks what a page shows when it opens and what
 * its saves write back, reading the values through the same manager's getters. Pages are built the
 * way the settings tree opens them, through Page<T>, so values load in Init-then-Start order.
 * Tests that depend on units first switch the global unit flags with Imperial. A few tests drive
 * the real window and its outlets instead, and the last one plugs a watch so that a save reaches
 * its file on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.Utility;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using Cynovex.Code.ViewModels.HomeModels.Workouts;
using CynoVex.Mac;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// The workout settings pages (alerts to custom workouts) on the sample watch's settings image:
    /// what each page shows for a profile and what its edits write into the image, and the unit and
    /// range rules.
    /// </summary>
    [Collection("Program")]
    public class WorkoutSettingsTests : ProgramTest
    {
        /// <summary>
        /// The page view models are given this same manager, so a getter here reads exactly what a
        /// page's save has just written.
        /// </summary>
        private readonly ISettingsFileManager settings = Mvx.Resolve<ISettingsFileManager>();

        public WorkoutSettingsTests()
        {
            // The sample watch's settings image (Reset), with pending edits: the pages keep this image rather than reload a plugged watch's file.
            SettingsManagerValueSetter.isPropertyChanged = true;
        }

        /// <summary>The page as the settings tree opens it for this profile.</summary>
        private static T Page<T>(WorkoutProfile profile) where T : WorkoutSettingsViewModel
        {
            // The page is built through the container so it gets the same services it has in the
            // running program; Init must run before Start, because Start loads the values of the
            // profile that Init recorded.
            var page = Mvx.IocConstruct<T>();
            page.Init((int)profile);
            page.Start();
            return page;
        }

        /// <summary>
        /// Sets the distance, pace and speed flags to 0, and the tests that call this then expect
        /// miles, min/mi and mph. It changes only the global flags, so it must run before a page
        /// opens to affect what that page shows.
        /// </summary>
        private void Imperial()
        {
            settings.Set_settings_globalflags_distanceunits(0);
            settings.Set_settings_globalflags_paceunits(0);
            settings.Set_settings_globalflags_speedunits(0);
        }

        [Fact]
        public void AlertsShowTheProfilesAlertsAndWriteEditsInTheUsersUnits()
        {
            // The run page is opened after the unit switch, so it formats its distance fields in
            // miles.
            Imperial();
            var run = Page<AlertsViewModel>(WorkoutProfile.Run);
            // The profile's eat alert of 45 minutes, split into hours, minutes and seconds; the
            // seconds are zero-padded and the hours are not.
            Assert.Equal(new[] { "0", "45", "00" }, new[] { run.AlertEatHour, run.AlertEatMinute, run.AlertEatSecond });
            Assert.True(run.IsRunWalkVisible && run.IsPaceSpeedVisibility);
            Assert.Equal(AppResources.mi, run.DistanceUnits);

            // 3.10 mi is stored in metres: 3.10 × 1609.344 = 4988.97, which rounds to the 4989
            // read back below; the run time 4:30 becomes 4 × 60 000 + 30 000 = 270 000 ms.
            run.AlertDistanceMi = "3.10";
            run.AlertRunMMSS = "4:30";
            run.SaveSettings();
            // Picker index 1 turns on the distance alert and its out-and-back flag; on the
            // speed-mode picker it selects pace, which is why the units read min/mi afterwards.
            run.ExecutePickerSelection(new Picker { PickerName = AlertsViewModel.DistanceTag, SelectedIndex = 1 });
            run.ExecutePickerSelection(new Picker { PickerName = AlertsViewModel.DistanceOutBackTag, SelectedIndex = 1 });
            run.ExecutePickerSelection(new Picker { PickerName = AlertsViewModel.SpeedModeTag, SelectedIndex = 1 });
            Assert.Equal(4989, settings.Get_settings_workoutProfiles_alert_targetDistance_distance(WorkoutProfile.Run));
            Assert.Equal(270000, settings.Get_settings_workoutProfiles_alert_runWalk_runTime(WorkoutProfile.Run));
            Assert.Equal(1, settings.Get_settings_workoutProfiles_alert_targetDistance_distanceAlertEN(WorkoutProfile.Run));
            Assert.Equal(1, settings.Get_settings_workoutProfiles_alert_targetDistance_outbackEN(WorkoutProfile.Run));
            Assert.True(run.IsOutBackDistance);
            Assert.Equal(AppResources.min_per_mi, run.PaceAndSpeedUnits);
            // The bike profile's target distance stays 0, because a page's edits go only to the
            // profile it was opened for.
            Assert.Equal(0, settings.Get_settings_workoutProfiles_alert_targetDistance_distance(WorkoutProfile.Bike));

            // The bike page hides the run/walk and pace rows and shows speed, in mph because the
            // imperial flags are still set.
            var bike = Page<AlertsViewModel>(WorkoutProfile.Bike);
            Assert.False(bike.IsPaceSpeedVisibility || bike.IsRunWalkVisible);
            Assert.Equal(1, bike.AlertPickerDrinkSelectedIndex);
            Assert.Equal(AppResources.mph, bike.PaceAndSpeedUnits);
        }

        [Fact]
        public void IntervalsSetSegmentsByTimeOrDistanceWithRepetitionsWarmupAndCooldown()
        {
            // The Other profile's defaults: warmup, segment 2 and cooldown at index 1 (time), and
            // segment 1 at index 2 (distance), 0.40 long and repeated 6 times.
            var other = Page<IntervalsViewModel>(WorkoutProfile.Other);
            Assert.Equal(new[] { 1, 2, 1, 1 }, new[] { other.WarmupSelectedIndex, other.Segment1SelectedIndex, other.Segment2SelectedIndex, other.CooldownSelectedIndex });
            Assert.Equal("0.40", other.Segment1Distance);
            Assert.Equal("6", other.NoOfRepetitions);

            var run = Page<IntervalsViewModel>(WorkoutProfile.Run);
            // The run profile starts with its warmup off, so its warmup fields stay disabled until
            // the picker turns it on.
            Assert.False(run.IsWarmupEnable);
            // Index 1 selects time and index 2 selects distance, as the flags read back below
            // show; the cooldown is never touched and stays Off.
            run.ExecutePickerSelection(new Picker { PickerName = "cmbWarmup", SelectedIndex = 1 });
            run.ExecutePickerSelection(new Picker { PickerName = "cmbSegment1", SelectedIndex = 1 });
            run.ExecutePickerSelection(new Picker { PickerName = "cmbSegment2", SelectedIndex = 2 });
            Assert.True(run.IsWarmupEnable);
            // Times are stored in milliseconds: 15 minutes gives 900 000, and 3 min 30 s gives 210
            // 000.
            run.WarmupMinutes = "15";
            run.Segment1Minutes = "3";
            run.Segment1Seconds = "30";
            // 0.8 is stored as 800, and the save rewrites the field with two decimals as "0.80".
            run.Segment2Distance = "0.8";
            run.NoOfRepetitions = "8";
            run.SaveCommand.Execute();

            Assert.Equal(IntervalSegmentMode.Time, settings.Get_settings_workoutProfiles_interval_segments_flags(WorkoutProfile.Run, IntervalSegment.Segment1));
            Assert.Equal(IntervalSegmentMode.Distance, settings.Get_settings_workoutProfiles_interval_segments_flags(WorkoutProfile.Run, IntervalSegment.Segment2));
            Assert.Equal(IntervalSegmentMode.Off, settings.Get_settings_workoutProfiles_interval_segments_flags(WorkoutProfile.Run, IntervalSegment.Cooldown));
            Assert.Equal(900000, settings.Get_settings_workoutProfiles_interval_segments_time(WorkoutProfile.Run, IntervalSegment.Warmup));
            Assert.Equal(210000, settings.Get_settings_workoutProfiles_interval_segments_time(WorkoutProfile.Run, IntervalSegment.Segment1));
            Assert.Equal(800, settings.Get_settings_workoutProfiles_interval_segments_distance(WorkoutProfile.Run, IntervalSegment.Segment2));
            Assert.Equal(8, settings.Get_settings_workoutProfiles_interval_reptitions(WorkoutProfile.Run));
            Assert.Equal("0.80", run.Segment2Distance);
        }

        [Fact]
        public void AutoLapGoesByDistanceOrTime()
        {
            // The bike's auto lap starts by distance, 10.00 long, with the time fields hidden
            // (IsVisible is false).
            var bike = Page<WorkoutsAutolapViewModel>(WorkoutProfile.Bike);
            Assert.Equal(1, bike.AutolapSelectedIndex);
            Assert.Equal("10.00", bike.Distance);
            Assert.False(bike.IsVisible);

            // Setting the index alone is not enough: the page acts on the picker-changed command,
            // which switches auto lap to time (mode 2) and shows the time fields.
            bike.TimeOrDistancePickerIndex = 1;
            bike.PickerSelectionChangedCommnad.Execute(new Picker { PickerName = "cmbLapCompletionGoal" });
            // Text edits are applied by the text-entered command, which stores 5 minutes as 300
            // 000 ms.
            bike.Minutes = "5";
            bike.TextBoxTextEnteredCommnad.Execute();
            var flags = settings.Get_settings_workoutProfiles_handsFree_flags(WorkoutProfile.Bike);
            Assert.Equal(2, flags.AutoLapMode);
            Assert.Equal(300000, settings.Get_settings_workoutProfiles_handsFree_autoLapTime(WorkoutProfile.Bike));
            Assert.True(bike.IsVisible);

            // Index 0 turns auto lap off (mode 0) once saved, and hides the goal dropdown.
            bike.AutolapSelectedIndex = 0;
            bike.SaveCommand.Execute();
            Assert.Equal(0, settings.Get_settings_workoutProfiles_handsFree_flags(WorkoutProfile.Bike).AutoLapMode);
            Assert.False(bike.IsDropdownVisible);

            // A typed goal that is no item leaves the page usable; the next good choice is saved.
            Show(typeof(WorkoutsAutolapViewModel), new Dictionary<string, string> { { "profile", "0" } });
            // The wait is needed because presenting the page through the window does not happen at
            // once.
            Until(() => Window.ContentViewController is WorkoutsAutolapViewController, "the auto-lap page");
            var goal = Outlet<NSComboBox>(Window.ContentViewController, "lapCompletionGoalDropdown");
            // Typing a value that matches no item and then clicking must not leave the combo box
            // stuck: selecting item 1 and clicking again still saves the time mode for profile 0,
            // the profile this page was shown for.
            Type(goal, "Laps");
            goal.PerformClick(null);
            goal.SelectItem(1);
            goal.PerformClick(null);
            Assert.Equal(2, settings.Get_settings_workoutProfiles_handsFree_flags(WorkoutProfile.Run).AutoLapMode);
        }

        [Fact]
        public void RaceModeTurnsOnWithAStandardOrCustomGoal()
        {
            // The run profile's race mode starts off, with goal index 1 and the distance field
            // disabled because the goal is not custom.
            var run = Page<RaceModeViewModel>(WorkoutProfile.Run);
            Assert.Equal(0, run.OnOffPickerSelectedIndex);
            Assert.Equal(1, run.RaceGoalPickerSelectedIndex);
            Assert.False(run.IsDistanceEnable);

            // Goal index 3 stores 42 195 m for this page's profile, which the getters below read
            // as profile 0.
            run.OnOffPickerSelectedIndex = 1;
            run.RaceGoalPickerSelectedIndex = 3;
            run.SaveSettings();
            Assert.Equal(1, settings.Get_settings_workoutProfiles_raceMode_enableFlag(0));
            Assert.Equal(42195, settings.Get_settings_workoutProfiles_raceMode_distance(0));

            // A custom goal in miles (units index 0) enables the distance field and converts the
            // stored 42 195 m: 42 195 / 1609.344 = 26.219, shown as "26.22".
            run.RaceGoalPickerSelectedIndex = RaceModeViewModel.CustomGoal;
            run.UnitsPickerSelectedIndex = 0;
            run.SaveSettings();
            Assert.True(run.IsDistanceEnable);
            Assert.Equal("26.22", run.RaceDistanceMi);
            // 15 mi × 1609.344 = 24 140.16, stored as 24 140; the mode becomes 1 for the custom
            // goal and the unit 0 for miles.
            run.RaceDistanceMi = "15";
            run.SaveSettings();
            Assert.Equal(24140, settings.Get_settings_workoutProfiles_raceMode_distance(0));
            Assert.Equal(1, settings.Get_settings_workoutProfiles_raceMode_mode(0));
            Assert.Equal(0, settings.Get_settings_workoutProfiles_raceMode_unit(0));
        }

        [Fact]
        public void SwimTimeAlertWithOutAndBackLeadsToAutoLapAndTrainingPages()
        {
            // The swim page gets no Init call: it serves only the swim profile and is started
            // directly.
            var swim = Mvx.IocConstruct<SwimWorkoutsViewModel>();
            swim.Start();
            Assert.Equal(AppResources.Swim, swim.ViewName);
            // Index 1 turns on the time alert. With out-and-back on, the text-entered command
            // stores 20 minutes as 1 200 000 ms on the swim profile only; the run profile stays 0.
            swim.SelectedIndex = 1;
            swim.IsOutAndBackForTime = 1;
            swim.Minutes = "20";
            swim.TextBoxTextEnteredCommnad.Execute();
            Assert.Equal(1, settings.Get_settings_workoutProfiles_alert_targetTime_timeAlertEN(WorkoutProfile.Swim));
            Assert.Equal(1, settings.Get_settings_workoutProfiles_alert_targetTime_outbackEN(WorkoutProfile.Swim));
            Assert.Equal(1200000, settings.Get_settings_workoutProfiles_alert_targetTime_time(WorkoutProfile.Swim));
            Assert.Equal(0, settings.Get_settings_workoutProfiles_alert_targetTime_time(WorkoutProfile.Run));

            // Each tag opens its page for the swim profile, which the test reads back from the
            // page now on screen.
            swim.NextViewCommand.Execute(SwimWorkoutsViewModel.AutoLapTag);
            Assert.Equal((int)WorkoutProfile.Swim, Screen<WorkoutsAutolapViewModel>().Profile);
            swim.NextViewCommand.Execute(SwimWorkoutsViewModel.TrainingPagesTag);
            Assert.Equal((int)WorkoutProfile.Swim, Screen<TrainingPageViewModel>().Profile);
        }

        [Fact]
        public void TrainingPagesChooseWhetherAPageIsOnItsLinesAndWhatEachLineShows()
        {
            // This test runs through the window, so the lines combo box and the view model must
            // agree.
            Show(typeof(TrainingPageViewModel), new Dictionary<string, string> { { "profile", "0" } });
            Until(() => Window.ContentViewController is TrainingPageViewController, "the training pages");
            var page = (TrainingPageViewController)Window.ContentViewController;
            var run = (TrainingPageViewModel)page.ViewModel;
            var lines = Outlet<NSComboBox>(page, "_linesPicker");
            // Page 1 hides its on/off control (OnOffHide) and shows lines index 2; line titles
            // read as "Line n: item", with distance on the second line.
            Assert.True(run.OnOffHide);
            Assert.Equal(2, run.LinesSelectedIndex);
            Assert.Contains(AppResources.training_page_1, run.ViewName);
            Assert.Equal(string.Format(AppResources.line_number, 2) + ": " + AppResources.distance, run.LineItemsItemSource[1].Title);

            // Picking item 3 in the combo box and clicking sets the page to 4 lines (index + 1).
            // SelectLineItem(3) then chooses the fourth line, and the TimeOfDay text cell assigns
            // that item to it.
            lines.SelectItem(3);
            lines.PerformClick(null);
            run.SelectLineItem(3);
            run.SelectedCommand.Execute(run.TrainingPageItemSource.First(i => i.Index == (int)DisplayPageLineItem.TimeOfDay && i.CellType == SettingsCellType.Text));
            Assert.Equal(4, settings.Get_settings_workoutProfiles_display_pages_flags(WorkoutProfile.Run, DisplayPageIndex.Page1).NumberOfLines);
            Assert.Equal(DisplayPageLineItem.TimeOfDay, settings.Get_settings_workoutProfiles_display_pages_lineItems(WorkoutProfile.Run, DisplayPageIndex.Page1, DisplayPageLineIndex.Line4));
            Assert.Equal(4, run.EditLinesSource.Count());

            // The arrow cell with index 3 opens page 4. That page has an on/off control, starts
            // off, and shows 1 line in the combo box once the view updates.
            run.SelectedCommand.Execute(run.TrainingPageItemSource.First(i => i.CellType == SettingsCellType.Arrow && i.Index == 3));
            Assert.False(run.OnOffHide);
            Assert.Equal(0, run.OnOffIndex);
            Until(() => lines.StringValue == "1", "the page's line count");
            // SetOnOff applies OnOffIndex 1, which enables page 4 in the settings image.
            run.OnOffIndex = 1;
            run.SetOnOff();
            Assert.True(settings.Get_settings_workoutProfiles_display_pages_flags(WorkoutProfile.Run, DisplayPageIndex.Page4).Enabled);
        }

        [Fact]
        public void CustomWorkoutsListTheIntervalSegmentsTheWatchHolds()
        {
            var other = Page<CustomWorkoutsViewModel>(WorkoutProfile.Other);
            // The rows follow the segments in the order warmup, segment 1, segment 2, cooldown.
            Assert.Equal(new[] { AppResources.warmup, AppResources.segment_1, AppResources.segment_2, AppResources.Cooldown }, other.CustomWorkoutsItemSource.Select(i => i.Title));
            var segment1 = other.CustomWorkoutsItemSource[1];
            // Segment 1 goes by distance, shown with two decimals and the km unit, and repeats 6
            // times; segment 2 goes by time, shown as h:mm:ss.
            Assert.Equal(new[] { AppResources.distance, "0.40 " + AppResources.km, AppResources.Repeat + " 6" }, new[] { segment1.Target, segment1.Mile, segment1.Repeat });
            Assert.Equal("0:01:30", other.CustomWorkoutsItemSource[2].Mile);
            // Every segment of the run profile is off, so its list is empty.
            Assert.Empty(Page<CustomWorkoutsViewModel>(WorkoutProfile.Run).CustomWorkoutsItemSource);
        }

        [Fact]
        public void ValuesOutOfRangeAreRefusedAndTheWatchsValueShownAgain()
        {
            var run = Page<AlertsViewModel>(WorkoutProfile.Run);
            // A minute field of 75 is refused with the range toast. The field falls back to the
            // stored 45, and the stored value stays 2 700 000 ms (45 × 60 000).
            run.AlertEatMinute = "75";
            run.SaveSettings();
            Assert.Equal(string.Format(AppResources.value_range, "00:00:00", "99:59:59"), run.ToastMessage);
            Assert.Equal("45", run.AlertEatMinute);
            Assert.Equal(2700000, settings.Get_settings_workoutProfiles_alert_eat_timeout(WorkoutProfile.Run));

            var intervals = Page<IntervalsViewModel>(WorkoutProfile.Other);
            // Repetitions must be from 1 to 99, so 0 is refused and the field shows the stored 6
            // again.
            intervals.NoOfRepetitions = "0";
            intervals.SaveCommand.Execute();
            Assert.Equal(string.Format(AppResources.value_range, "1", "99"), intervals.ToastMessage);
            Assert.Equal("6", intervals.NoOfRepetitions);
        }

        [Fact]
        public void EditsOnThePageReachTheWatchsSettingsFileWhenThePageIsLeft()
        {
            // The settings file on the plugged watch; the save is checked by reading this file
            // directly.
            string file = Path.Combine(TestEnvironment.WatchFolder, "SYSTEM", "m087.set");
            // A fresh user ID for every run, so saving the user and its watch never collides with
            // an earlier run.
            var user = new DBUsers { UserID = "ws" + Guid.NewGuid().ToString("N").Substring(0, 8), UserName = "Wes", IsLoggedIn = true, IsSetupDone = true };
            DB.SaveUser(user);
            DB.SaveWatch(new DBWatches { UserID = user.UserID, WatchUniqueId = WatchId, WatchName = "Wes's watch" });
            PlugWatch();
            // Clearing the pending-edits flag lets the page load the plugged watch's file instead
            // of the image the constructor kept.
            SettingsManagerValueSetter.isPropertyChanged = false;
            Show(typeof(SwimWorkoutsViewModel), new Dictionary<string, string> { { "profile", "2" } });
            Until(() => Window.ContentViewController is SwimWorkoutsViewController, "the swim page");
            var page = (SwimWorkoutsViewController)Window.ContentViewController;
            var minutes = Outlet<NSTextField>(page, "timeMinutesDataTextField");
            // Types 35 minutes into the swim time field; nothing reaches the file until the page
            // is left.
            Type(minutes, "35");
            ((SwimWorkoutsViewModel)page.ViewModel).BackCommand.Execute();
            // The save happens after the back command, so the test polls the 32-bit integer at
            // that offset until it holds 35 × 60 000 = 2 100 000 ms. It then checks that the save
            // cleared the pending-edits flag.
            Until(() => BitConverter.ToInt32(File.ReadAllBytes(file), 180 + 160 * 2 + 43) == 2100000, "the save");
            Assert.False(SettingsManagerValueSetter.isPropertyChanged);
        }
    }
}
