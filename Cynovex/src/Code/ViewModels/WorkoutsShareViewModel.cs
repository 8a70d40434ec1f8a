/*
 * Loads a single stored workout by its local id, parses its FIT file and exposes the summary,
 * multisport segments, map figures and a chart for the detail and share views. Init parses the id
 * and calls LoadWorkout, which fills WorkoutItem, the segment list and the map strings, then draws
 * the first chart. The chart buttons later call Draw with a tag that picks the axes. Sharing
 * passes the screenshot bytes the view stored in ImageBytes to the screenshot view model. Errors
 * while loading or checking the network are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Newtonsoft.Json;
using OxyPlot;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// One workout in depth: summary, laps, multisport segments, charts and map.
    /// </summary>
    public class WorkoutsShareViewModel : BaseViewModel
    {
        private WorkOutModelItem workoutItem = new WorkOutModelItem();
        private PlotModel plotModel = new PlotModel();
        private bool isDataAvailable;

        /// <summary>workoutId: the DBWorkouts.LocalID of the workout (WorkoutsViewModel's MoreCommand).</summary>
        public void Init(string workoutId)
        {
            int id;
            // A missing or non-numeric id loads nothing, leaving the empty item, blank strings and
            // IsDataAvailable false.
            if (int.TryParse(workoutId, out id))
            {
                LoadWorkout(id);
            }
        }

        public WorkOutModelItem WorkoutItem
        {
            get { return workoutItem; }
            set { SetProperty(ref workoutItem, value); }
        }

        public IEnumerable<WorkOutModelItem> workoutItemList { get; set; } = new List<WorkOutModelItem>();

        public PlotModel PlotModel
        {
            get { return plotModel; }
            set { SetProperty(ref plotModel, value); }
        }

        public bool IsDataAvailable
        {
            get { return isDataAvailable; }
            set { SetProperty(ref isDataAvailable, value); }
        }

        public string TotalDistanceUnits { get; set; } = "";
        public string LapSegmentTitle { get; set; } = AppResources.lap_time.ToUpper();
        public string LapNumberTitle { get; set; } = AppResources.lap.ToUpper();
        public string SplitTimeTitle { get; set; } = AppResources.split_time.ToUpper();
        public string Distance { get; set; } = "";
        public string MapsDistanceUnits { get; set; } = "";
        public string MapsHours { get; set; } = "";
        public string MapsMinutes { get; set; } = "";
        public string MapsSeconds { get; set; } = "";
        public string MapsFromLocation { get; set; } = "";
        public string MapsToLocation { get; set; } = "";
        public byte[] ImageBytes { get; set; }

        public ICommand BackCommand { get { return new MvxCommand(() => ShowViewModel<WorkoutsViewModel>()); } }
        public IMvxCommand ShareWorkoutsCommand { get { return new MvxCommand(ShareWorkouts); } }
        public ICommand DrawCommand { get { return new MvxCommand<int>(Draw); } }

        /// <summary>
        /// Reads the workout's FIT file: the summary and laps, one segment per session of a
        /// multisport workout, the map's distance, time and ends, and the first chart (pace over time).
        /// </summary>
        public void LoadWorkout(int workoutLocalID)
        {
            try
            {
                DBWorkouts workout = DBManager.GetWorkoutByID(workoutLocalID);
                if (workout == null)
                {
                    return;
                }
                WorkOutModelItem item = new WorkOutModelItem(workout);
                // A workout with no stored file is not parsed; it still gets its title, item and
                // chart attempt below, but IsDataAvailable stays false.
                FitActivity activity = workout.WorkoutFile == null ? null : Mvx.Resolve<ITiFitParserService>().Parse(workout.WorkoutFile);
                if (activity != null && activity.Sessions.Count > 0)
                {
                    item.LoadDetail(activity);
                    // Segments are built only when the file has more than one session; a
                    // single-session workout gets an empty list.
                    workoutItemList = activity.Sessions.Count > 1 ? WorkOutModelItem.CreateSegments(activity) : new List<WorkOutModelItem>();
                    // The totals and the map both take their distance units from the item.
                    TotalDistanceUnits = MapsDistanceUnits = item.DistanceUnits;
                    Distance = item.Distance;
                    // The timer time is rounded to whole seconds first, so 5432.6 s becomes 5433
                    // s, shown as 1 hour, 30 minutes and 33 seconds.
                    TimeSpan time = TimeSpan.FromSeconds(Math.Round(item.Summary.TotalTimerTime));
                    // TotalHours is truncated instead of using Hours, so a workout over a day
                    // shows 25 hours rather than wrapping to 1.
                    MapsHours = ((int)time.TotalHours).ToString(CultureInfo.InvariantCulture);
                    MapsMinutes = time.Minutes.ToString(CultureInfo.InvariantCulture);
                    MapsSeconds = time.Seconds.ToString(CultureInfo.InvariantCulture);
                    // Only records carrying both coordinates count, so the map's ends are the
                    // first and last located records; with none, both ends stay blank.
                    List<FitRecord> route = activity.Records.Where(r => r.Latitude.HasValue && r.Longitude.HasValue).ToList();
                    MapsFromLocation = route.Count > 0 ? FormatPosition(route[0]) : "";
                    MapsToLocation = route.Count > 0 ? FormatPosition(route[route.Count - 1]) : "";
                    // Set only after a parsed file with at least one session has filled the
                    // properties above.
                    IsDataAvailable = true;
                }
                Title = item.WorkoutName;
                WorkoutItem = item;
                // Draw returns at once when the item has no chart records, so the chart stays
                // empty for an unparsed workout.
                Draw(1);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        static string FormatPosition(FitRecord record)
        {
            // Four decimals with the invariant culture give a dot-separated latitude and longitude
            // pair whatever the user's locale.
            return record.Latitude.Value.ToString("F4", CultureInfo.InvariantCulture) + ", " + record.Longitude.Value.ToString("F4", CultureInfo.InvariantCulture);
        }

        /// <summary>The map page needs the network for its tiles: without it the user is told so.</summary>
        public void CheckInternet()
        {
            try
            {
                // The check only sets the toast message; it returns nothing to the caller.
                if (!Mvx.Resolve<INetworkService>().IsNetworkAvailable())
                {
                    ToastMessage = AppResources.No_internet;
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        void ShareWorkouts()
        {
            // Nothing happens until the view has stored a screenshot in ImageBytes.
            if (ImageBytes != null)
            {
                // The bytes are serialized to JSON so they can travel as a string navigation
                // parameter.
                ShowViewModel<ScreenshotViewModel>(new { popup = "WorkoutShareView", BytesData = JsonConvert.SerializeObject(ImageBytes) });
            }
        }

        /// <summary>
        /// Chart buttons by tag: 1 pace over time, 2 pace over distance, 3 speed over time, 4 speed
        /// over distance, 5 elevation over time, 6 elevation over distance. The same PlotModel is
        /// redrawn, as the view keeps it.
        /// </summary>
        void Draw(int graphTag)
        {
            if (graphTag < 1 || graphTag > 6 || WorkoutItem.ChartRecords == null)
            {
                return;
            }
            // Odd tags put time on the x axis and even tags distance; the y index steps every two
            // tags, so tag 4 gives (4-1)%2 = 1, distance, and (4-1)/2 = 1, speed.
            int xAxis = (graphTag - 1) % 2 == 0 ? WorkOutModelItem.AxisTime : WorkOutModelItem.AxisDistance;
            int yAxis = (graphTag - 1) / 2;
            WorkOutModelItem.DrawChart(PlotModel, xAxis, yAxis, WorkoutItem);
            // The PlotModel instance itself is unchanged, so the notification is raised by hand
            // for the view to redraw it.
            RaisePropertyChanged(nameof(PlotModel));
        }
    }
}
