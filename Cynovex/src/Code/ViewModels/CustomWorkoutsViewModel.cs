using System.Collections.ObjectModel;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The custom (interval) workout of one workout profile as the watch holds it: one row per
    /// segment that is on, with its target (time or distance) and, for the two middle segments,
    /// how often they repeat.
    /// </summary>
    public class CustomWorkoutsViewModel : WorkoutSettingsViewModel
    {
        private ObservableCollection<CustomWorkoutsModelItem> customWorkoutsItemSource = new ObservableCollection<CustomWorkoutsModelItem>();

        public ObservableCollection<CustomWorkoutsModelItem> CustomWorkoutsItemSource
        {
            get { return customWorkoutsItemSource; }
            set { SetProperty(ref customWorkoutsItemSource, value); }
        }

        protected override void Load()
        {
            var s = Settings;
            var p = WorkoutProfile;
            var names = new[] { AppResources.warmup, AppResources.segment_1, AppResources.segment_2, AppResources.Cooldown };
            string repeat = AppResources.Repeat + " " + s.Get_settings_workoutProfiles_interval_reptitions(p);
            var items = new ObservableCollection<CustomWorkoutsModelItem>();
            for (var segment = IntervalSegment.Warmup; segment <= IntervalSegment.Cooldown; segment++)
            {
                var mode = s.Get_settings_workoutProfiles_interval_segments_flags(p, segment);
                if (mode != IntervalSegmentMode.Time && mode != IntervalSegmentMode.Distance)
                {
                    continue;
                }
                bool byTime = mode == IntervalSegmentMode.Time;
                var time = SplitTime(s.Get_settings_workoutProfiles_interval_segments_time(p, segment));
                items.Add(new CustomWorkoutsModelItem
                {
                    Title = names[(int)segment],
                    Target = byTime ? AppResources.time : AppResources.distance,
                    Mile = byTime ? string.Join(":", time) : FormatDistance(s.Get_settings_workoutProfiles_interval_segments_distance(p, segment), MetricDistance) + " " + DistanceUnitsLabel,
                    Repeat = segment == IntervalSegment.Segment1 || segment == IntervalSegment.Segment2 ? repeat : ""
                });
            }
            CustomWorkoutsItemSource = items;
        }
    }
}
