/*
 * Shows the workouts chosen for upload as checkable rows, sends the checked ones one at a time,
 * and reports the result. The constructor resolves the watch once and builds the rows. The rows
 * are that watch's workouts whose LocalID is in the comma-separated list. UploadAsync then shows a
 * progress popup. Between workouts it checks UploadSucessViewModel.CancelRequested, which is
 * shared and static. It publishes a WorkoutSyncedMessage with the overall result and, unless
 * cancelled, opens the result popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynovex.Code.Model.BackgroundJobsLayer;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The upload sheet: one row a selected workout. A workout not on the cloud yet is checked and
    /// locked; one already uploaded shows so and can be checked to send it again. Upload shows the
    /// progress sheet, sends the checked workouts and ends with the result sheet.
    /// </summary>
    public class WorkoutUploadViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved once in the constructor and used both for each upload call and for the id in
        /// the synced message.
        /// </summary>
        private readonly DBWatches watch;

        /// <param name="workoutIds">Comma-separated DBWorkouts.LocalID of the selected workouts.</param>
        public WorkoutUploadViewModel(string workoutIds)
        {
            Title = AppResources.upload_title;
            WorkoutsUploadItemSource = new ObservableCollection<WorkOutModelItem>();
            try
            {
                // Takes the watch from the current workouts list when one exists, and otherwise
                // the selected watch.
                watch = WorkoutsViewModel.Current?.GetWatch() ?? CurrentSelectedWatch;
                // The ids are compared as strings, so duplicates collapse and empty entries are
                // dropped. For example, "3,,7,3" gives {"3","7"}.
                HashSet<string> ids = new HashSet<string>((workoutIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                // With no watch there are no rows, and UploadAsync then has nothing checked.
                List<DBWorkouts> workouts = watch == null ? new List<DBWorkouts>() : DBManager.GetWorkouts(watch.LocalID);
                // Rows follow the order of the database list, not the order of the ids. Ids of
                // workouts from another watch match nothing.
                foreach (DBWorkouts workout in workouts.Where(w => ids.Contains(w.LocalID.ToString())))
                {
                    WorkOutModelItem item = new WorkOutModelItem(workout);
                    item.CellType = WorkOutCellType.Upload;
                    // Workouts not yet synced start checked, and ones already uploaded start
                    // unchecked.
                    item.IsWorkoutSelected = !workout.IsSynced;
                    WorkoutsUploadItemSource.Add(item);
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, and the rows added before it stay in the list.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public string cancelButtonTitle { get { return AppResources.Cancel; } }
        public string uploadButtonTitle { get { return AppResources.upload; } }

        public ObservableCollection<WorkOutModelItem> WorkoutsUploadItemSource { get; private set; }

        public ICommand cancelCommand { get { return new MvxCommand(() => ShowViewModel<WorkoutsViewModel>(new { DismissPopup = "true" })); } }

        /// <summary>
        /// The task is started and its result is not used; UploadAsync reports through the popups,
        /// the toast and the message.
        /// </summary>
        public IMvxCommand uploadCommand { get { return new MvxCommand(() => UploadAsync()); } }

        /// <summary>
        /// Sends the checked workouts one by one; false when one failed, there is no network or
        /// nothing is checked.
        /// </summary>
        public async Task<bool> UploadAsync()
        {
            // A snapshot of the checked rows taken before anything is sent, so checking or
            // unchecking during the upload does not change what is sent.
            List<WorkOutModelItem> checkedItems = WorkoutsUploadItemSource.Where(i => i.IsWorkoutSelected).ToList();
            if (checkedItems.Count == 0)
            {
                // With nothing checked the sheet closes and nothing is sent or published.
                ShowViewModel<WorkoutsViewModel>(new { DismissPopup = "true" });
                return false;
            }
            if (!Mvx.Resolve<INetworkService>().IsNetworkAvailable())
            {
                ToastMessage = AppResources.No_internet;
                return false;
            }
            // Reset before the progress popup opens, so a cancel left over from an earlier upload
            // does not stop this one.
            UploadSucessViewModel.CancelRequested = false;
            ShowViewModel<UploadSucessViewModel>(new { popup = "UploadSucess", ViewTitle = AppResources.uploading_workouts });
            bool success = true;
            ITIUnsyncedUploaderService uploader = Mvx.Resolve<ITIUnsyncedUploaderService>();
            foreach (WorkOutModelItem item in checkedItems)
            {
                // Checked only between workouts, so a cancel takes effect after the current upload
                // returns.
                if (UploadSucessViewModel.CancelRequested)
                {
                    break;
                }
                try
                {
                    if (await uploader.UploadWorkoutAsync(watch, item.Workout).ConfigureAwait(false))
                    {
                        // Marks the row as uploaded. A failed or thrown upload leaves the row as
                        // it was and only clears success.
                        item.IsAlreadyUploaded = 1;
                    }
                    else
                    {
                        success = false;
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                }
            }
            // Published whether the upload was cancelled or failed. success stays true if every
            // upload attempted before a cancel worked. Without a watch the id is empty.
            Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new WorkoutSyncedMessage(this, success, watch?.WatchUniqueId ?? ""));
            if (!UploadSucessViewModel.CancelRequested)
            {
                // The result popup gets the name of the resource string, not its text. A cancelled
                // upload gets no result popup.
                ShowViewModel<WorkoutUploadViewModel>(new { popup = "WorkoutUploadSuccess", ViewTitle = success ? nameof(AppResources.upload_success) : nameof(AppResources.upload_failed) });
            }
            return success;
        }
    }
}
