/*
 * Edits the swim workout profile's target-time alert and leads on to its auto-lap and
 * training-page screens. Load copies the on/off flag, the out-and-back flag and the time from the
 * settings image into bound 0/1 picker indices and the time fields. Save writes back only what
 * changed, through Write and SaveTime, and reloads when the time was stored. NextView picks the
 * next screen from the tapped button's tag.
 */
using System.Collections.Generic;
using Cynovex.Code.ViewModels.HomeModels.Workouts;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings
{
    /// <summary>
    /// Swim workout settings: the time alert (on or off, the time, out-and-back), and the way to
    /// auto-lap (button tag AutoLapTag) and training pages (TrainingPagesTag) of the swim profile.
    /// </summary>
    public class SwimWorkoutsViewModel : WorkoutSettingsViewModel
    {
        /// <summary>
        /// Tags the view sends through NextViewCommand.
        /// </summary>
        public const int AutoLapTag = 1, TrainingPagesTag = 2;

        /// <summary>
        /// Picker indices: 1 means on, 0 off.
        /// </summary>
        private int selectedIndex, isOutAndBackForTime;

        public SwimWorkoutsViewModel()
        {
            // Binds the base class to the swim profile, so Settings and WorkoutProfile below
            // address that profile.
            Init((int)WorkoutProfile.Swim);
        }

        public IMvxCommand TextBoxTextEnteredCommnad
        {
            get { return new MvxCommand(Save); }
        }

        public IMvxCommand NextViewCommand
        {
            get { return new MvxCommand<int>(NextView); }
        }

        public IEnumerable<string> PickerData
        {
            get { return OnOffPickerData; }
        }

        public int SelectedIndex { get { return selectedIndex; } set { SetProperty(ref selectedIndex, value); } }
        public int IsOutAndBackForTime { get { return isOutAndBackForTime; } set { SetProperty(ref isOutAndBackForTime, value); } }

        protected override void GoBack()
        {
            ShowViewModel<WatchSettingsDynamicViewModel>();
        }

        protected override void Load()
        {
            var s = Settings;
            var p = WorkoutProfile;
            ViewName = ProfileName;
            // Any stored value other than 1 shows as off (index 0).
            SelectedIndex = s.Get_settings_workoutProfiles_alert_targetTime_timeAlertEN(p) == 1 ? 1 : 0;
            IsOutAndBackForTime = s.Get_settings_workoutProfiles_alert_targetTime_outbackEN(p) == 1 ? 1 : 0;
            ShowTime(s.Get_settings_workoutProfiles_alert_targetTime_time(p));
        }

        /// <summary>
        /// Writes the alert's on/off, out-and-back and edited time into the settings image; a time
        /// out of range is refused.
        /// </summary>
        private void Save()
        {
            var s = Settings;
            var p = WorkoutProfile;
            // Picker indices are normalised the same way, so any index but 1 writes 0.
            int on = SelectedIndex == 1 ? 1 : 0, outBack = IsOutAndBackForTime == 1 ? 1 : 0;
            // The flags are written only when one of them differs from the stored value, so saving
            // an unchanged form does not touch them.
            if (s.Get_settings_workoutProfiles_alert_targetTime_timeAlertEN(p) != on || s.Get_settings_workoutProfiles_alert_targetTime_outbackEN(p) != outBack)
            {
                Write(() =>
                {
                    s.Set_settings_workoutProfiles_alert_targetTime_timeAlertEN(p, on);
                    s.Set_settings_workoutProfiles_alert_targetTime_outbackEN(p, outBack);
                });
            }
            // Load re-reads the stored values only when SaveTime reports true.
            if (SaveTime(Hours, Minutes, Seconds, () => s.Get_settings_workoutProfiles_alert_targetTime_time(p), v => s.Set_settings_workoutProfiles_alert_targetTime_time(p, v)))
            {
                Load();
            }
        }

        private void NextView(int tag)
        {
            // Any tag other than TrainingPagesTag, AutoLapTag included, opens the auto-lap screen.
            if (tag == TrainingPagesTag)
            {
                // Page 0 opens the first training page.
                ShowViewModel<TrainingPageViewModel>(new { profile = Profile, page = 0 });
            }
            else
            {
                ShowViewModel<WorkoutsAutolapViewModel>(new { profile = Profile });
            }
        }
    }
}
