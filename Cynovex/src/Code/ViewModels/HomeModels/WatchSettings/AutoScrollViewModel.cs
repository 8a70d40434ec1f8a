/*
 * Edits auto-scroll for one workout profile. Init stores the profile number and copies its stored
 * speed and on/off flag into the picker indexes. The pickers edit those indexes, and SaveSettings
 * writes them back and marks the settings changed. BackCommand returns to the watch settings page
 * for the same profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cynovex.Code.Utility;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings
{
    /// <summary>
    /// Auto-scroll of the training pages of one workout profile: on or off, and its speed.
    /// </summary>
    public class AutoScrollViewModel : BaseViewModel
    {
        private int autoScrollSpeedIndex, autoScrollModeIndex;

        public AutoScrollViewModel()
        {
            Title = AppResources.auto_scroll;
            ScrollEveryTitle = AppResources.scroll_every;
            // Eight choices, where index i means i + 2 seconds: index 0 is "2 seconds" and index 7
            // is "9 seconds". The stored speed is used directly as this index.
            AutoScrollSpeedPickerData = Enumerable.Range(0, 8).Select(i => (i + 2) + " " + AppResources.seconds).ToList();
            OnOffPickerData = new List<string> { AppResources.off, AppResources.on };
        }

        public int Profile { get; private set; }

        public void Init(int profile)
        {
            Profile = profile;
            try
            {
                var settings = WatchSettingsDynamicViewModel.LoadWatchSettings();
                // Fields are set without change notifications. If a read throws, any field not yet
                // set stays 0 and the error is only logged.
                autoScrollSpeedIndex = settings.Get_settings_workoutProfiles_display_flags_autoScrollSpeed(profile);
                // Any non-zero stored flag shows as On (index 1).
                autoScrollModeIndex = settings.Get_settings_workoutProfiles_display_flags_autoScrollEN(profile) != 0 ? 1 : 0;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public string ScrollEveryTitle { get; private set; }
        public IEnumerable<string> AutoScrollSpeedPickerData { get; private set; }
        public IEnumerable<string> OnOffPickerData { get; private set; }

        public IMvxCommand BackCommand
        {
            get { return new MvxCommand(() => ShowViewModel<WatchSettingsDynamicViewModel>(new { profile = Profile })); }
        }

        public int AutoScrollSpeedIndex
        {
            get { return autoScrollSpeedIndex; }
            set { SetProperty(ref autoScrollSpeedIndex, value); }
        }

        public int AutoScrollModeIndex
        {
            get { return autoScrollModeIndex; }
            set { SetProperty(ref autoScrollModeIndex, value); }
        }

        /// <summary>
        /// The chosen values into the profile's display flags; no choice (-1) is not written.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                var settings = Mvx.Resolve<ISettingsFileManager>();
                // Only indexes 0 to 7, the eight picker entries, are written; no selection (-1) or
                // a larger value leaves the stored speed alone.
                if (AutoScrollSpeedIndex >= 0 && AutoScrollSpeedIndex < 8)
                {
                    settings.Set_settings_workoutProfiles_display_flags_autoScrollSpeed(Profile, AutoScrollSpeedIndex);
                }
                // The flag is written only as 0 or 1.
                if (AutoScrollModeIndex == 0 || AutoScrollModeIndex == 1)
                {
                    settings.Set_settings_workoutProfiles_display_flags_autoScrollEN(Profile, AutoScrollModeIndex);
                }
                // Set even when neither value was written.
                SettingsManagerValueSetter.isPropertyChanged = true;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
