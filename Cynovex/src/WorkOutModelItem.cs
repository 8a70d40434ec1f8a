/*
 * Turns one DBWorkouts record into a list row whose display strings are all computed once in the
 * constructor, so later changes to the record or to the user's settings do not reach an existing
 * row. Units and time format come from the current user, resolved through Mvx at construction
 * time. The selection flags are change-notifying properties for the list views to bind to. Of
 * these, only IsWorkoutSelected also reports to the owning screen through the
 * WorkoutSelectionChanged callback.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.ViewModels.LaunchModels;
using Cynovex.DataAccessLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex
{
    /// <summary>
    /// One row of the workout lists (workouts screen, upload sheet, compare sheet): a DBWorkouts
    /// row as text in the user's units. The detail members of one workout live in the second
    /// part of this class.
    /// </summary>
    public partial class WorkOutModelItem : MvxNotifyPropertyChanged
    {
        private bool isSelected;
        private bool isWorkoutSelected;
        private bool isLeftItemSelected;
        private bool isRightItemSelected;
        private int isAlreadyUploaded;
        private string image;

        /// <summary>
        /// Leaves Workout and every text property null, so the caller must fill in whatever the row
        /// shows.
        /// </summary>
        public WorkOutModelItem()
        {
        }

        /// <summary>
        /// A row of a workout in the user's units (DBUsers.Units: Imperial shows miles, else km)
        /// and time format.
        /// </summary>
        public WorkOutModelItem(DBWorkouts workout)
        {
            Workout = workout;
            FileName = workout.FileName;
            WorkoutName = workout.WorkoutName;
            DateTime start = workout.StartTime.ToLocalTime();
            // If the database service is not registered or has no current user, user stays null
            // and both flags below fall back to miles and the 12-hour clock.
            DBUsers user = Mvx.CanResolve<IDBManagerService>() ? Mvx.Resolve<IDBManagerService>().GetCurrentUser() : null;
            bool imperial = user == null || user.Units == (int)UserInfo.Unit.Imperial;
            bool meridiem = user == null || user.TimeFormat == (int)UserInfo.TimeFormat.Meridiem;
            // Invariant culture keeps AM/PM and month names in English whatever the system locale;
            // a 14:05 start gives "02:05 PM" or "14:05".
            StartTime = start.ToString(meridiem ? "hh:mm tt" : "HH:mm", CultureInfo.InvariantCulture);
            FormattedDateString = start.ToString("ddd, MMM dd yyyy", CultureInfo.InvariantCulture);
            DateMonthString = start.ToString("MMM dd", CultureInfo.InvariantCulture);
            DateString = start.ToString("dddd, MMMM dd, yyyy", CultureInfo.InvariantCulture);
            // Seconds are rounded before formatting, and hours come from TotalHours so they don't
            // wrap at a day: 90061.4 s gives 90061 s, shown as "25:01:01".
            TimeSpan duration = TimeSpan.FromSeconds(Math.Round(workout.Duration));
            DurationString = string.Format("{0:00}:{1:00}:{2:00}", (int)duration.TotalHours, duration.Minutes, duration.Seconds);
            // Distance is stored in metres and shown with two decimals; 5000 m in metric gives
            // "5.00 km", while imperial divides by MetersPerMile.
            Distance = (imperial ? workout.Distance / MetersPerMile : workout.Distance / 1000.0).ToString("0.00", CultureInfo.InvariantCulture) + " " + (imperial ? AppResources.mi : AppResources.km);
            Calorie = Math.Round(workout.Calories).ToString(CultureInfo.InvariantCulture) + " " + AppResources.Kcalories;
            HeaderTitle = WorkoutName + "  " + FormattedDateString + "  " + StartTime;
            // The backing field is written directly, so no change notification fires while the row
            // is being built.
            isAlreadyUploaded = workout.IsSynced ? 1 : 0;
        }

        /// <summary>The workout this row shows (null for header rows).</summary>
        public DBWorkouts Workout { get; private set; }

        /// <summary>Called when the row's checkbox changes, so the screen can update its buttons.</summary>
        public Action<WorkOutModelItem> WorkoutSelectionChanged { get; set; }

        public int CellIndex { get; set; }
        public WorkOutCellType CellType { get; set; }
        public int HeaderType { get; set; }
        public string WorkoutName { get; set; }
        public string StartTime { get; set; }
        public string DurationString { get; set; }
        public string FormattedDateString { get; set; }
        public string Distance { get; set; }
        public string Calorie { get; set; }
        public string DateMonthString { get; set; }
        public string DateString { get; set; }
        public string FileName { get; set; }
        public string HeaderTitle { get; set; }
        public ICommand MoreCommand { get; set; }
        public ICommand WorkoutSelectionCommand { get; set; }

        public string Image
        {
            get { return image; }
            set { SetProperty(ref image, value); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }

        public bool IsWorkoutSelected
        {
            get { return isWorkoutSelected; }
            set
            {
                // SetProperty returns true only for a real change, so assigning the current value
                // again does not invoke the callback.
                if (SetProperty(ref isWorkoutSelected, value))
                {
                    WorkoutSelectionChanged?.Invoke(this);
                }
            }
        }

        /// <summary>1 when the workout is already on the cloud.</summary>
        public int IsAlreadyUploaded
        {
            get { return isAlreadyUploaded; }
            set { SetProperty(ref isAlreadyUploaded, value); }
        }

        public bool IsLeftItemSelected
        {
            get { return isLeftItemSelected; }
            set { SetProperty(ref isLeftItemSelected, value); }
        }

        public bool IsRightItemSelected
        {
            get { return isRightItemSelected; }
            set { SetProperty(ref isRightItemSelected, value); }
        }
    }
}
