/*
 * Edits one workout profile's auto-lap settings in the settings image. Load reads the stored mode,
 * distance and time into the bound fields. Save maps the fields back to a mode and writes any
 * changes, then calls Load again so the page shows what was stored. Every command bound here runs
 * Save: entering text, changing a picker and the save button.
 */
using System.Collections.Generic;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Auto-lap of one workout profile: off or on, and a lap every so much distance or time
    /// (HandsFreeFlags.AutoLapMode 0 off, 1 distance, 2 time).
    /// </summary>
    public class WorkoutsAutolapViewModel : WorkoutSettingsViewModel
    {
        /// <summary>
        /// The values shown in the view. They are refreshed only by Load, so edits made elsewhere
        /// to the image appear after the next Load.
        /// </summary>
        private string distance, distanceUnits, lapCompletionTitle;
        private bool isVisible, isDropdownVisible;
        private int autolapSelectedIndex, timeOrDistancePickerIndex;

        public IMvxCommand TextBoxTextEnteredCommnad
        {
            get { return new MvxCommand(Save); }
        }

        public IMvxCommand SaveCommand
        {
            get { return new MvxCommand(Save); }
        }

        public IMvxCommand PickerSelectionChangedCommnad
        {
            // The picker that raised the change is ignored; Save reads the bound indexes instead.
            get { return new MvxCommand<Picker>(picker => Save()); }
        }

        public IEnumerable<string> AutolapPickerData
        {
            get { return OnOffPickerData; }
        }

        public IEnumerable<string> LapComplettionGoalPickerData
        {
            // The order matters: index 0 is distance and index 1 is time, matching
            // TimeOrDistancePickerIndex.
            get { return new[] { AppResources.distance, AppResources.time }; }
        }

        public string Distance { get { return distance; } set { SetProperty(ref distance, value); } }
        public string DistanceUnits { get { return distanceUnits; } set { SetProperty(ref distanceUnits, value); } }
        public string LapCompletionTitle { get { return lapCompletionTitle; } set { SetProperty(ref lapCompletionTitle, value); } }
        public bool IsVisible { get { return isVisible; } set { SetProperty(ref isVisible, value); } }
        public bool IsDropdownVisible { get { return isDropdownVisible; } set { SetProperty(ref isDropdownVisible, value); } }
        public int AutolapSelectedIndex { get { return autolapSelectedIndex; } set { SetProperty(ref autolapSelectedIndex, value); } }
        public int TimeOrDistancePickerIndex { get { return timeOrDistancePickerIndex; } set { SetProperty(ref timeOrDistancePickerIndex, value); } }

        protected override void Load()
        {
            var s = Settings;
            var p = WorkoutProfile;
            // Mode 0 gives auto-lap off with the goal picker hidden. Mode 1 gives on with the
            // distance goal. Mode 2 gives on with the time goal, and IsVisible is then true. For
            // example, mode 2 gives AutolapSelectedIndex 1, TimeOrDistancePickerIndex 1,
            // IsDropdownVisible true and IsVisible true.
            int mode = s.Get_settings_workoutProfiles_handsFree_flags(p).AutoLapMode;
            ViewName = ProfileName + " - " + AppResources.autolap;
            AutolapSelectedIndex = mode == 0 ? 0 : 1;
            TimeOrDistancePickerIndex = mode == 2 ? 1 : 0;
            IsDropdownVisible = mode != 0;
            IsVisible = TimeOrDistancePickerIndex == 1;
            // The goal's title is shown only while auto-lap is on.
            LapCompletionTitle = IsDropdownVisible ? AppResources.Lap_Completion_Goal : "";
            DistanceUnits = DistanceUnitsLabel;
            // The stored distance is formatted in the units MetricDistance selects, and
            // DistanceUnits carries the label for those units.
            Distance = FormatDistance(s.Get_settings_workoutProfiles_handsFree_autoLapDistance(p), MetricDistance);
            ShowTime(s.Get_settings_workoutProfiles_handsFree_autoLapTime(p));
        }

        /// <summary>
        /// Writes the chosen mode and every edited field into the settings image; a value out of
        /// range is refused.
        /// </summary>
        private void Save()
        {
            var s = Settings;
            var p = WorkoutProfile;
            var flags = s.Get_settings_workoutProfiles_handsFree_flags(p);
            // The reverse of Load's mapping. An off or negative index gives 0, and otherwise the
            // goal picker picks 2 for time or 1 for distance. For example, on with the distance
            // goal gives mode 1.
            int mode = AutolapSelectedIndex <= 0 ? 0 : TimeOrDistancePickerIndex == 1 ? 2 : 1;
            // The flags are written only when the mode changed, and the other flag bits are
            // written back unchanged.
            if (flags.AutoLapMode != mode)
            {
                flags.AutoLapMode = mode;
                Write(() => s.Set_settings_workoutProfiles_handsFree_flags(p, flags));
            }
            // Because of the &&, the distance is only attempted when SaveTime returns true. The
            // page is reloaded only when both return true; otherwise the fields keep what the user
            // typed.
            if (SaveTime(Hours, Minutes, Seconds, () => s.Get_settings_workoutProfiles_handsFree_autoLapTime(p), v => s.Set_settings_workoutProfiles_handsFree_autoLapTime(p, v))
                && SaveDistance(Distance, MetricDistance, () => s.Get_settings_workoutProfiles_handsFree_autoLapDistance(p), v => s.Set_settings_workoutProfiles_handsFree_autoLapDistance(p, v)))
            {
                // Re-reads the image so the fields show the stored and formatted values.
                Load();
            }
        }
    }
}
