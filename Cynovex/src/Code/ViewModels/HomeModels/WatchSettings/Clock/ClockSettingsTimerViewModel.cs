/*
 * Edits the watch's countdown timer: its hours, minutes and seconds as text, whether it repeats,
 * and a feedback choice of beep, vibrate or both. The constructor reads all three values from the
 * stored watch settings. Save checks the typed time, converts it to milliseconds and writes time,
 * repeat and feedback into the settings image, then shows the stored time again. It also raises
 * the shared changed flag.
 */
using System;
using System.Collections.Generic;
using Cynovex.Code.Utility;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings.Clock
{
    /// <summary>
    /// The watch's countdown timer: its time, whether it repeats, and its feedback.
    /// </summary>
    public class ClockSettingsTimerViewModel : BaseViewModel
    {
        /// <summary>
        /// feedbackSelected holds the picker's text, not its index; Save turns it back into an
        /// index with IndexOf.
        /// </summary>
        private string hours, minutes, seconds, feedbackSelected;
        private int repeatSelectedIndex;

        public ClockSettingsTimerViewModel()
        {
            Title = AppResources.timer;
            RepeatPickerData = new List<string> { AppResources.off, AppResources.on };
            FeedbackPickerData = new List<string> { AppResources.beep, AppResources.vibrate, AppResources.beep_and_vibrate };
            try
            {
                var settings = WatchSettingsDynamicViewModel.LoadWatchSettings();
                ShowTime(settings.Get_settings_timer_time());
                // Any stored non-zero repeat value shows as "on".
                repeatSelectedIndex = settings.Get_settings_timer_repeat() != 0 ? 1 : 0;
                // A stored feedback outside 0..2 is clamped to the nearest end before it picks an
                // entry.
                feedbackSelected = FeedbackPickerData[Math.Max(0, Math.Min(2, settings.Get_settings_timer_feedBack()))];
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public IMvxCommand BackCommand
        {
            get { return new MvxCommand(() => ShowViewModel<WatchSettingsDynamicViewModel>()); }
        }

        public IMvxCommand SaveCommand
        {
            get { return new MvxCommand(Save); }
        }

        public IEnumerable<string> RepeatPickerData { get; private set; }
        public List<string> FeedbackPickerData { get; private set; }

        public string Hours { get { return hours; } set { SetProperty(ref hours, value); } }
        public string Minutes { get { return minutes; } set { SetProperty(ref minutes, value); } }
        public string Seconds { get { return seconds; } set { SetProperty(ref seconds, value); } }
        public int RepeatSelectedIndex { get { return repeatSelectedIndex; } set { SetProperty(ref repeatSelectedIndex, value); } }
        public string FeedbackSelected { get { return feedbackSelected; } set { SetProperty(ref feedbackSelected, value); } }

        private void ShowTime(int milliseconds)
        {
            // A negative value shows as 00:00:00. Hours come from TotalHours, so 90,000,000 ms
            // shows as 25:00:00, not 01:00:00.
            var time = TimeSpan.FromMilliseconds(Math.Max(0, milliseconds));
            Hours = ((int)time.TotalHours).ToString("00");
            Minutes = time.Minutes.ToString("00");
            Seconds = time.Seconds.ToString("00");
        }

        /// <summary>
        /// A time out of 00:00:00-23:59:59 is refused and the fields show the watch's timer again.
        /// </summary>
        private void Save()
        {
            try
            {
                var settings = Mvx.Resolve<ISettingsFileManager>();
                int h, m, s;
                // Each field must parse as an integer. Hours must be 0..23 and minutes and seconds
                // 0..59. Text such as "5" or " 7" that int.TryParse accepts passes.
                if (!int.TryParse(Hours, out h) || !int.TryParse(Minutes, out m) || !int.TryParse(Seconds, out s) || h < 0 || h > 23 || m < 0 || m > 59 || s < 0 || s > 59)
                {
                    ToastMessage = AppResources.invalid_time;
                    // A refused time puts the stored timer back into the fields, so the view never
                    // keeps an unsaved value.
                    ShowTime(settings.Get_settings_timer_time());
                    return;
                }
                // For example, 01:02:03 gives ((1·60 + 2)·60 + 3)·1000 = 3,723,000 ms.
                settings.Set_settings_timer_time(((h * 60 + m) * 60 + s) * 1000);
                settings.Set_settings_timer_repeat((byte)(RepeatSelectedIndex == 1 ? 1 : 0));
                // A text that is no entry makes IndexOf return -1, and that is stored as 0, beep.
                settings.Set_settings_timer_feedBack(Math.Max(0, FeedbackPickerData.IndexOf(FeedbackSelected)));
                // Reading the stored value back reformats the fields with two digits each, so "5"
                // shows as "05".
                ShowTime(settings.Get_settings_timer_time());
                SettingsManagerValueSetter.isPropertyChanged = true;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
