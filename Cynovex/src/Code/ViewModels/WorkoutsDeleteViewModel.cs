using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynovex.Code.Model.BackgroundJobsLayer;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.Model.ServiceAccessLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The delete sheet for the workouts selected on the workouts screen: from the watch (its files
    /// go from the watch) and/or from the cloud, as the checkboxes say. A workout left nowhere else
    /// goes from the list; one still on the cloud stays listed; one removed only from the cloud
    /// stays listed as not uploaded and is not uploaded again by itself.
    /// </summary>
    public class WorkoutsDeleteViewModel : BaseViewModel
    {
        private bool deleteFromWatchSelected;
        private bool deleteFromCloudSelected;

        /// <param name="deleteFromWatch">1 shows the watch checkbox (the listed watch is connected).</param>
        /// <param name="deleteFromCloud">1 shows the cloud checkbox (a selected workout is uploaded).</param>
        public WorkoutsDeleteViewModel(int deleteFromWatch, int deleteFromCloud)
        {
            Title = AppResources.delete_title;
            WatchConnected = deleteFromWatch;
            DeleteFromCloudEnabled = deleteFromCloud;
            deleteFromWatchSelected = deleteFromWatch == 1;
            deleteFromCloudSelected = deleteFromCloud == 1;
        }

        public string SubTitle { get { return AppResources.delete_subtitle; } }
        public string DeleteFromWatchTitle { get { return AppResources.delete_from_watch; } }
        public int WatchConnected { get; private set; }
        public int DeleteFromCloudEnabled { get; private set; }

        public bool DeleteFromWatchSelected
        {
            get { return deleteFromWatchSelected; }
            set { SetProperty(ref deleteFromWatchSelected, value); }
        }

        public bool DeleteFromCloudSelected
        {
            get { return deleteFromCloudSelected; }
            set { SetProperty(ref deleteFromCloudSelected, value); }
        }

        public ICommand DeleteCommand { get { return new MvxCommand(() => DeleteAsync()); } }
        public ICommand CancelCommand { get { return new MvxCommand(() => ShowViewModel<WorkoutsViewModel>(new { DismissPopup = "true" })); } }

        /// <summary>Deletes the selected workouts where checked; false when a delete failed.</summary>
        public async Task<bool> DeleteAsync()
        {
            WorkoutsViewModel workoutsViewModel = WorkoutsViewModel.Current;
            List<WorkOutModelItem> selected = workoutsViewModel == null ? new List<WorkOutModelItem>() : workoutsViewModel.SelectedWorkouts;
            bool fromWatch = WatchConnected == 1 && DeleteFromWatchSelected;
            bool fromCloud = DeleteFromCloudEnabled == 1 && DeleteFromCloudSelected;
            if (selected.Count == 0 || (!fromWatch && !fromCloud))
            {
                ShowViewModel<WorkoutsViewModel>(new { DismissPopup = "true" });
                return false;
            }
            if (fromCloud && !Mvx.Resolve<INetworkService>().IsNetworkAvailable())
            {
                ToastMessage = AppResources.No_internet;
                return false;
            }
            bool success = true;
            IsBusy = true;
            try
            {
                if (fromWatch)
                {
                    string names = "";
                    foreach (WorkOutModelItem item in selected)
                    {
                        names += item.Workout.FileName + ",";
                    }
                    success = Mvx.Resolve<IFileManager>().DeleteWorkoutFilesFromWatch(names);
                }
                HashSet<string> onWatch = new HashSet<string>();
                if (WatchConnected == 1)
                {
                    foreach (FitFile file in Mvx.Resolve<IFileManager>().GetFitFiles())
                    {
                        onWatch.Add(file.FileName);
                    }
                }
                ITIUnsyncedUploaderService uploader = Mvx.Resolve<ITIUnsyncedUploaderService>();
                foreach (WorkOutModelItem item in selected)
                {
                    DBWorkouts workout = item.Workout;
                    if (fromCloud && workout.IsSynced && !await uploader.DeleteCloudWorkoutAsync(workout).ConfigureAwait(false))
                    {
                        success = false;
                    }
                    if (!workout.IsSynced && !onWatch.Contains(workout.FileName))
                    {
                        DBManager.DeleteWorkout(workout);
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
            workoutsViewModel?.LoadWorkouts();
            if (success)
            {
                ShowViewModel<WorkoutsViewModel>(new { DismissPopup = "true" });
            }
            else
            {
                ToastMessage = AppResources.delete_failed;
            }
            return success;
        }
    }
}
