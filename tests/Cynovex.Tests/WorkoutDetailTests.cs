/*
 * Runs the workout screens of the app on FIT files from the sample watch. Each test instance makes
 * its own user and watch, AddWorkout stores a parsed file as the sync would, and Open clicks its
 * row in a fresh workouts list and waits for the detail screen. The detail's values, charts, map
 * files, sharing, comparison and records are checked against what the parser reads from the same
 * file. Detail builds a WorkOutModelItem straight from a parsed activity, so splits, units and
 * multisport segments are tested without the screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AppKit;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.HomeModels.Workouts;
using Cynovex.Code.ViewModels.LaunchModels;
using CynoVex.Mac;
using MvvmCross.Mac.Views;
using MvvmCross.Platform;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// One workout in depth with its charts and map, comparison and records: the sample watch's
    /// run, bike and pool swim read into the database of a signed-in user, opened from the workouts
    /// list.
    /// </summary>
    [Collection("Program")]
    public class WorkoutDetailTests : ProgramTest
    {
        /// <summary>
        /// A run, a ride and a pool swim from the sample's workout folder; Parse and AddWorkout
        /// read them from there.
        /// </summary>
        private const string RunFile = "14073000.FIT", BikeFile = "15090500.FIT", SwimFile = "17181000.FIT";
        private readonly DBUsers user;
        private readonly DBWatches watch;

        public WorkoutDetailTests()
        {
            // Eight hex characters of a new GUID keep each instance's user id, email and watch id
            // apart in the shared database.
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            user = new DBUsers { UserID = "detail" + id, UserName = "Dee", Email = "dee" + id + "@example.com", IsLoggedIn = true, IsSetupDone = true, Units = (int)UserInfo.Unit.Metric };
            DB.SaveUser(user);
            watch = new DBWatches { UserID = user.UserID, WatchUniqueId = "DT" + id, WatchName = "Dee's watch" };
            DB.SaveWatch(watch);
            // The screens read the current watch from this static, so the workouts added under
            // watch.LocalID are the ones listed.
            BaseViewModel.CurrentSelectedWatch = watch;
        }

        [Fact]
        public void AWorkoutRowOpensItsDetailWithTheValuesOfItsFitFileAndTheRouteWrittenForTheMapPage()
        {
            // The parser's own reading of the file is the reference for the screen's values.
            var activity = Parse(RunFile);
            var run = activity.Sessions[0];
            var detail = Open(AddWorkout(RunFile));

            Assert.True(detail.IsDataAvailable);
            Assert.Equal(AppResources.Run, detail.WorkoutItem.WorkoutName);
            // The run is 8.20 km, and the user is metric.
            Assert.Equal("8.20", detail.WorkoutItem.Distance);
            Assert.Equal(AppResources.km, detail.TotalDistanceUnits);
            // Durations go through the same FormatDuration with milliseconds, so the expectation
            // follows its rounding.
            Assert.Equal(WorkOutModelItem.FormatDuration(run.TotalTimerTime, true), detail.WorkoutItem.ActiveTimeWithMilliSec);
            Assert.Equal(Math.Round(run.TotalCalories).ToString(CultureInfo.InvariantCulture), detail.WorkoutItem.Calorie);
            Assert.Equal(Math.Round(run.TotalAscent).ToString(CultureInfo.InvariantCulture), detail.WorkoutItem.Ascent);
            // Nine laps, matching the nine splits checked in LapSplitsAddUpToTheWorkout.
            Assert.Equal("9", detail.WorkoutItem.NoOfLaps);
            var screen = Window.ContentViewController;
            Assert.IsType<WorkoutsShareViewController>(screen);
            // The labels fill after the view model, so the distance is waited for and the pace is
            // then read once.
            Until(() => Outlet<NSTextField>(screen, "lblTotalDistance").StringValue == "8.20", "distance shown");
            Assert.Equal(detail.WorkoutItem.AveragePace, Outlet<NSTextField>(screen, "lblAveragePace").StringValue);

            // Opening the detail writes the map page and its marker images into the app's Maps
            // folder.
            string maps = Path.Combine(TestEnvironment.AppFolder, "Cynovex", "Documents", "Maps");
            Assert.True(File.Exists(Path.Combine(maps, "index.html")));
            Assert.True(File.Exists(Path.Combine(maps, "map_green.png")));
            var web = Outlet<WebKit.WebView>(screen, "webView");
            // The web view's URL escapes spaces as %20, and its loaded data must equal the
            // index.html on disk.
            Until(() => web.MainFrameUrl == "file://" + Path.Combine(maps, "index.html").Replace(" ", "%20") && web.MainFrame.DataSource.Data.ToString() == File.ReadAllText(Path.Combine(maps, "index.html")), "the map page loaded");
            // WorkoutMapData.JSON holds one position per FIT record.
            var route = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PositionsWriterHtml>>(File.ReadAllText(Path.Combine(maps, "WorkoutMapData.JSON")));
            Assert.Equal(activity.Records.Count, route.Count);
            // Latitudes are written as invariant-culture strings and compared to five decimal
            // places.
            Assert.Equal(activity.Records[0].Latitude.Value, double.Parse(route[0].Latitude, CultureInfo.InvariantCulture), 5);
            // MapsFromLocation begins with the first latitude to four decimals followed by a
            // comma.
            Assert.StartsWith(activity.Records[0].Latitude.Value.ToString("F4", CultureInfo.InvariantCulture) + ", ", detail.MapsFromLocation);
            // MapsMinutes is only the minutes part of the rounded active time; 2,765 s, for
            // example, is 46 min 5 s and gives 46.
            Assert.Equal(TimeSpan.FromSeconds(Math.Round(run.TotalTimerTime)).Minutes.ToString(CultureInfo.InvariantCulture), detail.MapsMinutes);
            Assert.Equal("8.20", detail.Distance);
        }

        [Fact]
        public void EachChartButtonDrawsThatSeriesOfTheWorkout()
        {
            var activity = Parse(RunFile);
            var detail = Open(AddWorkout(RunFile));
            // The default chart has pace on its left axis.
            PlotModel model = detail.PlotModel;
            Assert.Contains(AppResources.pace, Axis(model, AxisPosition.Left).Title);

            // Button 6 draws elevation against distance into the same PlotModel instance,
            // replacing the series.
            detail.DrawCommand.Execute((nint)6);
            Assert.Same(model, detail.PlotModel);
            Assert.Contains(AppResources.distance, Axis(model, AxisPosition.Bottom).Title);
            Assert.Contains(AppResources.elevation, Axis(model, AxisPosition.Left).Title);
            var points = ((LineSeries)Assert.Single(model.Series)).Points;
            Assert.Equal(activity.Records.Count, points.Count);
            // One point per record: the last X is the whole 8.2 km and the first Y is the first
            // record's altitude.
            Assert.Equal(8.2, points[points.Count - 1].X, 3);
            Assert.Equal(activity.Records[0].Altitude.Value, points[0].Y, 3);

            // Button 3 draws speed against time; speed in m/s times 3.6 is km/h, so 2.5 m/s plots
            // as 9.
            detail.DrawCommand.Execute((nint)3);
            Assert.Contains(AppResources.time, Axis(model, AxisPosition.Bottom).Title);
            Assert.Equal(activity.Records[1].Speed.Value * 3.6, ((LineSeries)model.Series[0]).Points[1].Y, 3);
        }

        [Fact]
        public void TheShareButtonStaysHiddenAndShareShowsTheSnapshotSheet()
        {
            var detail = Open(AddWorkout(RunFile));
            var screen = Window.ContentViewController;
            // The share button is hidden and stays hidden after the maps button is clicked.
            Assert.True(Outlet<NSButton>(screen, "btnShare").Hidden);
            Outlet<NSButton>(screen, "mapsButton").PerformClick(null);
            Assert.True(Outlet<NSButton>(screen, "btnShare").Hidden);

            // An image is set before sharing because the sheet shows a snapshot; it is a PNG from
            // the test's Resources folder.
            detail.ImageBytes = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "map_red.png"));
            detail.ShareWorkoutsCommand.Execute();
            var sheet = Sheet<ScreenshotWindowController>();
            // The sheet's controller carries its view model, a ScreenshotViewModel titled for a
            // workout, with no social account connected for this new user.
            var share = (ScreenshotViewModel)sheet.baseViewModel;
            Assert.Equal(AppResources.share_workout, share.Title);
            Assert.False(share.IsFacebookConnected || share.IsTwitterConnected);
        }

        [Fact]
        public void CompareOffersOnlyWorkoutsOfTheChosenSportAndOpensTheirGraphWhichRedrawsOnTheChosenAxes()
        {
            // The same run is stored twice under different file names, which gives two run
            // workouts; the ride and the swim are other sports.
            int first = AddWorkout(RunFile), second = AddWorkout(RunFile, "052017-RUN2.FIT");
            AddWorkout(BikeFile);
            AddWorkout(SwimFile);
            var workouts = Workouts();
            workouts.WorkoutsCompareCommand.Execute(null);
            var compare = (WorkoutsCompareViewModel)Sheet<WorkoutsCompareWindowController>().baseViewModel;

            // Run to run is the starting choice and lists both runs, in any order.
            Assert.Equal(1, compare.IsRuntoRunSelected);
            Assert.Equal(new[] { first, second }.OrderBy(i => i), compare.WorkoutsItemSource.Select(i => i.Workout.LocalID).OrderBy(i => i));
            // Choosing a sport clears the other flags: bike lists only the ride, and other lists
            // none of the four workouts.
            compare.IsBikeToBikeSelected = 1;
            Assert.Equal(0, compare.IsRuntoRunSelected);
            Assert.Equal(AppResources.Bike, Assert.Single(compare.WorkoutsItemSource).WorkoutName);
            compare.IsOtherToOtherSelected = 1;
            Assert.Empty(compare.WorkoutsItemSource);

            compare.IsRuntoRunSelected = 1;
            // Back on runs, the two rows are the two runs.
            var left = compare.WorkoutsItemSource[0];
            var right = compare.WorkoutsItemSource[1];
            // Comparing before two workouts are chosen only toasts.
            Assert.Equal(AppResources.compare_select_two, Toast(compare, () => compare.CompareCommand.Execute(null)));
            left.IsLeftItemSelected = true;
            left.WorkoutSelectionCommand.Execute(left);
            // Choosing the second run for the left side takes the left side from the first run, so
            // each side holds one workout; the first run then takes the right side.
            right.IsLeftItemSelected = true;
            right.WorkoutSelectionCommand.Execute(right);
            Assert.False(left.IsLeftItemSelected);
            left.IsRightItemSelected = true;
            left.WorkoutSelectionCommand.Execute(left);
            // The comparison closes the sheet and opens the graph screen, with one series per
            // workout and pace against time by default.
            compare.CompareCommand.Execute(null);

            var graph = Screen<WorkoutsCompareGraphViewModel>();
            Assert.Empty(Window.Sheets);
            Assert.Equal(AppResources.Run, graph.Workout1Title);
            // Workout2Distance joins the value and its unit with a space.
            Assert.Equal("8.20 " + AppResources.km, graph.Workout2Distance);
            Assert.True(graph.IsDataAvailable);
            Assert.Equal(2, graph.PlotModel.Series.Count);
            Assert.Equal(AppResources.time, graph.CurrentXAxisTitle);
            Assert.Equal(AppResources.pace, graph.CurrentYAxisTitle);

            var changed = new List<string>();
            // Property changes are recorded to check that redrawing announces the new PlotModel.
            graph.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            // Index 1 is distance on X and speed on Y; LoadGraph redraws with them, and every
            // series still has points.
            graph.XIndex = 1;
            graph.YIndex = 1;
            graph.LoadGraph();
            Assert.Contains(nameof(WorkoutsCompareGraphViewModel.PlotModel), changed);
            Assert.Equal(AppResources.distance, graph.CurrentXAxisTitle);
            Assert.Equal(AppResources.speed, graph.CurrentYAxisTitle);
            Assert.Contains(AppResources.speed, Axis(graph.PlotModel, AxisPosition.Left).Title);
            Assert.All(graph.PlotModel.Series, s => Assert.NotEmpty(((LineSeries)s).Points));
        }

        [Fact]
        public void RecordsShowTheWatchBestsInItsDistanceUnitAndWithoutAWatchTellItIsNotConnected()
        {
            // With no watch plugged, records show an alert and the screen's run list stays empty.
            Workouts().WorkoutRecordsCommand.Execute(null);
            Until(() => Alerts().Any(a => a.InformativeText == AppResources.watch_not_connected), "the alert");
            Assert.Empty(Screen<RecordsViewModel>().RunRecordsItemSource);
            DismissAlerts();

            // Once the watch is plugged, the records come from it and are polled for.
            PlugWatch();
            Workouts().WorkoutRecordsCommand.Execute(null);
            RecordsViewModel records = null;
            Until(() => (records = Screen<RecordsViewModel>()).RunRecordsItemSource.Any(), "the watch's records");
            Assert.IsType<RecordsViewController>(Window.ContentViewController);
            var run = records.RunRecordsItemSource.ToList();
            var best5k = run.Single(r => r.Title == AppResources.best_5k);
            // The best 5 km time is shown as hh:mm:ss and its date with an English month name.
            Assert.Equal("00:21:41", best5k.SubTitle);
            Assert.Equal("Mar 26, 2017", best5k.SubTitle1);
            var marathon = run.Single(r => r.Title == AppResources.best_marathon);
            // A missing record shows no_record with an empty date.
            Assert.Equal(AppResources.no_record, marathon.SubTitle);
            Assert.Equal("", marathon.SubTitle1);
            // Distances are in km with two decimals, while the overall total has none.
            Assert.Equal("21.10 " + AppResources.km, run.Single(r => r.Title == AppResources.farthest_run).SubTitle);
            Assert.Equal("62.40 " + AppResources.km, records.BikeRecordsItemSource.Single(r => r.Title == AppResources.farthest_ride).SubTitle);
            Assert.Equal("601 " + AppResources.km, records.TotalRecordsItemSource.Single(r => r.Title == AppResources.overall_distance).SubTitle);
        }

        [Fact]
        public void LapSplitsAddUpToTheWorkout()
        {
            var swim = Parse(SwimFile);
            var item = Detail(swim);
            // One split per lap.
            Assert.Equal(swim.Laps.Count, item.SplitList.Count);
            // Split times are running totals: the second split is laps 1 and 2 together and the
            // last is the whole workout, while the best lap is the shortest single lap, with
            // milliseconds.
            Assert.Equal(WorkOutModelItem.FormatDuration(swim.Laps.Sum(l => l.TotalTimerTime), false), item.SplitList.Last().SplitTime);
            Assert.Equal(WorkOutModelItem.FormatDuration(swim.Laps[0].TotalTimerTime + swim.Laps[1].TotalTimerTime, false), item.SplitList[1].SplitTime);
            Assert.Equal(WorkOutModelItem.FormatDuration(swim.Laps.Min(l => l.TotalTimerTime), true), item.BestLapTime);
            // The first swim lap is 0.20 km.
            Assert.Equal("0.20", item.SplitList[0].Distance);
            Assert.Equal("1", item.SplitList[0].LapNumber);

            var run = Detail(Parse(RunFile));
            // The run splits at each full kilometre, with the last 0.20 km as the ninth split.
            Assert.Equal(new[] { "1.00", "1.00", "1.00", "1.00", "1.00", "1.00", "1.00", "1.00", "0.20" }, run.SplitList.Select(s => s.Distance));
        }

        [Fact]
        public void PaceAndSpeedFollowTheUserUnits()
        {
            var activity = Parse(RunFile);
            double speed = activity.Sessions[0].AvgSpeed;
            var metric = Detail(activity);
            // Pace is the seconds per unit, rounded and shown as m:ss; at 3.125 m/s a kilometre
            // takes 320 s, which is 5:20.
            Assert.Equal(Pace(1000 / speed), metric.AveragePace);
            // Speed in km/h is m/s times 3.6, with one decimal.
            Assert.Equal((speed * 3.6).ToString("0.0", CultureInfo.InvariantCulture), metric.AverageSpeed);
            Assert.Equal(AppResources.min_per_km, metric.PaceUnits);
            Assert.Equal(AppResources.km_per_hour, metric.SpeedUnits);
            Assert.Equal(AppResources.meters, metric.ElevationUnits);

            // The user saved here is what the next Detail call loads its units from.
            user.Units = (int)UserInfo.Unit.Imperial;
            DB.SaveUser(user);
            var imperial = Detail(activity);
            // A mile is 1,609.344 m, so 8.2 km shows as 5.10 mi.
            Assert.Equal(Pace(1609.344 / speed), imperial.AveragePace);
            Assert.Equal((speed * 3600 / 1609.344).ToString("0.0", CultureInfo.InvariantCulture), imperial.AverageSpeed);
            Assert.Equal("5.10", imperial.Distance);
            Assert.Equal(AppResources.min_per_mi, imperial.PaceUnits);
            Assert.Equal(AppResources.miles_per_hour, imperial.SpeedUnits);
            Assert.Equal(AppResources.feet, imperial.ElevationUnits);

            // User-defined units set speed and elevation separately, here metric speed and
            // imperial elevation.
            user.Units = (int)UserInfo.Unit.UserDefined;
            user.CustomSpeedUnit = (int)UserInfo.Unit.Metric;
            user.CustomElevationUnit = (int)UserInfo.Unit.Imperial;
            DB.SaveUser(user);
            var custom = Detail(activity);
            Assert.Equal(AppResources.km_per_hour, custom.SpeedUnits);
            Assert.Equal(AppResources.feet, custom.ElevationUnits);
            // Ascent in feet is metres times 3.28084, rounded.
            Assert.Equal(Math.Round(activity.Sessions[0].TotalAscent * 3.28084).ToString(CultureInfo.InvariantCulture), custom.Ascent);
        }

        [Fact]
        public void AMultisportWorkoutHasOneSegmentPerSession()
        {
            // A run, a transition and a ride recorded as one activity.
            FitActivity run = Parse(RunFile), bike = Parse(BikeFile);
            // The transition starts where the run ended and lasts 95 s, 90 of them active.
            var transition = new FitSession { StartTime = run.Sessions[0].EndTime, Timestamp = run.Sessions[0].EndTime.AddSeconds(95), TotalElapsedTime = 95, TotalTimerTime = 90, Sport = FitSession.SportTransition };
            // Sessions, laps and records are joined in order; the transition adds no laps or
            // records of its own.
            var activity = new FitActivity
            {
                Sessions = run.Sessions.Concat(new[] { transition }).Concat(bike.Sessions).ToList(),
                Laps = run.Laps.Concat(bike.Laps).ToList(),
                Records = run.Records.Concat(bike.Records).ToList()
            };
            var whole = Detail(activity);
            // The totals add the sessions: 8.2 + 40.5 = 48.7 km and 9 + 5 = 14 laps, with the
            // transition's 90 s in the active time.
            Assert.Equal((48.7).ToString("0.00", CultureInfo.InvariantCulture), whole.Distance);
            Assert.Equal("14", whole.NoOfLaps);
            Assert.Equal(WorkOutModelItem.FormatDuration(run.Sessions[0].TotalTimerTime + 90 + bike.Sessions[0].TotalTimerTime, true), whole.ActiveTimeWithMilliSec);

            // One segment per session, in order.
            var segments = WorkOutModelItem.CreateSegments(activity);
            Assert.Equal(new[] { AppResources.Run, AppResources.transition, AppResources.Bike }, segments.Select(s => s.SportName));
            Assert.True(segments[1].ShowTransition);
            // The transition shows its active 90 s and its elapsed 95 s.
            Assert.Equal("00:01:30.00", segments[1].TransitionActiveTimeWithMilliSec);
            Assert.Equal("00:01:35.00", segments[1].TransitionDurationWithMilliSec);
            Assert.Equal("9", segments[0].NoOfLaps);
            Assert.Equal("40.50", segments[2].Distance);
            Assert.Equal("bike.png", segments[2].SportImageName);
            // The ride segment has its own records JSON for its map.
            Assert.False(string.IsNullOrEmpty(segments[2].RecordsJson));
        }

        [Fact]
        public void AWorkoutWithoutGpsHasItsLapsButNoRouteAndNoElevation()
        {
            var detail = Open(AddWorkout(SwimFile));
            // Without positions the records JSON and the start location are empty, yet the five
            // laps remain.
            Assert.Equal("", detail.WorkoutItem.RecordsJson);
            Assert.Equal("", detail.MapsFromLocation);
            Assert.Equal("5", detail.WorkoutItem.NoOfLaps);
            string maps = Path.Combine(TestEnvironment.AppFolder, "Cynovex", "Documents", "Maps", "WorkoutMapData.JSON");
            // The map data file is still rewritten, with nothing in it, so no earlier route is
            // left in it.
            Assert.Equal("", File.ReadAllText(maps).Trim());

            // Button 5 draws a series the swim has no data for, giving no points and the
            // no_generated_data title; button 2 has data and clears the title.
            detail.DrawCommand.Execute((nint)5);
            Assert.Empty(((LineSeries)detail.PlotModel.Series[0]).Points);
            Assert.Equal(AppResources.no_generated_data, detail.PlotModel.Title);
            detail.DrawCommand.Execute((nint)2);
            Assert.NotEmpty(((LineSeries)detail.PlotModel.Series[0]).Points);
            Assert.Null(detail.PlotModel.Title);
        }

        /// <summary>
        /// Rounds to whole seconds and shows minutes and two-digit seconds: 320.4 gives 5:20.
        /// </summary>
        private static string Pace(double secondsPerUnit)
        {
            long seconds = (long)Math.Round(secondsPerUnit);
            return (seconds / 60) + ":" + (seconds % 60).ToString("00");
        }

        private static FitActivity Parse(string file)
        {
            // Parses with the app's registered FIT parser, from the sample's workout folder.
            return Mvx.Resolve<ITiFitParserService>().Parse(File.ReadAllBytes(Path.Combine(Sample, "WORKOUT", "052017", file)));
        }

        private static WorkOutModelItem Detail(FitActivity activity)
        {
            // Builds the detail straight from an activity, without the database or the screen.
            var item = new WorkOutModelItem();
            item.LoadDetail(activity);
            return item;
        }

        /// <summary>The workout as the sync stores it: the FIT file and its summary.</summary>
        private int AddWorkout(string file, string name = null)
        {
            // The first session gives the stored summary, and its StartTime is marked UTC.
            var session = Parse(file).Sessions[0];
            var workout = new DBWorkouts
            {
                WatchLocalID = watch.LocalID,
                FileName = name ?? "052017-" + file,
                WorkoutFile = File.ReadAllBytes(Path.Combine(Sample, "WORKOUT", "052017", file)),
                Sport = session.Sport,
                WorkoutName = Code.Model.BackgroundJobsLayer.TIUnsyncedUploader.GetSportName(session.Sport),
                StartTime = DateTime.SpecifyKind(session.StartTime, DateTimeKind.Utc),
                Duration = session.TotalTimerTime,
                Distance = session.TotalDistance,
                Calories = session.TotalCalories
            };
            Assert.True(DB.InsertWorkout(workout));
            // The LocalID is read off the workout after the insert.
            return workout.LocalID;
        }

        /// <summary>The workouts screen's list, as the Workouts tab loads it.</summary>
        private static WorkoutsViewModel Workouts()
        {
            // Built through the container, then loaded as the tab loads it.
            var workouts = Mvx.IocConstruct<WorkoutsViewModel>();
            workouts.LoadWorkouts();
            return workouts;
        }

        /// <summary>Clicks a row of the workouts list and waits for its detail.</summary>
        private WorkoutsShareViewModel Open(int workoutLocalID)
        {
            // A fresh list each time; the row's more command opens the detail.
            var row = Workouts().WorkoutsItemSourceMac.Single(i => i.Workout.LocalID == workoutLocalID);
            row.MoreCommand.Execute(row);
            WorkoutsShareViewModel detail = null;
            // The detail screen may show before its workout loads, so Workout can be null while
            // polling.
            Until(() => (detail = Screen<WorkoutsShareViewModel>()).WorkoutItem.Workout?.LocalID == workoutLocalID, "detail of the workout");
            return detail;
        }

        private static Axis Axis(PlotModel model, AxisPosition position)
        {
            // Each chart has one axis at a position, so Single fails on none or on several.
            return model.Axes.Single(a => a.Position == position);
        }
    }
}
