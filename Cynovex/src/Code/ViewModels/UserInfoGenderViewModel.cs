/*
 * A watch-settings page for the user's gender, shown as a two-entry picker. The constructor turns
 * the gender held in the loaded watch settings into a picker index. The Gender setter writes a new
 * pick back through the settings file manager and marks the settings as changed. Failures in
 * either place are only logged.
 */
using System;
using System.Collections.Generic;
using Cynovex.Code.Utility;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The gender the watch holds for the user.
    /// </summary>
    public class UserInfoGenderViewModel : BaseViewModel
    {
        private int gender;

        public UserInfoGenderViewModel()
        {
            ViewName = AppResources.gender;
            GenderTitle = AppResources.What_is_your_gender;
            PickerGender = new List<string> { AppResources.Male, AppResources.Female };
            try
            {
                // Female maps to index 1 and every other value to 0; if loading throws, the field
                // stays 0.
                gender = WatchSettingsDynamicViewModel.LoadWatchSettings().Get_settings_user_flags_gender() == Cynovex.Gender.Female ? 1 : 0;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public string ViewName { get; private set; }
        public string GenderTitle { get; private set; }
        public IEnumerable<string> PickerGender { get; private set; }

        public IMvxCommand BackCommand
        {
            get { return new MvxCommand(() => ShowViewModel<WatchSettingsDynamicViewModel>()); }
        }

        /// <summary>
        /// Index in PickerGender; no choice (-1) changes nothing.
        /// </summary>
        public int Gender
        {
            get { return gender; }
            set
            {
                // SetProperty returns false for an unchanged value, so picking the same entry
                // again writes nothing; indexes outside 0–1, such as −1, are ignored.
                if (value < 0 || value > 1 || !SetProperty(ref gender, value))
                {
                    return;
                }
                try
                {
                    // The index is cast straight to the enum, so the picker order must match the
                    // enum's values as read in the constructor.
                    Mvx.Resolve<ISettingsFileManager>().Set_settings_user_flags_gender((Cynovex.Gender)value);
                    SettingsManagerValueSetter.isPropertyChanged = true;
                }
                catch (Exception ex)
                {
                    Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                }
            }
        }
    }
}
