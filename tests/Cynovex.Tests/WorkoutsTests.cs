/*
 * Drives the workouts screen end to end. Each test signs up a fresh metric account, registers and
 * plugs the watch, and lets the screen's first sync read the watch's three workouts into the
 * database and upload them. The tests then exercise sync, unit changes, selection, sorting,
 * filtering, upload and deletion. Results are checked in three places: the view model's rows, the
 * database through DB, and the server through Cloud. Sort order and sport filter are static on
 * WorkoutsViewModel, so they outlive a test; the helper resets them, and tests that change them
 * restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Cynovex.Code.Model.BackgroundJobsLayer;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.LaunchModels;
using CynoVex.Mac;
using MvvmCross.Platform;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// The workouts list and its selection, sort, filter, upload and delete, with the sample watch
    /// plugged and the server stand-in: the workouts screen's view model, the sheets the presenter
    /// opens for it, TIUnsyncedUploader and the watch's files.
    /// </summary>
    [Collection("Program")]
    public class WorkoutsTests : ProgramTest
    {
        [Fact]
        public async Task SyncReadsTheWatchOnceUploadsItAndListsItInTheUsersUnits()
        {
            var watch = MetricUserWithWatch();
            var vm = WorkoutsScreen(watch);

            // The rows are newest first, with distances in km to two decimals because the account
            // is metric.
            var rows = vm.WorkoutsItemSourceMac;
            Assert.Equal(new[] { AppResources.Swim, AppResources.Bike, AppResources.Run }, rows.Select(r => r.WorkoutName));
            Assert.Equal(new[] { "1.00 km", "40.50 km", "8.20 km" }, rows.Select(r => r.Distance));
            // Durations are shown as hh:mm:ss and calories end with the kcal unit.
            Assert.All(rows, r => Assert.Matches("^\\d{2}:\\d{2}:\\d{2}$", r.DurationString));
            Assert.All(rows, r => Assert.EndsWith(" " + AppResources.Kcalories, r.Calorie));
            // Select-all is enabled (1) because the list has rows.
            Assert.Equal(1, vm.IsSelectAllButtonEnable);
            Assert.All(DB.GetWorkouts(watch.LocalID), w => Assert.True(w.IsSynced));
            Assert.Equal(3, Cloud(watch).Count);

            // A second sync finds nothing new: the database and the server both still hold 3, so
            // nothing is read or uploaded twice.
            await vm.SyncWorkouts();
            Assert.Equal(3, DB.GetWorkouts(watch.LocalID).Count);
            Assert.Equal(3, Cloud(watch).Count);

            var tree = Mvx.IocConstruct<WatchSettingsDynamicViewModel>();
            tree.Start();
            // Units are changed through the watch settings tree, as a user would do it; index 0 is
            // imperial, as the distances below show.
            var units = tree.SettingsItemSource.First(r => r.Title == AppResources.units);
            units.PickerSelectionIndex = 0;
            units.SelectionCommand.Execute(units);
            // The open list recomputes its distances: 1.00 km × 0.621371 = 0.62 mi, 40.50 km gives
            // 25.17 and 8.20 km gives 5.10.
            Assert.Equal(new[] { "0.62 mi", "25.17 mi", "5.10 mi" }, vm.WorkoutsItemSourceMac.Select(r => r.Distance));
            // The profile's units reach the server later, so the test polls fresh logins until one
            // reports imperial.
            Until(() => Web.LogInAsync(DB.GetCurrentUser().Email, Password).Result.Data.Units == (int)UserInfo.Unit.Imperial, "the profile's units");
        }

        [Fact]
        public async Task WorkoutsComeBackFromTheCloudAfterTheDatabaseIsEmptied()
        {
            var watch = MetricUserWithWatch();
            var vm = WorkoutsScreen(watch);
            // The watch is unplugged so the next sync cannot read the workouts from it again and
            // can only restore them from the server.
            UnplugWatches();
            foreach (var workout in DB.GetWorkouts(watch.LocalID))
            {
                DB.DeleteWorkout(workout);
            }

            await vm.SyncWorkouts();
            var restored = DB.GetWorkouts(watch.LocalID);
            // Distances are stored in metres, so they are divided by 1000; both sides are sorted
            // because the restored order is not fixed.
            Assert.Equal(new[] { "8.20", "40.50", "1.00" }.OrderBy(d => d), restored.Select(w => (w.Distance / 1000).ToString("0.00")).OrderBy(d => d));
            Assert.All(restored, w => Assert.True(w.IsSynced && !string.IsNullOrEmpty(w.CloudID)));
            // Each restored workout keeps its cloud ID and comes back already parsed.
            Assert.All(restored, w => Assert.True(DB.GetParsedWorkoutsByWorkoutID(watch.LocalID, w.LocalID).IsParsed));
        }

        [Fact]
        public void SelectOneOrAllAndNothingSelectedOpensNoSheet()
        {
            var vm = WorkoutsScreen(MetricUserWithWatch());
            // With nothing selected, upload is disabled and both commands return without opening a
            // sheet.
            Assert.False(vm.IsUploadButtonEnable);
            vm.UploadWorkoutsCommand.Execute(null);
            vm.DeleteWorkoutCommand.Execute(null);
            Assert.Empty(Window.Sheets);

            // Checking one row enables upload but does not set select-all. The select-all command
            // then checks every row, and running it again unchecks them all and disables upload.
            vm.WorkoutsItemSourceMac[1].IsWorkoutSelected = true;
            Assert.True(vm.IsUploadButtonEnable);
            Assert.False(vm.IsAllWorkoutSelected);
            vm.SelectAllWorkoutCommand.Execute(null);
            Assert.True(vm.IsAllWorkoutSelected);
            Assert.All(vm.WorkoutsItemSourceMac, r => Assert.True(r.IsWorkoutSelected));
            vm.SelectAllWorkoutCommand.Execute(null);
            Assert.False(vm.IsAllWorkoutSelected || vm.IsUploadButtonEnable);
            vm.WorkoutsItemSourceMac[0].IsWorkoutSelected = true;
            // DeselectAllWorkouts clears the selection list as well as the rows.
            vm.DeselectAllWorkouts();
            Assert.Empty(vm.SelectedWorkouts);
        }

        [Fact]
        public void EachSortOrderOfThePicker()
        {
            var watch = MetricUserWithWatch();
            var vm = WorkoutsScreen(watch);
            // Start times (the ride after the swim), durations and calories in orders of their own,
            // so that each of the six orders differs (distances: bike, run, swim).
            var own = new Dictionary<string, int[]> { { AppResources.Swim, new[] { 2, 3000, 900 } }, { AppResources.Bike, new[] { 3, 1000, 500 } }, { AppResources.Run, new[] { 1, 2000, 100 } } };
            // The values are updated in the database, so the sorts use them rather than the
            // watch's values.
            foreach (var workout in DB.GetWorkouts(watch.LocalID))
            {
                workout.StartTime = new DateTime(2017, 5, own[workout.WorkoutName][0], 8, 0, 0, DateTimeKind.Utc);
                workout.Duration = own[workout.WorkoutName][1];
                workout.Calories = own[workout.WorkoutName][2];
                DB.Update(workout);
            }
            // Each order traced from the values above: newest by day 3, 2, 1 gives bike, swim,
            // run; distance 40.5, 8.2, 1.0 km gives bike, run, swim; duration 3000, 2000, 1000
            // gives swim, run, bike; calories 900, 500, 100 gives swim, bike, run.
            var expected = new Dictionary<int, string[]>
            {
                { WorkoutsViewModel.SortNewest, new[] { AppResources.Bike, AppResources.Swim, AppResources.Run } },
                { WorkoutsViewModel.SortOldest, new[] { AppResources.Run, AppResources.Swim, AppResources.Bike } },
                { WorkoutsViewModel.SortDistance, new[] { AppResources.Bike, AppResources.Run, AppResources.Swim } },
                { WorkoutsViewModel.SortDuration, new[] { AppResources.Swim, AppResources.Run, AppResources.Bike } },
                { WorkoutsViewModel.SortCalories, new[] { AppResources.Swim, AppResources.Bike, AppResources.Run } },
                { WorkoutsViewModel.SortSport, new[] { AppResources.Run, AppResources.Bike, AppResources.Swim } }
            };
            // There is one picker entry per order, so the dictionary covers the whole picker.
            Assert.Equal(expected.Count, vm.sortByPickerData.Count);
            try
            {
                foreach (var order in expected)
                {
                    // The command takes the picker index as nint, the type the picker passes, and
                    // stores it in the static sort index.
                    vm.SortWorkoutCommand.Execute((nint)order.Key);
                    Assert.Equal(order.Key, WorkoutsViewModel.WorkoutsSortIndex);
                    Assert.Equal(order.Value, vm.WorkoutsItemSourceMac.Select(r => r.WorkoutName));
                }
            }
            finally
            {
                // The sort index is static, so it is set back to newest whatever fails, leaving
                // other tests' lists in their expected order.
                WorkoutsViewModel.WorkoutsSortIndex = WorkoutsViewModel.SortNewest;
            }
        }

        [Fact]
        public void FilterSheetShowsTheCheckedSportsAndNeedsOne()
        {
            var vm = WorkoutsScreen(MetricUserWithWatch());
            // The list's rows as the workouts table picks them: the last row of the longer list.
            var table = (NSTableView)Activator.CreateInstance(typeof(NSTableView), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero }, null);
            var rows = new WorkoutsTableViewSource(table, false, 0) { WorkoutsItemSource = vm.WorkoutsItemSourceMac };
            // Row 2 exists only in the three-row list, and it is picked before the filter shortens
            // the list to two.
            rows.ShouldSelectRow(null, 2);
            try
            {
                // The filter sheet opens with every sport checked, because no filter is set.
                vm.WorkoutsFilterCommand.Execute(null);
                var filter = (WorkoutsFilterViewModel)Sheet<WorkoutsFilterWindowController>().baseViewModel;
                Assert.True(filter.IsAllSelected && filter.IsRunSelected && filter.IsMultiSelected);
                // Unchecking All unchecks each sport; with none checked, the filter is disabled
                // and its command cannot run.
                filter.IsAllSelected = false;
                Assert.False(filter.IsRunSelected || filter.IsBikeSelected || filter.IsSwimSelected || filter.IsOtherSelected || filter.IsMultiSelected);
                Assert.False(filter.IsFilterEnabled);
                Assert.False(filter.FilterCommand.CanExecute(null));
                filter.IsRunSelected = true;
                filter.IsSwimSelected = true;
                Assert.True(filter.IsFilterEnabled);
                // Filtering closes the sheet and keeps run and swim, newest first.
                filter.FilterCommand.Execute(null);
                Assert.Empty(Window.Sheets);
                Assert.Equal(new[] { AppResources.Swim, AppResources.Run }, vm.WorkoutsItemSourceMac.Select(r => r.WorkoutName));
                // A row of the shorter list is picked all the same.
                rows.WorkoutsItemSource = vm.WorkoutsItemSourceMac;
                rows.ShouldSelectRow(null, 0);
                Assert.True(vm.WorkoutsItemSourceMac[0].IsSelected);

                // A new sheet shows the filter now in force, held in the static ShownSports, so
                // run and swim are checked.
                filter = new WorkoutsFilterViewModel();
                Assert.True(filter.IsRunSelected && filter.IsSwimSelected && !filter.IsBikeSelected && !filter.IsAllSelected);
                filter.IsRunSelected = false;
                filter.IsSwimSelected = false;
                // Other and multisport match none of the watch's workouts, so the list is empty
                // and select-all is disabled. The filter button stays enabled so the filter can
                // still be changed.
                filter.IsOtherSelected = true;
                filter.IsMultiSelected = true;
                filter.FilterCommand.Execute(null);
                Assert.Empty(vm.WorkoutsItemSourceMac);
                Assert.Equal(0, vm.IsSelectAllButtonEnable);
                Assert.True(vm.IsFilterButtonEnable);

                filter = new WorkoutsFilterViewModel();
                filter.IsBikeSelected = true;
                filter.IsRunSelected = true;
                filter.IsSwimSelected = true;
                // Checking every sport checks All; filtering with all of them stores no filter
                // (null) and lists all three workouts again.
                Assert.True(filter.IsAllSelected);
                filter.FilterCommand.Execute(null);
                Assert.Null(WorkoutsViewModel.ShownSports);
                Assert.Equal(3, vm.WorkoutsItemSourceMac.Count);
            }
            finally
            {
                // The filter is static too, so it is cleared whatever fails.
                WorkoutsViewModel.ShownSports = null;
            }
        }

        [Fact]
        public async Task UploadSheetSendsTheCheckedWorkoutsAndShowsTheResult()
        {
            var watch = MetricUserWithWatch();
            var vm = WorkoutsScreen(watch);
            var run = vm.WorkoutsItemSourceMac.Single(r => r.WorkoutName == AppResources.Run);
            // Deleting the run from the server leaves 2 there, and the sync that follows does not
            // upload it again.
            Assert.True(await Mvx.Resolve<ITIUnsyncedUploaderService>().DeleteCloudWorkoutAsync(run.Workout));
            Assert.Equal(2, Cloud(watch).Count);
            await vm.SyncWorkouts();
            Assert.Equal(2, Cloud(watch).Count);

            // The upload sheet lists only the checked rows: the run is pending and checked, and
            // the bike is already uploaded and unchecked.
            vm.WorkoutsItemSourceMac.Single(r => r.WorkoutName == AppResources.Run).IsWorkoutSelected = true;
            vm.WorkoutsItemSourceMac.Single(r => r.WorkoutName == AppResources.Bike).IsWorkoutSelected = true;
            vm.UploadWorkoutsCommand.Execute(null);
            var uploadSheet = Sheet<WorkoutUploadWindowController>();
            var sheet = (WorkoutUploadViewModel)uploadSheet.baseViewModel;
            var rows = sheet.WorkoutsUploadItemSource;
            Assert.Equal(2, rows.Count);
            Assert.All(rows, r => Assert.Equal(WorkOutCellType.Upload, r.CellType));
            var runRow = rows.Single(r => r.WorkoutName == AppResources.Run);
            var bikeRow = rows.Single(r => r.WorkoutName == AppResources.Bike);
            Assert.True(runRow.IsWorkoutSelected && runRow.IsAlreadyUploaded == 0);
            Assert.True(!bikeRow.IsWorkoutSelected && bikeRow.IsAlreadyUploaded == 1);
            // The pending workout can be unchecked; the uploaded one can't be checked.
            var table = Outlet<NSTableView>(uploadSheet, "tblWorkoutUpload");
            // Only the pending row's check box is enabled, so an uploaded workout cannot be
            // checked.
            Assert.True(Outlet<NSButton>(table.GetView(0, rows.IndexOf(runRow), true), "checkBox").Enabled);
            Assert.False(Outlet<NSButton>(table.GetView(0, rows.IndexOf(bikeRow), true), "checkBox").Enabled);

            // Clicking Upload sends the checked run, marks its row uploaded and opens the result
            // sheet. The server is back to 3, and every database row is synced and not marked as
            // removed from the cloud.
            Outlet<NSButton>(uploadSheet, "btnUpload").PerformClick(null);
            var result = Sheet<PasswordSuccessWindowController>();
            Assert.Contains(AppResources.upload_success, Outlet<NSTextField>(result, "titleLabel").StringValue);
            Assert.Equal(1, runRow.IsAlreadyUploaded);
            Assert.Equal(3, Cloud(watch).Count);
            Assert.True(DB.GetWorkouts(watch.LocalID).All(w => w.IsSynced && !w.IsRemovedFromCloud));
            // Ends the result sheet so the window has no sheet left over for later tests.
            Window.EndSheet(Window.Sheets[0]);
        }

        [Fact]
        public async Task DeleteRemovesTheFileFromTheWatchAndTheWorkoutFromTheCloud()
        {
            var watch = MetricUserWithWatch();
            var vm = WorkoutsScreen(watch);
            // The swim and bike workouts' files on the watch; both are copied back from the sample
            // in the finally block.
            string swimFile = Path.Combine(TestEnvironment.WatchFolder, "WORKOUT", "052017", "17181000.FIT");
            string bikeFile = Path.Combine(TestEnvironment.WatchFolder, "WORKOUT", "052017", "15090500.FIT");
            try
            {
                vm.WorkoutsItemSourceMac.Single(r => r.WorkoutName == AppResources.Swim).IsWorkoutSelected = true;
                vm.DeleteWorkoutCommand.Execute(null);
                var deleteSheet = Sheet<WorkoutsDeleteWindowController>();
                var sheet = (WorkoutsDeleteViewModel)deleteSheet.baseViewModel;
                // For a workout that is on both the watch and the server, both delete targets are
                // offered and both are checked.
                Assert.False(Outlet<NSButton>(deleteSheet, "btnDeleteFromWatch").Hidden || Outlet<NSButton>(deleteSheet, "btnDeleteFromCloud").Hidden);
                Assert.True(sheet.DeleteFromWatchSelected && sheet.DeleteFromCloudSelected);
                // Deletion continues after the click, so the test waits for the sheet to close
                // before checking the file, the server and the list.
                Outlet<NSButton>(deleteSheet, "btnDelete").PerformClick(null);
                Until(() => Window.Sheets.Length == 0, "the delete");
                Assert.False(File.Exists(swimFile));
                Assert.Equal(2, Cloud(watch).Count);
                Assert.Equal(new[] { AppResources.Bike, AppResources.Run }, vm.WorkoutsItemSourceMac.Select(r => r.WorkoutName));

                vm.WorkoutsItemSourceMac.Single(r => r.WorkoutName == AppResources.Bike).IsWorkoutSelected = true;
                // The bike is deleted from the watch only: its file goes, but it stays on the
                // server and in the list.
                sheet = new WorkoutsDeleteViewModel(1, 1) { DeleteFromCloudSelected = false };
                Assert.True(await sheet.DeleteAsync());
                Assert.False(File.Exists(bikeFile));
                Assert.Equal(2, Cloud(watch).Count);
                Assert.Equal(2, vm.WorkoutsItemSourceMac.Count);

                // The bike, still selected, is deleted from the server only: the server keeps one
                // workout and the list drops the bike, leaving the run.
                sheet = new WorkoutsDeleteViewModel(1, 1) { DeleteFromWatchSelected = false };
                Assert.True(await sheet.DeleteAsync());
                Assert.Single(Cloud(watch));
                Assert.Equal(new[] { AppResources.Run }, vm.WorkoutsItemSourceMac.Select(r => r.WorkoutName));
            }
            finally
            {
                // The deleted files are copied back over any leftovers, so later tests find the
                // watch as it was.
                foreach (var file in new[] { swimFile, bikeFile })
                {
                    File.Copy(Path.Combine(Sample, "WORKOUT", "052017", Path.GetFileName(file)), file, true);
                }
            }
        }

        /// <summary>
        /// A new account signed in with setup done and metric units, the sample watch registered to
        /// it (server and database) and plugged in.
        /// </summary>
        private static DBWatches MetricUserWithWatch()
        {
            string email = NewEmail();
            // Signing up and then verifying with the PIN issued for that address gives the profile
            // whose ID and token the local user is saved with.
            Assert.True(Web.SignUpAsync("Workout Runner", email, Password).Result.Success);
            var profile = Web.VerifyAccountAsync(email, TestEnvironment.LastPin(email)).Result;
            Assert.True(profile.Success);
            // Metric and 24-hour settings, so distances are formatted in km.
            DB.SaveUser(new DBUsers { UserID = profile.Data.UserId, UserName = profile.Data.UserName, Email = email, AuthToken = CynovexWebService.AuthToken, Units = (int)UserInfo.Unit.Metric, TimeFormat = (int)UserInfo.TimeFormat.TwentyFourHour, IsSetupDone = true, IsLoggedIn = true });
            // Sort and filter are static, so they are reset and the screen opens with the default
            // newest-first, unfiltered list.
            WorkoutsViewModel.WorkoutsSortIndex = WorkoutsViewModel.SortNewest;
            WorkoutsViewModel.ShownSports = null;
            PlugWatch();
            // The ID is read from the plugged watch, so the server registration and the database
            // row match the device the screen syncs.
            string id = Devices.GetWatchConnected().WatchUniquID;
            Assert.True(Web.RegisterWatchAsync(id, "My watch", "M087", "1.12.27").Result.Success);
            var watch = new DBWatches { WatchUniqueId = id, WatchName = "My watch" };
            DB.SaveWatch(watch);
            // The watch is read back so the returned record is the stored one, whose LocalID the
            // tests use to query workouts.
            watch = DB.GetWatchByWatchID(id);
            // Made the current watch, which is the one the workouts screen lists.
            BaseViewModel.CurrentSelectedWatch = watch;
            return watch;
        }

        /// <summary>The workouts screen as the presenter starts it, once its first sync ended.</summary>
        private static WorkoutsViewModel WorkoutsScreen(DBWatches watch)
        {
            var vm = Mvx.IocConstruct<WorkoutsViewModel>();
            // Start begins the first sync by itself; the wait covers both the three rows appearing
            // and every workout being synced.
            vm.Start();
            Until(() => vm.WorkoutsItemSourceMac.Count == 3 && DB.GetWorkouts(watch.LocalID).All(w => w.IsSynced), "the synced workouts");
            // One more sync and a reload make the list reflect the finished state before the test
            // begins; the sync is awaited with Wait because this helper is not async.
            vm.SyncWorkouts().Wait();
            vm.LoadWorkouts();
            return vm;
        }

        private static List<WebWorkout> Cloud(DBWatches watch)
        {
            // Reads the server's workouts for this watch by its unique ID, blocking until the call
            // finishes.
            return Web.GetWorkoutsAsync(watch.WatchUniqueId).Result.Data;
        }
    }
}
