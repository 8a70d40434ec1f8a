/*
 * Turns FIT sessions, laps and samples into the display strings and chart lines of a workout
 * review, in the current user's distance, speed and elevation units. LoadDetail reads those units
 * first, then formats totals, pace, speed, elevation and lap splits. The activity overload merges
 * multisport sessions into one summary, while CreateSegments builds one item per session.
 * GetChartPoints turns the stored ChartRecords into points for one axis pair. DrawChart rebuilds a
 * shared PlotModel with one line per item, taking the axis units from the first item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Cynovex.Code.Model.BackgroundJobsLayer;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.ViewModels.LaunchModels;
using Cynovex.DataAccessLayer;
using MvvmCross.Platform;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace Cynovex
{
    /// <summary>
    /// Fills the detail members of a workout, or of one leg of a multisport workout, from its FIT
    /// data in the user's units, and draws its charts.
    /// </summary>
    public partial class WorkOutModelItem
    {
        /// <summary>
        /// These are X-axis codes. They share values with the Y-axis codes below, so each kind of
        /// code is passed in its own argument.
        /// </summary>
        public const int AxisTime = 0, AxisDistance = 1;
        public const int AxisPace = 0, AxisSpeed = 1, AxisElevation = 2;
        /// <summary>
        /// Meters in a statute mile and feet in a meter, used by every conversion below.
        /// </summary>
        const double MetersPerMile = 1609.344, FeetPerMeter = 3.28084;
        // Below this speed (m/s) a sample gives no meaningful pace and is left out of pace charts.
        const double MinimumPaceSpeed = 0.3;

        // What the review screen and its segment views show.
        public string RecordsJson { get; set; }
        /// <summary>
        /// Replaced by a new collection on each LoadDetail, with one row per lap.
        /// </summary>
        public ObservableCollection<WorkoutSplit> SplitList { get; set; }
        public bool ShowTransition { get; set; }
        public string TransitionName { get; set; }
        public string TransitionActiveTimeWithMilliSec { get; set; }
        public string TransitionDurationWithMilliSec { get; set; }
        public string SportImageName { get; set; }
        public string SportName { get; set; }
        public string ActiveTimeTitle { get; set; }
        public string ActiveTimeWithMilliSec { get; set; }
        public string TotalDurationTitle { get; set; }
        public string DurationWithMilliSec { get; set; }
        public string TotalCaloriesTitle { get; set; }
        public string TotalDistanceTitle { get; set; }
        public string AveragePaceTitle { get; set; }
        public string AveragePace { get; set; }
        public string PaceUnits { get; set; }
        public string BestPaceTitle { get; set; }
        public string BestPace { get; set; }
        public string AverageSpeedTitle { get; set; }
        public string AverageSpeed { get; set; }
        public string MaxSpeedTitle { get; set; }
        public string MaxSpeed { get; set; }
        public string SpeedUnits { get; set; }
        public string Ascent { get; set; }
        public string AscentTitle { get; set; }
        public string Descent { get; set; }
        public string DescentTitle { get; set; }
        public string ElevationUnits { get; set; }
        public string NoOfLaps { get; set; }
        public string NoOfLapsTitle { get; set; }
        public string BestLapTime { get; set; }
        public string BestLapTimeTitle { get; set; }

        /// <summary>The totals the detail shows (the session, or all sessions of a multisport workout).</summary>
        public FitLap Summary { get; private set; }

        /// <summary>The samples of the workout or leg, for its charts.</summary>
        public List<FitRecord> ChartRecords { get; private set; }

        /// <summary>Units of the current user (DBUsers.Units; a user-defined choice sets speed and elevation apart).</summary>
        public bool IsImperialDistance { get; private set; }
        public bool IsImperialSpeed { get; private set; }
        public bool IsImperialElevation { get; private set; }

        public string DistanceUnits
        {
            // The distance unit label follows IsImperialDistance, which ReadUserUnits sets.
            get { return IsImperialDistance ? AppResources.mi : AppResources.km; }
        }

        /// <summary>
        /// Fills every detail member from a summary, its laps and its samples.
        /// </summary>
        public void LoadDetail(FitLap summary, List<FitLap> laps, List<FitRecord> records)
        {
            // ReadUserUnits must run first, because every conversion and unit label below depends
            // on the flags it sets.
            ReadUserUnits();
            Summary = summary;
            ChartRecords = records;
            ActiveTimeTitle = AppResources.active_time;
            TotalDurationTitle = AppResources.total_duration;
            TotalCaloriesTitle = AppResources.total_calories;
            TotalDistanceTitle = AppResources.total_distance;
            AveragePaceTitle = AppResources.average_pace;
            BestPaceTitle = AppResources.best_pace;
            AverageSpeedTitle = AppResources.average_speed;
            MaxSpeedTitle = AppResources.max_speed;
            AscentTitle = AppResources.ascent;
            DescentTitle = AppResources.descent;
            NoOfLapsTitle = AppResources.number_of_laps;
            BestLapTimeTitle = AppResources.best_lap_time;
            PaceUnits = IsImperialDistance ? AppResources.min_per_mi : AppResources.min_per_km;
            SpeedUnits = IsImperialSpeed ? AppResources.miles_per_hour : AppResources.km_per_hour;
            ElevationUnits = IsImperialElevation ? AppResources.feet : AppResources.meters;

            // Active time leaves out pauses, while DurationWithMilliSec below uses the elapsed
            // time.
            ActiveTimeWithMilliSec = FormatDuration(summary.TotalTimerTime, true);
            DurationWithMilliSec = FormatDuration(summary.TotalElapsedTime, true);
            Calorie = FormatNumber(summary.TotalCalories, "0");
            Distance = FormatNumber(ToDistance(summary.TotalDistance), "0.00");
            // Average and best pace come from the average and maximum speed, so best pace is the
            // shortest time per unit of distance.
            AveragePace = FormatPace(summary.AvgSpeed);
            BestPace = FormatPace(summary.MaxSpeed);
            AverageSpeed = FormatNumber(ToSpeed(summary.AvgSpeed), "0.0");
            MaxSpeed = FormatNumber(ToSpeed(summary.MaxSpeed), "0.0");
            Ascent = FormatNumber(ToElevation(summary.TotalAscent), "0");
            Descent = FormatNumber(ToElevation(summary.TotalDescent), "0");
            NoOfLaps = laps.Count.ToString(CultureInfo.InvariantCulture);
            // With no laps, the best lap time shows 00:00:00.00.
            BestLapTime = FormatDuration(laps.Count > 0 ? laps.Min(l => l.TotalTimerTime) : 0, true);

            // Split time is the active time from the start to the end of each lap.
            SplitList = new ObservableCollection<WorkoutSplit>();
            // A running total of active time: for example, laps of 300 s and 310 s give splits of
            // 00:05:00 and 00:10:10.
            double split = 0;
            for (int i = 0; i < laps.Count; i++)
            {
                FitLap lap = laps[i];
                split += lap.TotalTimerTime;
                SplitList.Add(new WorkoutSplit
                {
                    LapNumber = (i + 1).ToString(CultureInfo.InvariantCulture),
                    LapFormattedTime = FormatDuration(lap.TotalTimerTime, true),
                    SplitTime = FormatDuration(split, false),
                    Distance = FormatNumber(ToDistance(lap.TotalDistance), "0.00"),
                    Pace = FormatPace(lap.AvgSpeed),
                    Speed = FormatNumber(ToSpeed(lap.AvgSpeed), "0.0"),
                    Calories = FormatNumber(lap.TotalCalories, "0")
                });
            }

            // The route JSON for the map comes from the FIT parser service, built from the same
            // samples the charts use.
            RecordsJson = Mvx.Resolve<ITiFitParserService>().GetRouteJson(records);
            // A transition session gets the transition label, and any other sport is named by
            // TIUnsyncedUploader.
            SportName = summary.Sport == FitSession.SportTransition ? AppResources.transition : TIUnsyncedUploader.GetSportName(summary.Sport);
            // Cycling and swimming have their own icons; every other sport, transitions included,
            // shows the running icon.
            SportImageName = summary.Sport == FitSession.SportCycling ? "bike.png" : summary.Sport == FitSession.SportSwimming ? "swim.png" : "run.png";
            ShowTransition = summary.Sport == FitSession.SportTransition;
            TransitionName = AppResources.transition;
            // The transition rows repeat the session's own active and elapsed times.
            TransitionActiveTimeWithMilliSec = ActiveTimeWithMilliSec;
            TransitionDurationWithMilliSec = DurationWithMilliSec;
        }

        /// <summary>
        /// The whole workout: its single session, or for a multisport workout the totals of all
        /// legs and transitions (the legs come from CreateSegments).
        /// </summary>
        public void LoadDetail(FitActivity activity)
        {
            // Sessions[0] throws on an activity without sessions.
            FitLap summary = activity.Sessions[0];
            if (activity.Sessions.Count > 1)
            {
                List<FitSession> sessions = activity.Sessions;
                // Sums the legs' totals. The start comes from the first session and the end from
                // the last, so the sessions must be in time order.
                summary = new FitLap
                {
                    StartTime = sessions[0].StartTime,
                    Timestamp = sessions[sessions.Count - 1].EndTime,
                    TotalElapsedTime = sessions.Sum(s => s.TotalElapsedTime),
                    TotalTimerTime = sessions.Sum(s => s.TotalTimerTime),
                    TotalDistance = sessions.Sum(s => s.TotalDistance),
                    TotalCalories = sessions.Sum(s => s.TotalCalories),
                    TotalAscent = sessions.Sum(s => s.TotalAscent),
                    TotalDescent = sessions.Sum(s => s.TotalDescent),
                    MaxSpeed = sessions.Max(s => s.MaxSpeed),
                    Sport = FitSession.SportMultisport
                };
                // Average speed is recomputed as total distance over total active time: for
                // example, 10000 m in 2500 s gives 4 m/s. Zero active time gives 0 instead of
                // dividing.
                summary.AvgSpeed = summary.TotalTimerTime > 0 ? summary.TotalDistance / summary.TotalTimerTime : 0;
            }
            // The whole activity's laps and samples are used, across all legs.
            LoadDetail(summary, activity.Laps, activity.Records);
        }

        /// <summary>One item per session of a multisport workout, legs and transitions in order.</summary>
        public static List<WorkOutModelItem> CreateSegments(FitActivity activity)
        {
            List<WorkOutModelItem> segments = new List<WorkOutModelItem>();
            foreach (FitSession session in activity.Sessions)
            {
                WorkOutModelItem segment = new WorkOutModelItem();
                // Each leg gets only the laps and samples that GetLaps and GetRecords assign to
                // its session.
                segment.LoadDetail(session, activity.GetLaps(session), activity.GetRecords(session));
                // Set after LoadDetail, because SportName is filled there.
                segment.WorkoutName = segment.SportName;
                segments.Add(segment);
            }
            return segments;
        }

        void ReadUserUnits()
        {
            DBUsers user = null;
            try
            {
                // Without a registered database service, user stays null.
                user = Mvx.CanResolve<IDBManagerService>() ? Mvx.Resolve<IDBManagerService>().GetCurrentUser() : null;
            }
            catch (Exception ex)
            {
                // A failed lookup is logged and then treated as if there were no user.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            // No user means imperial everywhere. Only the Imperial setting makes distance
            // imperial, so a user-defined choice keeps kilometers.
            IsImperialDistance = user == null || user.Units == (int)UserInfo.Unit.Imperial;
            bool custom = user != null && user.Units == (int)UserInfo.Unit.UserDefined;
            // A user-defined choice reads the speed and elevation units separately; otherwise both
            // follow the distance unit.
            IsImperialSpeed = custom ? user.CustomSpeedUnit == (int)UserInfo.Unit.Imperial : IsImperialDistance;
            IsImperialElevation = custom ? user.CustomElevationUnit == (int)UserInfo.Unit.Imperial : IsImperialDistance;
        }

        /// <summary>Meters as miles or kilometers.</summary>
        public double ToDistance(double meters)
        {
            // For example, 5000 m gives 5.00 km or about 3.11 mi.
            return meters / (IsImperialDistance ? MetersPerMile : 1000);
        }

        /// <summary>Meters per second as miles or kilometers per hour.</summary>
        public double ToSpeed(double metersPerSecond)
        {
            // For example, 4 m/s is 14.4 km/h or about 8.95 mph.
            return metersPerSecond * 3600 / (IsImperialSpeed ? MetersPerMile : 1000);
        }

        /// <summary>Meters per second as minutes per mile or kilometer (0 without speed).</summary>
        public double ToPaceMinutes(double metersPerSecond)
        {
            // For example, 4 m/s in metric units is 1000 / 4 / 60 ≈ 4.167 min per km. Zero or
            // negative speed returns 0 instead of dividing.
            return metersPerSecond > 0 ? (IsImperialDistance ? MetersPerMile : 1000) / metersPerSecond / 60 : 0;
        }

        public double ToElevation(double meters)
        {
            // Feet when elevation is imperial; otherwise the meters are returned unchanged.
            return IsImperialElevation ? meters * FeetPerMeter : meters;
        }

        /// <summary>Pace as m:ss per mile or kilometer, or "--" without speed.</summary>
        public string FormatPace(double metersPerSecond)
        {
            // Zero or negative speed shows the no-record text instead of an infinite pace.
            if (metersPerSecond <= 0)
            {
                return AppResources.no_record;
            }
            // The pace is rounded to whole seconds before splitting, so seconds never reach 60:
            // for example, 4.1667 min becomes 250 s and shows as 4:10.
            long seconds = (long)Math.Round(ToPaceMinutes(metersPerSecond) * 60);
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}", seconds / 60, seconds % 60);
        }

        /// <summary>Seconds as hh:mm:ss, or hh:mm:ss.ff with hundredths.</summary>
        public static string FormatDuration(double seconds, bool hundredths)
        {
            // Negative input is clamped to 0. With hundredths, 3725.456 s becomes 372546 units.
            long units = (long)Math.Round(Math.Max(0, seconds) * (hundredths ? 100 : 1));
            long whole = hundredths ? units / 100 : units;
            string text = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", whole / 3600, whole / 60 % 60, whole % 60);
            // Those units give whole seconds 3725, shown as 01:02:05 followed by ".46". Hours keep
            // counting past 24.
            return hundredths ? text + "." + (units % 100).ToString("00", CultureInfo.InvariantCulture) : text;
        }

        static string FormatNumber(double value, string format)
        {
            // The invariant culture makes the decimal separator always '.', whatever the device
            // locale.
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The samples of this workout as chart points: X minutes from the start or distance, Y
        /// pace (minutes), speed or elevation, in the user's units. Samples lacking a value are left out.
        /// </summary>
        public List<DataPoint> GetChartPoints(int xAxis, int yAxis)
        {
            List<DataPoint> points = new List<DataPoint>();
            // Without samples, the chart gets an empty list.
            if (ChartRecords == null || ChartRecords.Count == 0)
            {
                return points;
            }
            // Time is measured from the first sample, and distance from the first sample that has
            // one. For example, a first distance of 120 m plots a sample at 1729.344 m at 1 mi.
            DateTime start = ChartRecords[0].Timestamp;
            double startDistance = ChartRecords.Where(r => r.Distance.HasValue).Select(r => r.Distance.Value).FirstOrDefault();
            foreach (FitRecord record in ChartRecords)
            {
                // On the distance axis, a sample without a distance has no x and is skipped.
                double? x = xAxis == AxisTime ? (record.Timestamp - start).TotalMinutes : record.Distance.HasValue ? ToDistance(record.Distance.Value - startDistance) : (double?)null;
                double? y = null;
                // A null Speed fails this lifted comparison, so only samples at or above 0.3 m/s
                // get a pace.
                if (yAxis == AxisPace && record.Speed >= MinimumPaceSpeed)
                {
                    y = ToPaceMinutes(record.Speed.Value);
                }
                else if (yAxis == AxisSpeed && record.Speed.HasValue)
                {
                    y = ToSpeed(record.Speed.Value);
                }
                else if (yAxis == AxisElevation && record.Altitude.HasValue)
                {
                    y = ToElevation(record.Altitude.Value);
                }
                // A point needs both values. An unknown Y code leaves y null, so it yields no
                // points.
                if (x.HasValue && y.HasValue)
                {
                    points.Add(new DataPoint(x.Value, y.Value));
                }
            }
            return points;
        }

        /// <summary>
        /// Redraws the model in place (views keep the same PlotModel): the chosen axes and one line
        /// per workout. Returns whether any line has points.
        /// </summary>
        public static bool DrawChart(PlotModel model, int xAxis, int yAxis, params WorkOutModelItem[] workouts)
        {
            // The first workout's unit settings label both axes, so at least one workout must be
            // passed.
            WorkOutModelItem units = workouts[0];
            // Line colors alternate between these two by workout index.
            string[] colors = { "#e1151b", "#00a0ca" };
            // Clearing the series and axes lets the same PlotModel be redrawn for a different axis
            // choice.
            model.Series.Clear();
            model.Axes.Clear();
            model.Axes.Add(new LinearAxis
            {
                Position = AxisPosition.Bottom,
                Title = xAxis == AxisTime ? AppResources.time + " (" + AppResources.minutes + ")" : AppResources.distance + " (" + units.DistanceUnits + ")"
            });
            model.Axes.Add(new LinearAxis
            {
                Position = AxisPosition.Left,
                Title = yAxis == AxisPace ? AppResources.pace + " (" + units.PaceUnits + ")" : yAxis == AxisSpeed ? AppResources.speed + " (" + units.SpeedUnits + ")" : AppResources.elevation + " (" + units.ElevationUnits + ")"
            });
            bool hasData = false;
            for (int i = 0; i < workouts.Length; i++)
            {
                LineSeries series = new LineSeries { Title = workouts[i].WorkoutName, Color = OxyColor.Parse(colors[i % colors.Length]) };
                series.Points.AddRange(workouts[i].GetChartPoints(xAxis, yAxis));
                // One non-empty line is enough to count as data.
                hasData |= series.Points.Count > 0;
                model.Series.Add(series);
            }
            // The title shows the no-data message only when every line is empty, and it is cleared
            // otherwise.
            model.Title = hasData ? null : AppResources.no_generated_data;
            return hasData;
        }
    }
}
