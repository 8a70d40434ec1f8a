using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cynovex.Code.Model.BackgroundJobsLayer;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.ViewModels.HomeModels.Workouts;
using Cynovex.Utility.Messages;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The workouts screen: the selected watch's workouts (read from the watch and the cloud by
    /// ITIUnsyncedUploaderService), sorted and filtered, with the selection the upload, delete
    /// and compare sheets act on.
    /// </summary>
    public class WorkoutsViewModel : BaseViewModel
    {
        /// <summary>Orders of the sort picker, in the order of sortByPickerData.</summary>
        public const int SortNewest = 0, SortOldest = 1, SortDistance = 2, SortDuration = 3, SortCalories = 4, SortSport = 5;

        private MvxSubscriptionToken unitsToken;
        private MvxSubscriptionToken syncedToken;
        private MvxSubscriptionToken watchToken;
        private ObservableCollection<WorkOutModelItem> workoutsItemSourceMac = new ObservableCollection<WorkOutModelItem>();
        private int scrollTableToRowIndex;
        private string selectAllTitle = AppResources.select_all;
        private bool isAllWorkoutSelected;
        private int isSelectAllButtonEnable;
        private bool isUploadButtonEnable;
        private bool isFilterButtonEnable;
        private string noWorkouts = AppResources.loading;

        /// <summary>Index of the sort order in use, kept while the program runs.</summary>
        public static int WorkoutsSortIndex { get; set; }

        /// <summary>Sports the filter shows; null shows all.</summary>
        public static List<WorkoutProfile> ShownSports { get; set; }

        /// <summary>The workouts screen started last; the sheets act on its selection.</summary>
        public static WorkoutsViewModel Current { get; private set; }

        public ObservableCollection<WorkOutModelItem> WorkoutsItemSourceMac
        {
            get { return workoutsItemSourceMac; }
            set { SetProperty(ref workoutsItemSourceMac, value); }
        }

        public int ScrollTableToRowIndex
        {
            get { return scrollTableToRowIndex; }
            set { SetProperty(ref scrollTableToRowIndex, value); }
        }

        public string SelectAllTitle
        {
            get { return selectAllTitle; }
            set { SetProperty(ref selectAllTitle, value); }
        }

        public bool IsAllWorkoutSelected
        {
            get { return isAllWorkoutSelected; }
            set { SetProperty(ref isAllWorkoutSelected, value); }
        }

        /// <summary>1 when the list has rows (enables select all, sort and compare), else 0.</summary>
        public int IsSelectAllButtonEnable
        {
            get { return isSelectAllButtonEnable; }
            set { SetProperty(ref isSelectAllButtonEnable, value); }
        }

        /// <summary>Some workout is selected: upload and delete are enabled.</summary>
        public bool IsUploadButtonEnable
        {
            get { return isUploadButtonEnable; }
            set { SetProperty(ref isUploadButtonEnable, value); }
        }

        public bool IsFilterButtonEnable
        {
            get { return isFilterButtonEnable; }
            set { SetProperty(ref isFilterButtonEnable, value); }
        }

        public string NoWorkouts
        {
            get { return noWorkouts; }
            set { SetProperty(ref noWorkouts, value); }
        }

        public string Upload { get { return AppResources.upload; } }
        public string Compare { get { return AppResources.compare; } }
        public string Records { get { return AppResources.records; } }
        public string Delete { get { return AppResources.delete; } }
        public string Sort { get { return AppResources.sort; } }
        public string Filter { get { return AppResources.filter; } }
        public string TipUpload { get { return AppResources.tip_upload; } }
        public string TipCompare { get { return AppResources.tip_compare; } }
        public string TipRecords { get { return AppResources.tip_records; } }
        public string TipDelete { get { return AppResources.tip_delete; } }
        public string TipSort { get { return AppResources.tip_sort; } }
        public string TipFilter { get { return AppResources.tip_filter; } }

        public List<string> sortByPickerData
        {
            get { return new List<string> { AppResources.sort_newest, AppResources.sort_oldest, AppResources.sort_distance, AppResources.sort_duration, AppResources.sort_calories, AppResources.sort_sport }; }
        }

        public ICommand UploadWorkoutsCommand { get { return new MvxCommand(UploadWorkouts); } }
        public ICommand SelectAllWorkoutCommand { get { return new MvxCommand(SelectAllWorkouts); } }
        public ICommand WorkoutsFilterCommand { get { return new MvxCommand(() => ShowViewModel<WorkoutsFilterViewModel>(new { popup = "WorkoutsFilterView" })); } }
        public ICommand WorkoutsCompareCommand { get { return new MvxCommand(CompareWorkouts); } }
        public ICommand WorkoutRecordsCommand { get { return new MvxCommand(() => ShowViewModel<RecordsViewModel>()); } }
        public ICommand DeleteWorkoutCommand { get { return new MvxCommand(DeleteWorkouts); } }
        public ICommand SortWorkoutCommand { get { return new MvxCommand<int>(SortWorkouts); } }

        /// <summary>The workouts whose checkbox is on.</summary>
        public List<WorkOutModelItem> SelectedWorkouts
        {
            get { return WorkoutsItemSourceMac.Where(i => i.IsWorkoutSelected && i.Workout != null).ToList(); }
        }

        /// <summary>
        /// Shows the stored workouts, then reads the watch and the cloud; redraws on a change of
        /// units, at the end of each sync, and when a watch is plugged or unplugged (which syncs).
        /// </summary>
        public override void Start()
        {
            Current = this;
            IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();
            unitsToken = messenger.Subscribe<UnitsChangeMessage>(m => LoadWorkouts());
            syncedToken = messenger.Subscribe<WorkoutSyncedMessage>(m => LoadWorkouts());
            watchToken = messenger.Subscribe<RefreshWatchSelectViewMessage>(m => SyncWorkouts());
            LoadWorkouts();
            SyncWorkouts();
        }

        /// <summary>The watch the list is of: the selected one, else the connected one, else the user's first.</summary>
        public DBWatches GetWatch()
        {
            if (CurrentSelectedWatch != null)
            {
                return CurrentSelectedWatch;
            }
            PluggedInWatch connected = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
            DBWatches watch = connected == null ? null : DBManager.GetWatchByWatchID(connected.WatchUniquID);
            return watch ?? DBManager.GetWatches().FirstOrDefault();
        }

        /// <summary>
        /// Syncs in the background the listed watch and the connected one (when another); the list
        /// redraws as each ends. With no watch in the database (emptied), the account's watches
        /// are read from the server first, so their workouts come back from the cloud.
        /// </summary>
        public Task SyncWorkouts()
        {
            ITIUnsyncedUploaderService uploader = Mvx.Resolve<ITIUnsyncedUploaderService>();
            return Task.Run(async () =>
            {
                List<DBWatches> watches = new List<DBWatches>();
                try
                {
                    DBUsers user = DBManager.GetCurrentUser();
                    if (user != null && DBManager.GetWatches().Count == 0 && Mvx.Resolve<INetworkService>().IsNetworkAvailable())
                    {
                        await Mvx.Resolve<ITIJobManagerService>().ExecuteJobWithParm(typeof(TIWatchListJob), new Dictionary<string, string> { { "UserID", user.UserID } }).ConfigureAwait(false);
                    }
                    PluggedInWatch connected = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                    DBWatches connectedWatch = connected == null ? null : DBManager.GetWatchByWatchID(connected.WatchUniquID);
                    foreach (DBWatches item in new[] { GetWatch(), connectedWatch })
                    {
                        if (item != null && !watches.Any(w => w.LocalID == item.LocalID))
                        {
                            watches.Add(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                }
                foreach (DBWatches item in watches)
                {
                    await uploader.SyncAsync(item).ConfigureAwait(false);
                }
            });
        }

        /// <summary>The sport group of a FIT sport, as the filter names them.</summary>
        public static WorkoutProfile GetProfile(int sport)
        {
            switch (sport)
            {
                case FitSession.SportRunning:
                    return WorkoutProfile.Run;
                case FitSession.SportCycling:
                    return WorkoutProfile.Bike;
                case FitSession.SportSwimming:
                    return WorkoutProfile.Swim;
                case FitSession.SportMultisport:
                    return WorkoutProfile.Multisport;
                default:
                    return WorkoutProfile.Other;
            }
        }

        /// <summary>Orders workouts by a sort picker index.</summary>
        public static IEnumerable<DBWorkouts> SortWorkoutList(IEnumerable<DBWorkouts> workouts, int sortIndex)
        {
            switch (sortIndex)
            {
                case SortOldest:
                    return workouts.OrderBy(w => w.StartTime);
                case SortDistance:
                    return workouts.OrderByDescending(w => w.Distance).ThenByDescending(w => w.StartTime);
                case SortDuration:
                    return workouts.OrderByDescending(w => w.Duration).ThenByDescending(w => w.StartTime);
                case SortCalories:
                    return workouts.OrderByDescending(w => w.Calories).ThenByDescending(w => w.StartTime);
                case SortSport:
                    return workouts.OrderBy(w => GetProfile(w.Sport)).ThenByDescending(w => w.StartTime);
                default:
                    return workouts.OrderByDescending(w => w.StartTime);
            }
        }

        /// <summary>
        /// Rebuilds the rows from the database in the sort order and filter in use, keeping the
        /// selection of workouts still listed.
        /// </summary>
        public void LoadWorkouts()
        {
            try
            {
                HashSet<int> selected = new HashSet<int>(SelectedWorkouts.Select(i => i.Workout.LocalID));
                DBWatches watch = GetWatch();
                List<DBWorkouts> all = watch == null ? new List<DBWorkouts>() : DBManager.GetWorkouts(watch.LocalID);
                IEnumerable<DBWorkouts> shown = all.Where(w => ShownSports == null || ShownSports.Contains(GetProfile(w.Sport)));
                ObservableCollection<WorkOutModelItem> items = new ObservableCollection<WorkOutModelItem>();
                foreach (DBWorkouts workout in SortWorkoutList(shown, WorkoutsSortIndex))
                {
                    WorkOutModelItem item = new WorkOutModelItem(workout);
                    item.CellType = WorkOutCellType.Workout;
                    item.IsWorkoutSelected = selected.Contains(workout.LocalID);
                    item.WorkoutSelectionChanged = i => UpdateSelection();
                    item.MoreCommand = new MvxCommand<WorkOutModelItem>(ShowWorkout);
                    items.Add(item);
                }
                WorkoutsItemSourceMac = items;
                NoWorkouts = AppResources.no_workouts;
                IsFilterButtonEnable = all.Count > 0;
                IsSelectAllButtonEnable = items.Count > 0 ? 1 : 0;
                UpdateSelection();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public void DeselectAllWorkouts()
        {
            foreach (WorkOutModelItem item in WorkoutsItemSourceMac)
            {
                item.IsWorkoutSelected = false;
            }
            UpdateSelection();
        }

        void UpdateSelection()
        {
            int count = WorkoutsItemSourceMac.Count(i => i.IsWorkoutSelected);
            IsUploadButtonEnable = count > 0;
            IsAllWorkoutSelected = count > 0 && count == WorkoutsItemSourceMac.Count;
        }

        /// <summary>Selects every row, or clears them all when all were selected.</summary>
        void SelectAllWorkouts()
        {
            bool select = WorkoutsItemSourceMac.Any(i => !i.IsWorkoutSelected);
            foreach (WorkOutModelItem item in WorkoutsItemSourceMac)
            {
                item.IsWorkoutSelected = select;
            }
            UpdateSelection();
            RaisePropertyChanged(nameof(IsAllWorkoutSelected));
        }

        void SortWorkouts(int index)
        {
            WorkoutsSortIndex = index;
            LoadWorkouts();
        }

        void ShowWorkout(WorkOutModelItem item)
        {
            if (item?.Workout != null)
            {
                ShowViewModel<WorkoutsShareViewModel>(new { workoutId = item.Workout.LocalID.ToString() });
            }
        }

        void UploadWorkouts()
        {
            List<WorkOutModelItem> selected = SelectedWorkouts;
            if (selected.Count > 0)
            {
                ShowViewModel<WorkoutUploadViewModel>(new { popup = "WorkoutUploadView", Name = string.Join(",", selected.Select(i => i.Workout.LocalID)) });
            }
        }

        /// <summary>
        /// The delete sheet offers the watch when the listed watch is the connected one, and the
        /// cloud when a selected workout is uploaded.
        /// </summary>
        void DeleteWorkouts()
        {
            List<WorkOutModelItem> selected = SelectedWorkouts;
            if (selected.Count == 0)
            {
                return;
            }
            PluggedInWatch connected = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
            DBWatches watch = GetWatch();
            int onWatch = connected != null && watch != null && connected.WatchUniquID == watch.WatchUniqueId ? 1 : 0;
            int onCloud = selected.Any(i => i.Workout.IsSynced) ? 1 : 0;
            ShowViewModel<WorkoutsDeleteViewModel>(new { popup = "WorkoutsDeleteView", DeleteFromWatchVisible = onWatch, DeleteFromCloudVisible = onCloud });
        }

        /// <summary>The compare sheet gets the listed workouts as comma-separated DBWorkouts.LocalID.</summary>
        void CompareWorkouts()
        {
            ShowViewModel<WorkoutsCompareViewModel>(new { popup = "WorkoutsCompareView", DataSource = string.Join(",", WorkoutsItemSourceMac.Where(i => i.Workout != null).Select(i => i.Workout.LocalID)) });
        }
    }
}
