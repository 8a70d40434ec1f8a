/*
 * Lets the user pick two workouts of the same sport to compare. The constructor loads the listed
 * workouts, then sets Run as the chosen sport, which fills the list. Each sport flag's setter
 * calls SelectSport when it becomes 1. SelectSport rebuilds the list for that sport and clears the
 * other two flags. Each row's command keeps one left and one right choice. CompareWorkouts opens
 * the graph with the two chosen workouts' ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The compare sheet: two workouts of one sport, picked from a left and a right list.
    /// </summary>
    public class WorkoutsCompareViewModel : BaseViewModel
    {
        /// <summary>
        /// Sport flags as 1 for chosen and 0 for not; SelectSport keeps exactly one of them at 1.
        /// </summary>
        private int isRuntoRunSelected;
        private int isBikeToBikeSelected;
        private int isOtherToOtherSelected;
        private ObservableCollection<WorkOutModelItem> workoutsItemSource = new ObservableCollection<WorkOutModelItem>();
        /// <summary>
        /// Every workout loaded from the ids, whatever its sport; SelectSport filters this list.
        /// </summary>
        private List<DBWorkouts> workouts = new List<DBWorkouts>();

        /// <param name="workoutIds">Comma-separated DBWorkouts.LocalID of the listed workouts (WorkoutsViewModel).</param>
        public WorkoutsCompareViewModel(string workoutIds)
        {
            Title = AppResources.compare_title;
            compareTitle1 = AppResources.run_to_run;
            compareTitle2 = AppResources.bike_to_bike;
            compareTitle4 = AppResources.other_to_other;
            compareButtonTitle = AppResources.compare;
            CancelButtonTitle = AppResources.Cancel;
            try
            {
                // Ids are parsed in order and ids with no workout are skipped. A bad id throws,
                // stops the loop and is logged, and the workouts loaded so far are kept.
                foreach (string id in (workoutIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    DBWorkouts workout = DBManager.GetWorkoutByID(int.Parse(id));
                    if (workout != null)
                    {
                        this.workouts.Add(workout);
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            // The field starts at 0, so setting it to 1 changes it and calls SelectSport(Run),
            // which builds the first list.
            IsRuntoRunSelected = 1;
        }

        public string compareTitle1 { get; set; }
        public string compareTitle2 { get; set; }
        public string compareTitle4 { get; set; }
        public string compareButtonTitle { get; set; }
        public string CancelButtonTitle { get; set; }

        /// <summary>Choosing a sport (1) clears the other two and lists only that sport's workouts.</summary>
        public int IsRuntoRunSelected
        {
            get { return isRuntoRunSelected; }
            // SelectSport sets this flag to 1 again, but SetProperty returns false for an
            // unchanged value, so there is no recursion. The other flags are set to 0 and so never
            // call SelectSport.
            set { if (SetProperty(ref isRuntoRunSelected, value) && value == 1) { SelectSport(WorkoutProfile.Run); } }
        }

        public int IsBikeToBikeSelected
        {
            get { return isBikeToBikeSelected; }
            set { if (SetProperty(ref isBikeToBikeSelected, value) && value == 1) { SelectSport(WorkoutProfile.Bike); } }
        }

        public int IsOtherToOtherSelected
        {
            get { return isOtherToOtherSelected; }
            set { if (SetProperty(ref isOtherToOtherSelected, value) && value == 1) { SelectSport(WorkoutProfile.Other); } }
        }

        public ObservableCollection<WorkOutModelItem> WorkoutsItemSource
        {
            get { return workoutsItemSource; }
            set { SetProperty(ref workoutsItemSource, value); }
        }

        public ICommand CancelCommand { get { return new MvxCommand(() => ShowViewModel<WorkoutsViewModel>(new { DismissPopup = "true" })); } }
        public ICommand CompareCommand { get { return new MvxCommand(CompareWorkouts); } }

        void SelectSport(WorkoutProfile profile)
        {
            IsRuntoRunSelected = profile == WorkoutProfile.Run ? 1 : 0;
            IsBikeToBikeSelected = profile == WorkoutProfile.Bike ? 1 : 0;
            IsOtherToOtherSelected = profile == WorkoutProfile.Other ? 1 : 0;
            ObservableCollection<WorkOutModelItem> items = new ObservableCollection<WorkOutModelItem>();
            // Only workouts whose sport maps to the chosen profile are listed. Sports that map to
            // neither Run, Bike nor Other can never be listed.
            foreach (DBWorkouts workout in workouts.Where(w => WorkoutsViewModel.GetProfile(w.Sport) == profile))
            {
                WorkOutModelItem item = new WorkOutModelItem(workout);
                item.CellType = WorkOutCellType.Workout;
                // Every row shares the same handler, which receives the row that changed.
                item.WorkoutSelectionCommand = new MvxCommand<WorkOutModelItem>(WorkoutSelected);
                items.Add(item);
            }
            // A new collection replaces the list, so left and right choices from the previous
            // sport are dropped.
            WorkoutsItemSource = items;
        }

        /// <summary>Only one workout is chosen on each side: choosing one clears the rest of that side.</summary>
        void WorkoutSelected(WorkOutModelItem selected)
        {
            // Clears only the side or sides the selected row has set; a row that was just
            // unchecked clears nothing.
            foreach (WorkOutModelItem item in WorkoutsItemSource.Where(i => i != selected))
            {
                if (selected.IsLeftItemSelected)
                {
                    item.IsLeftItemSelected = false;
                }
                if (selected.IsRightItemSelected)
                {
                    item.IsRightItemSelected = false;
                }
            }
        }

        void CompareWorkouts()
        {
            // The first row checked on each side.
            WorkOutModelItem left = WorkoutsItemSource.FirstOrDefault(i => i.IsLeftItemSelected);
            WorkOutModelItem right = WorkoutsItemSource.FirstOrDefault(i => i.IsRightItemSelected);
            if (left == null || right == null)
            {
                // Asks for two workouts when either side has none chosen, and does not navigate.
                ToastMessage = AppResources.compare_select_two;
                return;
            }
            // The graph's Init parses these LocalID strings back into numbers.
            ShowViewModel<WorkoutsCompareGraphViewModel>(new { workout1 = left.Workout.LocalID.ToString(), workout2 = right.Workout.LocalID.ToString() });
        }
    }
}
