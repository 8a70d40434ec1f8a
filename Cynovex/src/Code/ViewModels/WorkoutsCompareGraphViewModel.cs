/*
 * Compares two workouts by their totals and by one shared graph. Init loads both workouts by
 * LocalID and fills the two columns of totals from their list rows. It then loads each workout's
 * FIT file for its samples and draws the first graph. LoadGraph redraws into the one PlotModel
 * whenever the view changes XIndex or YIndex; it needs both workouts loaded and does nothing
 * before that.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using OxyPlot;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Two workouts side by side and their graph on the chosen axes.
    /// </summary>
    public class WorkoutsCompareGraphViewModel : BaseViewModel
    {
        /// <summary>
        /// Created once and drawn into again by each LoadGraph, so the view keeps one plot
        /// instance.
        /// </summary>
        private PlotModel plotModel = new PlotModel();
        private bool isDataAvailable;
        private string currentXAxisTitle;
        private string currentYAxisTitle;
        private WorkOutModelItem workout1;
        private WorkOutModelItem workout2;

        public WorkoutsCompareGraphViewModel()
        {
            DistanceTitle = AppResources.distance;
            DurationTitle = AppResources.duration;
            CaloriesTitle = AppResources.Calories;
            // The order is part of the contract with DrawChart: X index 0 is time and 1 is
            // distance; Y index 0 is pace, 1 is speed and 2 is elevation.
            XAxisPickerData = new List<string> { AppResources.time, AppResources.distance };
            YAxisPickerData = new List<string> { AppResources.pace, AppResources.speed, AppResources.elevation };
        }

        /// <summary>workout1, workout2: DBWorkouts.LocalID of the left and right workouts (WorkoutsCompareViewModel).</summary>
        public void Init(string workout1, string workout2)
        {
            try
            {
                // A bad id makes int.Parse throw. The error is logged, the workouts stay null and
                // no graph is drawn.
                DBWorkouts first = DBManager.GetWorkoutByID(int.Parse(workout1));
                DBWorkouts second = DBManager.GetWorkoutByID(int.Parse(workout2));
                WorkOutModelItem row1 = new WorkOutModelItem(first);
                WorkOutModelItem row2 = new WorkOutModelItem(second);
                Workout1Title = row1.WorkoutName;
                Workout2Title = row2.WorkoutName;
                Workout1Distance = row1.Distance;
                Workout2Distance = row2.Distance;
                Workout1Duration = row1.DurationString;
                Workout2Duration = row2.DurationString;
                Workout1Calories = row1.Calorie;
                Workout2Calories = row2.Calorie;
                Workout1StartTime = row1.StartTime;
                Workout2StartTime = row2.StartTime;
                Workout1Date = row1.FormattedDateString;
                Workout2Date = row2.FormattedDateString;
                // Built separately from row1 and row2 because the graph needs the samples from the
                // FIT file and the totals do not.
                this.workout1 = LoadWorkout(first);
                this.workout2 = LoadWorkout(second);
                LoadGraph();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>A workout's totals and samples from its FIT file (the row alone when it can't be read).</summary>
        WorkOutModelItem LoadWorkout(DBWorkouts workout)
        {
            WorkOutModelItem item = new WorkOutModelItem(workout);
            // A workout without a file is not parsed and keeps only its summary.
            FitActivity activity = workout.WorkoutFile == null ? null : Mvx.Resolve<ITiFitParserService>().Parse(workout.WorkoutFile);
            // A file with no session adds no detail; the item then keeps only its summary.
            if (activity != null && activity.Sessions.Count > 0)
            {
                item.LoadDetail(activity);
            }
            return item;
        }

        public string DistanceTitle { get; set; }
        public string DurationTitle { get; set; }
        public string CaloriesTitle { get; set; }
        public string Workout1Title { get; set; } = "";
        public string Workout2Title { get; set; } = "";
        public string Workout1Distance { get; set; }
        public string Workout2Distance { get; set; }
        public string Workout1Duration { get; set; }
        public string Workout2Duration { get; set; }
        public string Workout1Calories { get; set; }
        public string Workout2Calories { get; set; }
        public string Workout1StartTime { get; set; }
        public string Workout2StartTime { get; set; }
        public string Workout1Date { get; set; }
        public string Workout2Date { get; set; }
        public List<string> XAxisPickerData { get; set; }
        public List<string> YAxisPickerData { get; set; }
        /// <summary>
        /// Set by the view's pickers and clamped in LoadGraph before use.
        /// </summary>
        public int XIndex { get; set; }
        public int YIndex { get; set; }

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

        public string CurrentXAxisTitle
        {
            get { return currentXAxisTitle; }
            set { SetProperty(ref currentXAxisTitle, value); }
        }

        public string CurrentYAxisTitle
        {
            get { return currentYAxisTitle; }
            set { SetProperty(ref currentYAxisTitle, value); }
        }

        public ICommand BackCommand { get { return new MvxCommand(() => ShowViewModel<WorkoutsViewModel>()); } }

        /// <summary>
        /// Redraws both workouts on the axes picked (XIndex: time, distance; YIndex: pace, speed,
        /// elevation) in the same PlotModel the view holds.
        /// </summary>
        public void LoadGraph()
        {
            // Guards against drawing before Init, or after Init failed to load both workouts.
            if (workout1 == null || workout2 == null)
            {
                return;
            }
            // Clamps both indexes into their lists before they pick titles or data. For example,
            // XIndex 5 becomes 1 and YIndex -1 becomes 0.
            XIndex = Math.Max(0, Math.Min(XIndex, XAxisPickerData.Count - 1));
            YIndex = Math.Max(0, Math.Min(YIndex, YAxisPickerData.Count - 1));
            CurrentXAxisTitle = XAxisPickerData[XIndex];
            CurrentYAxisTitle = YAxisPickerData[YIndex];
            // DrawChart's result tells the view whether there is data to show.
            IsDataAvailable = WorkOutModelItem.DrawChart(PlotModel, XIndex, YIndex, workout1, workout2);
            // The PlotModel instance did not change, so SetProperty would not notify; this forces
            // the view to redraw.
            RaisePropertyChanged(nameof(PlotModel));
        }
    }
}
