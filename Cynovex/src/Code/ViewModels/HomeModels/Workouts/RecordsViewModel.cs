/*
 * Shows the connected watch's personal records as three lists: run bests, bike bests and distance
 * totals. LoadRecords copies the records file from the watch's SYSTEM folder and has
 * IRecordsFileManager parse the local copy. It then builds fresh collections from its getters and
 * raises change notices for them. Record turns a getter's time and date into a row, swapping in
 * the no-record text for unset entries. Start sets the title and triggers the load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows.Input;
using Cynovex.Code.DataModels;
using Cynovex.Code.Model.ServiceAccessLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels.HomeModels.Workouts
{
    /// <summary>
    /// The watch's personal records: run, bike and totals.
    /// </summary>
    public class RecordsViewModel : BaseViewModel
    {
        /// <summary>
        /// Read from the watch's SYSTEM folder and then parsed from the same name in the local MTP
        /// directory.
        /// </summary>
        public const string RecordsFileName = "RECORDS.BIN";

        /// <summary>
        /// Start empty so bindings have a collection before LoadRecords replaces them.
        /// </summary>
        public IEnumerable<RecordsModelItem> RunRecordsItemSource { get; set; } = new ObservableCollection<RecordsModelItem>();
        public IEnumerable<RecordsModelItem> BikeRecordsItemSource { get; set; } = new ObservableCollection<RecordsModelItem>();
        public IEnumerable<RecordsModelItem> TotalRecordsItemSource { get; set; } = new ObservableCollection<RecordsModelItem>();

        public ICommand BackCommand { get { return new MvxCommand(() => ShowViewModel<WorkoutsViewModel>()); } }

        public override void Start()
        {
            Title = AppResources.records;
            LoadRecords();
        }

        /// <summary>
        /// Reads the records file of the connected watch (SYSTEM/RECORDS.BIN) and lists each best
        /// with its date; distances in the watch's distance unit, as RecordsFileManager formats them.
        /// </summary>
        public void LoadRecords()
        {
            try
            {
                IFileManager fileManager = Mvx.Resolve<IFileManager>();
                IRecordsFileManager records = Mvx.Resolve<IRecordsFileManager>();
                // Evaluated in order and short-circuited: no watch skips the read, a null read
                // skips parsing, and a parse result other than 0 counts as failure; all three show
                // the same not-connected alert.
                if (Mvx.Resolve<IDeviceManagerService>().GetWatchConnected() == null || fileManager.ReadFileFromMTP(WatchFolders.SYSTEM, RecordsFileName) == null
                    || records.ReadRecordsFromFile(Path.Combine(fileManager.MTPDirectory(), RecordsFileName)) != 0)
                {
                    ShowAlert(AppResources.watch_not_connected);
                    return;
                }
                // Standard units label distances in miles, anything else in kilometres.
                string units = Mvx.Resolve<ISettingsFileManager>().Get_settings_globalflags_distanceunits() == (int)SystemUnits.SYSTEM_UNITS_STANDARD ? AppResources.mi : AppResources.km;
                RunRecordsItemSource = new ObservableCollection<RecordsModelItem>
                {
                    Record(AppResources.best_mile, records.GetRunBestMileTime(), records.GetRunBestMileDate()),
                    Record(AppResources.best_km, records.GetBestKMTime(), records.GetBestKMDate()),
                    Record(AppResources.best_5k, records.GetBest5KTime(), records.GetBest5KDate()),
                    Record(AppResources.best_10k, records.GetBest10KTime(), records.GetBest10KDate()),
                    Record(AppResources.best_half_marathon, records.GetBestHalfMarathonTime(), records.GetBestHalfMarathonDate()),
                    Record(AppResources.best_marathon, records.GetBestMarathonTime(), records.GetBestMarathonDate()),
                    Record(AppResources.farthest_run, records.GetFarthestRunDuration() + " " + units, records.GetFarthestRunDate())
                };
                BikeRecordsItemSource = new ObservableCollection<RecordsModelItem>
                {
                    Record(AppResources.best_mile, records.GetBikeBestMileTime(), records.GetBikeBestMileDate()),
                    Record(AppResources.best_km, records.GetBikeBestKMTime(), records.GetBikeBestKMDate()),
                    Record(AppResources.farthest_ride, records.GetFarthestBikeDuration() + " " + units, records.GetFarthestBikeDate())
                };
                // Totals are built without Record, so they never show the no-record text and carry
                // an empty date line.
                TotalRecordsItemSource = new ObservableCollection<RecordsModelItem>
                {
                    new RecordsModelItem { Title = AppResources.run_distance, SubTitle = records.GetRunDistance() + " " + units, SubTitle1 = "" },
                    new RecordsModelItem { Title = AppResources.bike_distance, SubTitle = records.GetBikeDistance() + " " + units, SubTitle1 = "" },
                    new RecordsModelItem { Title = AppResources.overall_distance, SubTitle = records.OverallDistance() + " " + units, SubTitle1 = "" }
                };
                // These properties have plain setters, so the new collections reach the view only
                // through these explicit notices.
                RaisePropertyChanged(nameof(RunRecordsItemSource));
                RaisePropertyChanged(nameof(BikeRecordsItemSource));
                RaisePropertyChanged(nameof(TotalRecordsItemSource));
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>A record the watch has not set yet (its date is 1900-01-01) shows "--" and no date.</summary>
        static RecordsModelItem Record(string title, string value, DateTime date)
        {
            // A date whose year is 1900 or earlier is treated as unset; such a row shows no_record
            // and an empty date line instead of the value.
            bool none = date.Year <= 1900;
            // Dates use the invariant culture, so month abbreviations do not follow the user's
            // language.
            return new RecordsModelItem
            {
                Title = title,
                SubTitle = none ? AppResources.no_record : value,
                SubTitle1 = none ? "" : date.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture)
            };
        }
    }
}
