/*
 * Holds five sport check boxes and an all box for the filter popup, seeded from
 * WorkoutsViewModel.ShownSports when the view model is built. Each sport setter funnels into
 * SportChanged, which keeps the all box and the filter's enabled state in step, while the all
 * setter writes every sport field at once. ApplyFilter turns the checked boxes back into
 * ShownSports, reloads the open workouts list and closes the popup; cancelling closes it without
 * touching ShownSports.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The filter sheet: which sports the workouts screen lists (WorkoutsViewModel.ShownSports).
    /// "Show all" checks or clears every sport; the filter needs at least one sport.
    /// </summary>
    public class WorkoutsFilterViewModel : BaseViewModel
    {
        private bool isRunSelected;
        private bool isBikeSelected;
        private bool isSwimSelected;
        private bool isOtherSelected;
        private bool isMultiSelected;
        private bool isAllSelected;

        public WorkoutsFilterViewModel()
        {
            Title = AppResources.filter_title;
            // A null list stands for no filter, so every box starts checked; ApplyFilter stores
            // null when all five sports are chosen.
            List<WorkoutProfile> shown = WorkoutsViewModel.ShownSports;
            isRunSelected = shown == null || shown.Contains(WorkoutProfile.Run);
            isBikeSelected = shown == null || shown.Contains(WorkoutProfile.Bike);
            isSwimSelected = shown == null || shown.Contains(WorkoutProfile.Swim);
            isOtherSelected = shown == null || shown.Contains(WorkoutProfile.Other);
            isMultiSelected = shown == null || shown.Contains(WorkoutProfile.Multisport);
            isAllSelected = isRunSelected && isBikeSelected && isSwimSelected && isOtherSelected && isMultiSelected;
        }

        public bool IsRunSelected
        {
            get { return isRunSelected; }
            // SetProperty returns true only when the value changes, so setting the same value
            // again neither notifies nor runs SportChanged.
            set { if (SetProperty(ref isRunSelected, value)) SportChanged(); }
        }

        public bool IsBikeSelected
        {
            get { return isBikeSelected; }
            set { if (SetProperty(ref isBikeSelected, value)) SportChanged(); }
        }

        public bool IsSwimSelected
        {
            get { return isSwimSelected; }
            set { if (SetProperty(ref isSwimSelected, value)) SportChanged(); }
        }

        public bool IsOtherSelected
        {
            get { return isOtherSelected; }
            set { if (SetProperty(ref isOtherSelected, value)) SportChanged(); }
        }

        public bool IsMultiSelected
        {
            get { return isMultiSelected; }
            set { if (SetProperty(ref isMultiSelected, value)) SportChanged(); }
        }

        public bool IsAllSelected
        {
            get { return isAllSelected; }
            set
            {
                if (SetProperty(ref isAllSelected, value))
                {
                    // The fields are written directly rather than through the sport setters, so
                    // SportChanged does not run five times and recompute the all box midway; each
                    // change is then announced by hand. Clearing the all box leaves no sport
                    // checked, which turns IsFilterEnabled off.
                    isRunSelected = isBikeSelected = isSwimSelected = isOtherSelected = isMultiSelected = value;
                    RaisePropertyChanged(nameof(IsRunSelected));
                    RaisePropertyChanged(nameof(IsBikeSelected));
                    RaisePropertyChanged(nameof(IsSwimSelected));
                    RaisePropertyChanged(nameof(IsOtherSelected));
                    RaisePropertyChanged(nameof(IsMultiSelected));
                    RaisePropertyChanged(nameof(IsFilterEnabled));
                }
            }
        }

        public bool IsFilterEnabled
        {
            get { return isRunSelected || isBikeSelected || isSwimSelected || isOtherSelected || isMultiSelected; }
        }

        /// <summary>
        /// The can-execute check reads IsFilterEnabled, so the command cannot run with every sport
        /// cleared.
        /// </summary>
        public ICommand FilterCommand { get { return new MvxCommand(ApplyFilter, () => IsFilterEnabled); } }
        public ICommand CancelCommand { get { return new MvxCommand(() => ShowViewModel<WorkoutsViewModel>(new { DismissPopup = "true" })); } }

        void SportChanged()
        {
            // For example, unchecking Bike while every box is checked gives all false, so the all
            // box clears; the field is set directly because going through its setter would clear
            // every other sport too.
            bool all = isRunSelected && isBikeSelected && isSwimSelected && isOtherSelected && isMultiSelected;
            if (all != isAllSelected)
            {
                isAllSelected = all;
                RaisePropertyChanged(nameof(IsAllSelected));
            }
            // Raised on every change, because checking or clearing a single sport can be what
            // takes the selection to or from none.
            RaisePropertyChanged(nameof(IsFilterEnabled));
        }

        /// <summary>Sets the sports to show and redraws the workouts screen.</summary>
        void ApplyFilter()
        {
            List<WorkoutProfile> shown = new List<WorkoutProfile>();
            if (isRunSelected) shown.Add(WorkoutProfile.Run);
            if (isBikeSelected) shown.Add(WorkoutProfile.Bike);
            if (isSwimSelected) shown.Add(WorkoutProfile.Swim);
            if (isOtherSelected) shown.Add(WorkoutProfile.Other);
            if (isMultiSelected) shown.Add(WorkoutProfile.Multisport);
            // With no sport checked nothing is stored and the popup stays open; the command's
            // can-execute check already blocks this case.
            if (shown.Count == 0)
            {
                return;
            }
            // All five chosen is stored as null, the same no-filter value the constructor reads;
            // Run and Swim checked, for example, stores a two-item list.
            WorkoutsViewModel.ShownSports = shown.Count == 5 ? null : shown;
            // With no Current instance the reload is skipped and only ShownSports changes.
            WorkoutsViewModel.Current?.LoadWorkouts();
            ShowViewModel<WorkoutsViewModel>(new { DismissPopup = "true" });
        }
    }
}
