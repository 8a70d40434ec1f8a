/*
 * Edits the alert settings in the shared Settings image for the workout profile given by
 * WorkoutProfile. Load reads every enable flag into a 0/1 drop-down index and every value into
 * text fields in the user's units. It also sets which sections show: pace/speed for every profile
 * except Bike, and run/walk only for Run. ExecutePickerSelection writes a single flag as soon as a
 * drop-down or checkbox changes, then marks the settings changed and reloads. SaveSettings writes
 * the text fields in a fixed order and reloads only when all of them were accepted.
 */
using System.Collections.Generic;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings
{
    /// <summary>
    /// Workout alerts of one workout profile (eat, drink, pace/speed, distance, time, run/walk).
    /// The drop-downs and checkboxes name themselves by their tag (the constants below); on/off
    /// drop-downs list Off then On, the speed/pace one Speed then Pace.
    /// </summary>
    public class AlertsViewModel : WorkoutSettingsViewModel
    {
        /// <summary>
        /// Tags are compared as strings with each picker's PickerName, so a view must use exactly
        /// these values. BikeSpeedTag writes the same flag as PaceSpeedTag.
        /// </summary>
        public const string EatTag = "1", DrinkTag = "2", PaceSpeedTag = "3", SpeedModeTag = "4", DistanceTag = "5", TimeTag = "6", RunWalkTag = "7", BikeSpeedTag = "8", DistanceOutBackTag = "9", TimeOutBackTag = "10";

        /// <summary>
        /// Drop-down indexes: 0 is off and 1 is on. The exception is alertSpeedSelectedIndex, where
        /// 0 is speed and 1 is pace.
        /// </summary>
        private int alertPickerEatSelectedIndex, alertPickerDrinkSelectedIndex, alertPickerPaceSpeedSelectedIndex, alertSpeedSelectedIndex;
        private int alertPickerDistanceSelectedIndex, alertPickerTimeSelectedIndex, alertPickerRunWalkSelectedIndex;
        private string paceAndSpeedUnits, distanceUnits;
        /// <summary>
        /// Text fields as shown, in the units picked by the Metric flags; they reach the settings
        /// only through SaveSettings.
        /// </summary>
        private string alertEatHour, alertEatMinute, alertEatSecond, alertDrinkHour, alertDrinkMinute, alertDrinkSecond;
        private string alertDistanceMi, alertTimeHour, alertTimeMinute, alertTimeSecond, alertWalkMMSS, alertRunMMSS;
        private string speedMPH, speedMPHRange, paceMinMM, paceMinMMRange;
        /// <summary>
        /// isPaceSpeedVisibility and isRunWalkVisible come from the profile in Load and are not
        /// stored in settings.
        /// </summary>
        private bool isOutBackDistance, isOutBackTime, isPaceSpeedVisibility, isRunWalkVisible;

        /// <summary>
        /// Index order matches AlertSpeedSelectedIndex: 0 is speed, 1 is pace.
        /// </summary>
        public IEnumerable<string> SpeedPacePickerData
        {
            get { return new[] { AppResources.speed, AppResources.pace }; }
        }

        public int AlertPickerEatSelectedIndex { get { return alertPickerEatSelectedIndex; } set { SetProperty(ref alertPickerEatSelectedIndex, value); } }
        public int AlertPickerDrinkSelectedIndex { get { return alertPickerDrinkSelectedIndex; } set { SetProperty(ref alertPickerDrinkSelectedIndex, value); } }
        public int AlertPickerPaceSpeedSelectedIndex { get { return alertPickerPaceSpeedSelectedIndex; } set { SetProperty(ref alertPickerPaceSpeedSelectedIndex, value); } }
        public int AlertSpeedSelectedIndex { get { return alertSpeedSelectedIndex; } set { SetProperty(ref alertSpeedSelectedIndex, value); } }
        public int AlertPickerDistanceSelectedIndex { get { return alertPickerDistanceSelectedIndex; } set { SetProperty(ref alertPickerDistanceSelectedIndex, value); } }
        public int AlertPickerTimeSelectedIndex { get { return alertPickerTimeSelectedIndex; } set { SetProperty(ref alertPickerTimeSelectedIndex, value); } }
        public int AlertPickerRunWalkSelectedIndex { get { return alertPickerRunWalkSelectedIndex; } set { SetProperty(ref alertPickerRunWalkSelectedIndex, value); } }
        public string PaceAndSpeedUnits { get { return paceAndSpeedUnits; } set { SetProperty(ref paceAndSpeedUnits, value); } }
        public string DistanceUnits { get { return distanceUnits; } set { SetProperty(ref distanceUnits, value); } }
        public string AlertEatHour { get { return alertEatHour; } set { SetProperty(ref alertEatHour, value); } }
        public string AlertEatMinute { get { return alertEatMinute; } set { SetProperty(ref alertEatMinute, value); } }
        public string AlertEatSecond { get { return alertEatSecond; } set { SetProperty(ref alertEatSecond, value); } }
        public string AlertDrinkHour { get { return alertDrinkHour; } set { SetProperty(ref alertDrinkHour, value); } }
        public string AlertDrinkMinute { get { return alertDrinkMinute; } set { SetProperty(ref alertDrinkMinute, value); } }
        public string AlertDrinkSecond { get { return alertDrinkSecond; } set { SetProperty(ref alertDrinkSecond, value); } }
        public string AlertDistanceMi { get { return alertDistanceMi; } set { SetProperty(ref alertDistanceMi, value); } }
        public string AlertTimeHour { get { return alertTimeHour; } set { SetProperty(ref alertTimeHour, value); } }
        public string AlertTimeMinute { get { return alertTimeMinute; } set { SetProperty(ref alertTimeMinute, value); } }
        public string AlertTimeSecond { get { return alertTimeSecond; } set { SetProperty(ref alertTimeSecond, value); } }
        public string AlertWalkMMSS { get { return alertWalkMMSS; } set { SetProperty(ref alertWalkMMSS, value); } }
        public string AlertRunMMSS { get { return alertRunMMSS; } set { SetProperty(ref alertRunMMSS, value); } }
        public string SpeedMPH { get { return speedMPH; } set { SetProperty(ref speedMPH, value); } }
        public string SpeedMPHRange { get { return speedMPHRange; } set { SetProperty(ref speedMPHRange, value); } }
        public string PaceMinMM { get { return paceMinMM; } set { SetProperty(ref paceMinMM, value); } }
        public string PaceMinMMRange { get { return paceMinMMRange; } set { SetProperty(ref paceMinMMRange, value); } }
        public bool IsOutBackDistance { get { return isOutBackDistance; } set { SetProperty(ref isOutBackDistance, value); } }
        public bool IsOutBackTime { get { return isOutBackTime; } set { SetProperty(ref isOutBackTime, value); } }
        public bool IsPaceSpeedVisibility { get { return isPaceSpeedVisibility; } set { SetProperty(ref isPaceSpeedVisibility, value); } }
        public bool IsRunWalkVisible { get { return isRunWalkVisible; } set { SetProperty(ref isRunWalkVisible, value); } }

        protected override void Load()
        {
            // Settings and WorkoutProfile are read once into locals; p selects the profile that
            // every getter below reads.
            var s = Settings;
            var p = WorkoutProfile;
            // The title is the profile name, a dash and the alerts label.
            Title = ProfileName + " - " + AppResources.alerts;
            // Visibility is set first, because the speed/pace mode below and SetPaceAndSpeedUnits
            // both depend on it.
            IsPaceSpeedVisibility = p != WorkoutProfile.Bike;
            IsRunWalkVisible = p == WorkoutProfile.Run;
            // Only a stored 1 shows On; any other stored value shows Off.
            AlertPickerEatSelectedIndex = s.Get_settings_workoutProfiles_alert_eat_eatAlertEN(p) == 1 ? 1 : 0;
            AlertPickerDrinkSelectedIndex = s.Get_settings_workoutProfiles_alert_drink_drinkAlertEN(p) == 1 ? 1 : 0;
            AlertPickerPaceSpeedSelectedIndex = s.Get_settings_workoutProfiles_alert_pacespeed_pacespeedAlertEN(p) == 1 ? 1 : 0;
            // When the pace/speed section is hidden (Bike), the mode reads as speed whatever is
            // stored, so speed units are always used there.
            AlertSpeedSelectedIndex = IsPaceSpeedVisibility && s.Get_settings_workoutProfiles_alert_pacespeed_mode(p) == 1 ? 1 : 0;
            AlertPickerDistanceSelectedIndex = s.Get_settings_workoutProfiles_alert_targetDistance_distanceAlertEN(p) == 1 ? 1 : 0;
            AlertPickerTimeSelectedIndex = s.Get_settings_workoutProfiles_alert_targetTime_timeAlertEN(p) == 1 ? 1 : 0;
            AlertPickerRunWalkSelectedIndex = s.Get_settings_workoutProfiles_alert_runWalk_runwalkAlertEN(p) == 1 ? 1 : 0;
            // Out-and-back checkboxes are ticked only for a stored 1.
            IsOutBackDistance = s.Get_settings_workoutProfiles_alert_targetDistance_outbackEN(p) == 1;
            IsOutBackTime = s.Get_settings_workoutProfiles_alert_targetTime_outbackEN(p) == 1;
            // Each duration is split into three parts, which fill the hour, minute and second
            // fields in that order.
            var eat = SplitTime(s.Get_settings_workoutProfiles_alert_eat_timeout(p));
            AlertEatHour = eat[0];
            AlertEatMinute = eat[1];
            AlertEatSecond = eat[2];
            var drink = SplitTime(s.Get_settings_workoutProfiles_alert_drink_timeout(p));
            AlertDrinkHour = drink[0];
            AlertDrinkMinute = drink[1];
            AlertDrinkSecond = drink[2];
            var time = SplitTime(s.Get_settings_workoutProfiles_alert_targetTime_time(p));
            AlertTimeHour = time[0];
            AlertTimeMinute = time[1];
            AlertTimeSecond = time[2];
            // Distance, speed and pace are formatted as metric or imperial according to
            // MetricDistance, MetricSpeed and MetricPace.
            AlertDistanceMi = FormatDistance(s.Get_settings_workoutProfiles_alert_targetDistance_distance(p), MetricDistance);
            SpeedMPH = FormatSpeed(s.Get_settings_workoutProfiles_alert_pacespeed_speed_target(p), MetricSpeed);
            SpeedMPHRange = FormatSpeed(s.Get_settings_workoutProfiles_alert_pacespeed_speed_range(p), MetricSpeed);
            PaceMinMM = FormatPace(s.Get_settings_workoutProfiles_alert_pacespeed_pace_target(p), MetricPace);
            PaceMinMMRange = FormatPace(s.Get_settings_workoutProfiles_alert_pacespeed_pace_range(p), MetricPace);
            // Run and walk intervals are shown as minutes and seconds.
            AlertRunMMSS = FormatMinSec(s.Get_settings_workoutProfiles_alert_runWalk_runTime(p));
            AlertWalkMMSS = FormatMinSec(s.Get_settings_workoutProfiles_alert_runWalk_walkTime(p));
            DistanceUnits = DistanceUnitsLabel;
            // Runs last, after AlertSpeedSelectedIndex is set, so the unit label follows the mode
            // just read.
            SetPaceAndSpeedUnits();
        }

        /// <summary>
        /// Writes every edited field into the settings image; a value out of range is refused.
        /// </summary>
        public void SaveSettings()
        {
            var s = Settings;
            var p = WorkoutProfile;
            // The speed and pace unit flags are read once, so both values of each pair are parsed
            // in the same unit.
            bool metricSpeed = MetricSpeed, metricPace = MetricPace;
            // The && chain stops at the first field a Save helper refuses. Fields before it are
            // already written, fields after it are not tried, and Load runs only when all ten
            // pass. For example, a refused drink time leaves the eat time written, leaves the
            // target time and everything after it untouched, and leaves the screen unreloaded.
            if (SaveTime(AlertEatHour, AlertEatMinute, AlertEatSecond, () => s.Get_settings_workoutProfiles_alert_eat_timeout(p), v => s.Set_settings_workoutProfiles_alert_eat_timeout(p, v))
                && SaveTime(AlertDrinkHour, AlertDrinkMinute, AlertDrinkSecond, () => s.Get_settings_workoutProfiles_alert_drink_timeout(p), v => s.Set_settings_workoutProfiles_alert_drink_timeout(p, v))
                && SaveTime(AlertTimeHour, AlertTimeMinute, AlertTimeSecond, () => s.Get_settings_workoutProfiles_alert_targetTime_time(p), v => s.Set_settings_workoutProfiles_alert_targetTime_time(p, v))
                && SaveDistance(AlertDistanceMi, MetricDistance, () => s.Get_settings_workoutProfiles_alert_targetDistance_distance(p), v => s.Set_settings_workoutProfiles_alert_targetDistance_distance(p, v))
                && SaveSpeed(SpeedMPH, metricSpeed, () => s.Get_settings_workoutProfiles_alert_pacespeed_speed_target(p), v => s.Set_settings_workoutProfiles_alert_pacespeed_speed_target(p, v))
                && SaveSpeed(SpeedMPHRange, metricSpeed, () => s.Get_settings_workoutProfiles_alert_pacespeed_speed_range(p), v => s.Set_settings_workoutProfiles_alert_pacespeed_speed_range(p, v))
                && SavePace(PaceMinMM, metricPace, () => s.Get_settings_workoutProfiles_alert_pacespeed_pace_target(p), v => s.Set_settings_workoutProfiles_alert_pacespeed_pace_target(p, v))
                && SavePace(PaceMinMMRange, metricPace, () => s.Get_settings_workoutProfiles_alert_pacespeed_pace_range(p), v => s.Set_settings_workoutProfiles_alert_pacespeed_pace_range(p, v))
                && SaveMinSec(AlertRunMMSS, () => s.Get_settings_workoutProfiles_alert_runWalk_runTime(p), v => s.Set_settings_workoutProfiles_alert_runWalk_runTime(p, v))
                && SaveMinSec(AlertWalkMMSS, () => s.Get_settings_workoutProfiles_alert_runWalk_walkTime(p), v => s.Set_settings_workoutProfiles_alert_runWalk_walkTime(p, v)))
            {
                // Reloading turns accepted text into its stored, formatted form.
                Load();
            }
        }

        /// <summary>
        /// A drop-down (index 0 off, 1 on; speed/pace: 0 speed, 1 pace) or an out-and-back checkbox
        /// (index = its state) named by its tag.
        /// </summary>
        public void ExecutePickerSelection(Picker picker)
        {
            // Null pickers and no selection (-1) are ignored.
            if (picker == null || picker.SelectedIndex < 0)
            {
                return;
            }
            var s = Settings;
            var p = WorkoutProfile;
            // Only index 1 counts as on; 0 and any other index write 0. For a checkbox, checked
            // (1) writes 1.
            int on = picker.SelectedIndex == 1 ? 1 : 0;
            switch (picker.PickerName)
            {
                case EatTag:
                    s.Set_settings_workoutProfiles_alert_eat_eatAlertEN(p, on);
                    break;
                case DrinkTag:
                    s.Set_settings_workoutProfiles_alert_drink_drinkAlertEN(p, on);
                    break;
                case PaceSpeedTag:
                case BikeSpeedTag:
                    // The pace/speed setters take a byte, unlike the other flags.
                    s.Set_settings_workoutProfiles_alert_pacespeed_pacespeedAlertEN(p, (byte)on);
                    break;
                case SpeedModeTag:
                    s.Set_settings_workoutProfiles_alert_pacespeed_mode(p, (byte)on);
                    break;
                case DistanceTag:
                    s.Set_settings_workoutProfiles_alert_targetDistance_distanceAlertEN(p, on);
                    break;
                case TimeTag:
                    s.Set_settings_workoutProfiles_alert_targetTime_timeAlertEN(p, on);
                    break;
                case RunWalkTag:
                    s.Set_settings_workoutProfiles_alert_runWalk_runwalkAlertEN(p, on);
                    break;
                case DistanceOutBackTag:
                    s.Set_settings_workoutProfiles_alert_targetDistance_outbackEN(p, on);
                    break;
                case TimeOutBackTag:
                    s.Set_settings_workoutProfiles_alert_targetTime_outbackEN(p, on);
                    break;
                // An unknown tag writes nothing and skips both Changed and the reload.
                default:
                    return;
            }
            // After the write, Load re-reads every field from settings. A mode change therefore
            // updates the unit label, and text typed but not yet saved is replaced by the stored
            // value.
            Changed();
            Load();
        }

        private void SetPaceAndSpeedUnits()
        {
            // Pace units apply only when the pace/speed section is visible and pace is chosen.
            // Otherwise speed units are used, for example kph when MetricSpeed is true, else mph.
            if (IsPaceSpeedVisibility && AlertSpeedSelectedIndex == 1)
            {
                PaceAndSpeedUnits = MetricPace ? AppResources.min_per_km : AppResources.min_per_mi;
            }
            else
            {
                PaceAndSpeedUnits = MetricSpeed ? AppResources.kph : AppResources.mph;
            }
        }
    }
}
