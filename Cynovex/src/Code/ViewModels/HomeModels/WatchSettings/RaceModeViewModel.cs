/*
 * Edits race mode for one workout profile: its on/off flag, a goal chosen from four standard race
 * distances or a custom one, and the unit that a custom distance is shown in. Load turns the
 * stored metres and mode into the goal picker's index and formats the distance in the stored unit.
 * SaveSettings checks the pickers, works out the metres and writes all four values only when one
 * of them changed. It then reloads, so the fields always show what is stored.
 */
using System;
using System.Collections.Generic;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings
{
    /// <summary>
    /// Race mode of one workout profile: on or off, and the race goal, one of the standard race
    /// distances or a custom distance in miles or kilometres (raceMode_distance in metres,
    /// raceMode_mode 0 for a standard distance and 1 for a custom one, raceMode_unit the
    /// SystemUnits the custom distance is shown in).
    /// </summary>
    public class RaceModeViewModel : WorkoutSettingsViewModel
    {
        /// <summary>
        /// These entries match the first four entries of RaceGoalPickerData in order, so a goal
        /// index 0..3 selects its distance in metres here.
        /// </summary>
        public static readonly int[] GoalMetres = { 5000, 10000, 21098, 42195 };
        /// <summary>
        /// The index of "Custom", the fifth entry of RaceGoalPickerData, just past the standard
        /// goals.
        /// </summary>
        public const int CustomGoal = 4;

        private string raceModeTittle, raceDistanceMi;
        private bool isDistanceEnable;
        private int onOffPickerSelectedIndex, raceGoalPickerSelectedIndex, unitsPickerSelectedIndex;

        public IEnumerable<string> PickerData
        {
            get { return OnOffPickerData; }
        }

        public IEnumerable<string> RaceGoalPickerData
        {
            get { return new[] { AppResources.race_5k, AppResources.race_10k, AppResources.half_marathon, AppResources.marathon, AppResources.Custom }; }
        }

        public IEnumerable<string> UnitPickerData
        {
            get { return new[] { AppResources.mi, AppResources.km }; }
        }

        public string RaceModeTittle { get { return raceModeTittle; } set { SetProperty(ref raceModeTittle, value); } }
        public string RaceDistanceMi { get { return raceDistanceMi; } set { SetProperty(ref raceDistanceMi, value); } }
        public bool IsDistanceEnable { get { return isDistanceEnable; } set { SetProperty(ref isDistanceEnable, value); } }
        public int OnOffPickerSelectedIndex { get { return onOffPickerSelectedIndex; } set { SetProperty(ref onOffPickerSelectedIndex, value); } }
        public int RaceGoalPickerSelectedIndex { get { return raceGoalPickerSelectedIndex; } set { SetProperty(ref raceGoalPickerSelectedIndex, value); } }
        public int UnitsPickerSelectedIndex { get { return unitsPickerSelectedIndex; } set { SetProperty(ref unitsPickerSelectedIndex, value); } }

        protected override void Load()
        {
            var s = Settings;
            Title = ProfileName + " - " + AppResources.race_mode;
            RaceModeTittle = AppResources.race_goal;
            // Only a stored flag of exactly 1 shows as on.
            OnOffPickerSelectedIndex = s.Get_settings_workoutProfiles_raceMode_enableFlag(Profile) == 1 ? 1 : 0;
            int metres = s.Get_settings_workoutProfiles_raceMode_distance(Profile), preset = Array.IndexOf(GoalMetres, metres);
            // A distance that is no standard one shows as custom even if the mode is 0. For
            // example, 21098 with mode 0 gives index 2, and 15000 with mode 0 gives 4.
            RaceGoalPickerSelectedIndex = s.Get_settings_workoutProfiles_raceMode_mode(Profile) == 1 || preset < 0 ? CustomGoal : preset;
            // Index 1 is km and is used for SYSTEM_UNITS_METRIC; every other stored unit shows as
            // mi.
            UnitsPickerSelectedIndex = s.Get_settings_workoutProfiles_raceMode_unit(Profile) == (int)SystemUnits.SYSTEM_UNITS_METRIC ? 1 : 0;
            IsDistanceEnable = RaceGoalPickerSelectedIndex == CustomGoal;
            // The distance is shown for standard goals too, but only a custom goal enables its
            // field.
            RaceDistanceMi = FormatDistance(metres, UnitsPickerSelectedIndex == 1);
        }

        /// <summary>
        /// Writes the pickers' choices and the custom distance into the settings image; a
        /// distance out of range is refused. A standard goal sets its own distance.
        /// </summary>
        public void SaveSettings()
        {
            var s = Settings;
            int goal = RaceGoalPickerSelectedIndex, unit = UnitsPickerSelectedIndex, enable = OnOffPickerSelectedIndex;
            // Indexes outside their pickers, such as -1 from typed text, write nothing; the view
            // is reloaded instead.
            if (goal < 0 || goal > CustomGoal || unit < 0 || unit > 1 || enable < 0 || enable > 1)
            {
                Load();
                return;
            }
            int metres = s.Get_settings_workoutProfiles_raceMode_distance(Profile), mode = goal == CustomGoal ? 1 : 0;
            bool shownMetric = s.Get_settings_workoutProfiles_raceMode_unit(Profile) == (int)SystemUnits.SYSTEM_UNITS_METRIC;
            if (goal < CustomGoal)
            {
                // For example, goal 3 stores 42195 metres with mode 0, and any text in the
                // distance field is ignored.
                metres = GoalMetres[goal];
            }
            else if (FormatDistance(metres, shownMetric) != (RaceDistanceMi ?? "").Trim() && !TryParseDistance(RaceDistanceMi, unit == 1, out metres))
            {
                // A refused distance returns before anything is written or reloaded.
                RefuseDistance();
                return;
            }
            // Nothing is written when all four values already equal the stored ones, but Load
            // still runs.
            if (metres != s.Get_settings_workoutProfiles_raceMode_distance(Profile) || enable != s.Get_settings_workoutProfiles_raceMode_enableFlag(Profile)
                || mode != s.Get_settings_workoutProfiles_raceMode_mode(Profile) || unit != s.Get_settings_workoutProfiles_raceMode_unit(Profile))
            {
                Write(() =>
                {
                    s.Set_settings_workoutProfiles_raceMode_distance(Profile, metres);
                    s.Set_settings_workoutProfiles_raceMode_enableFlag(Profile, enable);
                    s.Set_settings_workoutProfiles_raceMode_mode(Profile, mode);
                    s.Set_settings_workoutProfiles_raceMode_unit(Profile, unit);
                });
            }
            Load();
        }
    }
}
