using System.Collections.ObjectModel;

namespace Cynovex
{
    /// <summary>
    /// The detail of one workout (or one leg of a multisport workout) that the review screen and
    /// its segment views show.
    /// </summary>
    public partial class WorkOutModelItem
    {
        public string RecordsJson { get; set; }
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
    }
}
