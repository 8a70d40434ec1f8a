/*
 * Edits the interval workout of one workout profile in the shared settings image. Load reads each
 * segment's mode, time and distance and the repetition count into text fields and picker indexes.
 * Save sends the four times and two distances, in order, through the base class's SaveTime and
 * SaveDistance, and then checks and writes the repetition count. A picker change writes that
 * segment's mode at once. Both Save and a picker change finish with Load, so every field shows the
 * stored values again, and unsaved edits in other fields are replaced.
 */
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings
{
    /// <summary>
    /// Interval workout of one workout profile: warm-up and cool-down (off or by time), two
    /// segments (off, by time or by distance) and how often the segments repeat. A picker's index
    /// is the segment's IntervalSegmentMode.
    /// </summary>
    public class IntervalsViewModel : WorkoutSettingsViewModel
    {
        /// <summary>
        /// The highest repetition count Save accepts; the lowest is 1.
        /// </summary>
        public const int MaxRepetitions = 99;

        private string warmupHours, warmupMinutes, warmupSeconds, cooldownHours, cooldownMinutes, cooldownSeconds;
        private string segment1Hours, segment1Minutes, segment1Seconds, segment1Distance;
        private string segment2Hours, segment2Minutes, segment2Seconds, segment2Distance;
        private string noOfRepetitions, distanceUnits;
        private bool isWarmupEnable, isCooldownEnable;
        private int warmupSelectedIndex, segment1SelectedIndex, segment2SelectedIndex, cooldownSelectedIndex;

        public IMvxCommand SaveCommand
        {
            get { return new MvxCommand(Save); }
        }

        public IEnumerable<string> WarmupPickerData
        {
            get { return new[] { AppResources.off, AppResources.time }; }
        }

        /// <summary>
        /// Warm-up and cool-down offer the same two choices, off and time, so they share one list.
        /// </summary>
        public IEnumerable<string> CooldownPickerData
        {
            get { return WarmupPickerData; }
        }

        /// <summary>
        /// Its order (off, time, distance) matches IntervalSegmentMode, because a selected index is
        /// cast straight to that mode.
        /// </summary>
        public IEnumerable<string> Segment1PickerData
        {
            get { return new[] { AppResources.off, AppResources.time, AppResources.distance }; }
        }

        public string WarmupHours { get { return warmupHours; } set { SetProperty(ref warmupHours, value); } }
        public string WarmupMinutes { get { return warmupMinutes; } set { SetProperty(ref warmupMinutes, value); } }
        public string WarmupSeconds { get { return warmupSeconds; } set { SetProperty(ref warmupSeconds, value); } }
        public string CooldownHours { get { return cooldownHours; } set { SetProperty(ref cooldownHours, value); } }
        public string CooldownMinutes { get { return cooldownMinutes; } set { SetProperty(ref cooldownMinutes, value); } }
        public string CooldownSeconds { get { return cooldownSeconds; } set { SetProperty(ref cooldownSeconds, value); } }
        public string Segment1Hours { get { return segment1Hours; } set { SetProperty(ref segment1Hours, value); } }
        public string Segment1Minutes { get { return segment1Minutes; } set { SetProperty(ref segment1Minutes, value); } }
        public string Segment1Seconds { get { return segment1Seconds; } set { SetProperty(ref segment1Seconds, value); } }
        public string Segment1Distance { get { return segment1Distance; } set { SetProperty(ref segment1Distance, value); } }
        public string Segment2Hours { get { return segment2Hours; } set { SetProperty(ref segment2Hours, value); } }
        public string Segment2Minutes { get { return segment2Minutes; } set { SetProperty(ref segment2Minutes, value); } }
        public string Segment2Seconds { get { return segment2Seconds; } set { SetProperty(ref segment2Seconds, value); } }
        public string Segment2Distance { get { return segment2Distance; } set { SetProperty(ref segment2Distance, value); } }
        public string NoOfRepetitions { get { return noOfRepetitions; } set { SetProperty(ref noOfRepetitions, value); } }
        public string DistanceUnits { get { return distanceUnits; } set { SetProperty(ref distanceUnits, value); } }
        public bool IsWarmupEnable { get { return isWarmupEnable; } set { SetProperty(ref isWarmupEnable, value); } }
        public bool IsCooldownEnable { get { return isCooldownEnable; } set { SetProperty(ref isCooldownEnable, value); } }
        public int WarmupSelectedIndex { get { return warmupSelectedIndex; } set { SetProperty(ref warmupSelectedIndex, value); } }
        public int Segment1SelectedIndex { get { return segment1SelectedIndex; } set { SetProperty(ref segment1SelectedIndex, value); } }
        public int Segment2SelectedIndex { get { return segment2SelectedIndex; } set { SetProperty(ref segment2SelectedIndex, value); } }
        public int CooldownSelectedIndex { get { return cooldownSelectedIndex; } set { SetProperty(ref cooldownSelectedIndex, value); } }

        protected override void Load()
        {
            var s = Settings;
            var p = WorkoutProfile;
            bool metric = MetricDistance;
            Title = ProfileName + " - " + AppResources.intervals;
            DistanceUnits = DistanceUnitsLabel;
            // Warm-up and cool-down have only off or time, so any stored mode other than Off shows
            // as time.
            WarmupSelectedIndex = s.Get_settings_workoutProfiles_interval_segments_flags(p, IntervalSegment.Warmup) == IntervalSegmentMode.Off ? 0 : 1;
            CooldownSelectedIndex = s.Get_settings_workoutProfiles_interval_segments_flags(p, IntervalSegment.Cooldown) == IntervalSegmentMode.Off ? 0 : 1;
            // Taking the value modulo 3 keeps the index within the three picker entries; a stored
            // mode of 3 would show as 0, off.
            Segment1SelectedIndex = (int)s.Get_settings_workoutProfiles_interval_segments_flags(p, IntervalSegment.Segment1) % 3;
            Segment2SelectedIndex = (int)s.Get_settings_workoutProfiles_interval_segments_flags(p, IntervalSegment.Segment2) % 3;
            // The time fields are enabled only when warm-up or cool-down shows "time".
            IsWarmupEnable = WarmupSelectedIndex == 1;
            IsCooldownEnable = CooldownSelectedIndex == 1;
            // Index 0 of SplitTime's result is taken as hours, 1 as minutes and 2 as seconds.
            var warmup = SplitTime(s.Get_settings_workoutProfiles_interval_segments_time(p, IntervalSegment.Warmup));
            WarmupHours = warmup[0];
            WarmupMinutes = warmup[1];
            WarmupSeconds = warmup[2];
            var cooldown = SplitTime(s.Get_settings_workoutProfiles_interval_segments_time(p, IntervalSegment.Cooldown));
            CooldownHours = cooldown[0];
            CooldownMinutes = cooldown[1];
            CooldownSeconds = cooldown[2];
            var segment1 = SplitTime(s.Get_settings_workoutProfiles_interval_segments_time(p, IntervalSegment.Segment1));
            Segment1Hours = segment1[0];
            Segment1Minutes = segment1[1];
            Segment1Seconds = segment1[2];
            var segment2 = SplitTime(s.Get_settings_workoutProfiles_interval_segments_time(p, IntervalSegment.Segment2));
            Segment2Hours = segment2[0];
            Segment2Minutes = segment2[1];
            Segment2Seconds = segment2[2];
            // Both distances are formatted in the unit that MetricDistance gives for this profile,
            // the same unit Save parses them in.
            Segment1Distance = FormatDistance(s.Get_settings_workoutProfiles_interval_segments_distance(p, IntervalSegment.Segment1), metric);
            Segment2Distance = FormatDistance(s.Get_settings_workoutProfiles_interval_segments_distance(p, IntervalSegment.Segment2), metric);
            NoOfRepetitions = s.Get_settings_workoutProfiles_interval_reptitions(p).ToString();
        }

        /// <summary>
        /// Writes every edited field into the settings image; a value out of range is refused.
        /// </summary>
        private void Save()
        {
            var p = WorkoutProfile;
            bool metric = MetricDistance;
            // The && chain stops at the first step that returns false, so later steps and the
            // repetition count are skipped. Steps before it have already run. The getter and
            // setter lambdas bind the profile and segment for the base class's helpers.
            if (SaveSegmentTime(IntervalSegment.Warmup, WarmupHours, WarmupMinutes, WarmupSeconds)
                && SaveSegmentTime(IntervalSegment.Cooldown, CooldownHours, CooldownMinutes, CooldownSeconds)
                && SaveSegmentTime(IntervalSegment.Segment1, Segment1Hours, Segment1Minutes, Segment1Seconds)
                && SaveSegmentTime(IntervalSegment.Segment2, Segment2Hours, Segment2Minutes, Segment2Seconds)
                && SaveDistance(Segment1Distance, metric, () => Settings.Get_settings_workoutProfiles_interval_segments_distance(p, IntervalSegment.Segment1), v => Settings.Set_settings_workoutProfiles_interval_segments_distance(p, IntervalSegment.Segment1, (uint)v))
                && SaveDistance(Segment2Distance, metric, () => Settings.Get_settings_workoutProfiles_interval_segments_distance(p, IntervalSegment.Segment2), v => Settings.Set_settings_workoutProfiles_interval_segments_distance(p, IntervalSegment.Segment2, (uint)v)))
            {
                int repetitions;
                // A null field counts as empty text.
                string text = (NoOfRepetitions ?? "").Trim();
                // An untouched field, whose text equals the stored count, is neither checked nor
                // written. For example, a stored 5 with the text " 5 " is skipped after Trim.
                if (text != Settings.Get_settings_workoutProfiles_interval_reptitions(p).ToString())
                {
                    // An accepted count is 1..99. Any other value, or text that is not a number,
                    // is refused, and nothing after this point runs, so the fields are not
                    // reloaded.
                    if (!int.TryParse(text, out repetitions) || repetitions < 1 || repetitions > MaxRepetitions)
                    {
                        Refuse("1", MaxRepetitions.ToString());
                        return;
                    }
                    Write(() => Settings.Set_settings_workoutProfiles_interval_reptitions(p, repetitions));
                }
                // Reloading puts the stored values, as formatted by Load, back into every field.
                Load();
            }
        }

        private bool SaveSegmentTime(IntervalSegment segment, string hours, string minutes, string seconds)
        {
            var p = WorkoutProfile;
            // uint is the type the settings setter takes, so the lambda converts the value that
            // SaveTime passes.
            return SaveTime(hours, minutes, seconds, () => Settings.Get_settings_workoutProfiles_interval_segments_time(p, segment), v => Settings.Set_settings_workoutProfiles_interval_segments_time(p, segment, (uint)v));
        }

        /// <summary>
        /// cmbWarmup / cmbCooldown: 0 off, 1 time; cmbSegment1 / cmbSegment2: 0 off, 1 time,
        /// 2 distance.
        /// </summary>
        public void ExecutePickerSelection(Picker picker)
        {
            // A picker with nothing selected, or with typed text that matches no item, has index
            // -1 and is ignored.
            if (picker == null || picker.SelectedIndex < 0)
            {
                return;
            }
            IntervalSegment segment;
            // Warm-up and cool-down accept modes 0..1; the two segments set max to 2 so they also
            // accept distance.
            int max = 1;
            switch (picker.PickerName)
            {
                case "cmbWarmup":
                    segment = IntervalSegment.Warmup;
                    break;
                case "cmbCooldown":
                    segment = IntervalSegment.Cooldown;
                    break;
                case "cmbSegment1":
                    segment = IntervalSegment.Segment1;
                    max = 2;
                    break;
                case "cmbSegment2":
                    segment = IntervalSegment.Segment2;
                    max = 2;
                    break;
                // Any other picker name writes nothing.
                default:
                    return;
            }
            if (picker.SelectedIndex <= max)
            {
                // The selected index is written as the mode. For example, cmbSegment2 with index 2
                // stores IntervalSegmentMode 2, distance.
                Write(() => Settings.Set_settings_workoutProfiles_interval_segments_flags(WorkoutProfile, segment, (IntervalSegmentMode)picker.SelectedIndex));
                // Load runs after the write, so IsWarmupEnable and IsCooldownEnable follow the new
                // mode, but unsaved text in the other fields is replaced.
                Load();
            }
        }
    }
}
