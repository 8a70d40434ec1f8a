/*
 * Lets the user pick the time of day and a 12- or 24-hour format, keeping the hour as 0-23
 * internally and mapping it to picker indexes for the chosen format. Go combines the date chosen
 * earlier with this time into an offset from the computer's clock. It then runs the shared save of
 * all setup answers and moves on to the firmware page only when the watch save succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cynovex.Code.ViewModels.LaunchModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The time of day and the 12/24-hour format. Next writes every answer of the setup to the
    /// watch and the user's profile.
    /// </summary>
    public class TimeViewModel : SetupStepViewModel
    {
        private int hour;
        private int minuteIndex;
        private int secondIndex;

        public TimeViewModel()
        {
            // Starting from the computer's time plus the stored offset shows the time chosen
            // earlier when the user returns to this page.
            var now = DateTime.Now + WatchClockOffset;
            hour = now.Hour;
            minuteIndex = now.Minute;
            secondIndex = now.Second;
        }

        private bool Is12Hour
        {
            get { return Item.UserTimeFormat == UserInfo.TimeFormat.Meridiem; }
        }

        public List<string> PickerHour
        {
            // The 12-hour list reads 1 to 12 with no padding; the 24-hour list reads 00 to 23.
            get { return Is12Hour ? Enumerable.Range(1, 12).Select(h => h.ToString()).ToList() : Enumerable.Range(0, 24).Select(h => h.ToString("00")).ToList(); }
        }

        public List<string> PickerMinute
        {
            get { return Enumerable.Range(0, 60).Select(m => m.ToString("00")).ToList(); }
        }

        public List<string> PickerSecond
        {
            get { return PickerMinute; }
        }

        public List<string> PickerMeridian
        {
            get { return new List<string> { "AM", "PM" }; }
        }

        public int HourIndex
        {
            // Hour 0 maps to index 11 ("12"), hour 13 to index 0 ("1"), and hour 12 to index 11.
            get { return Is12Hour ? (hour + 11) % 12 : hour; }
            set
            {
                // In 12-hour mode, index 11 gives hour 0 or 12 and index 2 gives 3 or 15, keeping
                // the current AM/PM half; out-of-range indexes are clamped.
                hour = Is12Hour ? (Math.Max(0, Math.Min(11, value)) + 1) % 12 + (hour >= 12 ? 12 : 0) : Math.Max(0, Math.Min(23, value));
                RaiseTime();
            }
        }

        public int MinuteIndex
        {
            get { return minuteIndex; }
            set { minuteIndex = Math.Max(0, Math.Min(59, value)); RaiseTime(); }
        }

        public int SecondIndex
        {
            get { return secondIndex; }
            set { secondIndex = Math.Max(0, Math.Min(59, value)); RaiseTime(); }
        }

        public int MeridianIndex
        {
            get { return hour >= 12 ? 1 : 0; }
            // Switching to PM at hour 3 gives 15; switching to AM at hour 15 gives 3.
            set { hour = hour % 12 + (value == 1 ? 12 : 0); RaiseTime(); }
        }

        public string CurrentHour
        {
            get { return PickerHour[HourIndex]; }
        }

        public string CurrentMinute
        {
            get { return PickerMinute[minuteIndex]; }
        }

        public string CurrentSecond
        {
            get { return PickerSecond[secondIndex]; }
        }

        public string CurrentMeridian
        {
            get { return PickerMeridian[MeridianIndex]; }
        }

        /// <summary>
        /// The chosen time of day, 0-23 h.
        /// </summary>
        public TimeSpan TimeOfDay
        {
            get { return new TimeSpan(hour, minuteIndex, secondIndex); }
        }

        /// <summary>
        /// The format button's tag: 0 = 12-hour, 1 = 24-hour.
        /// </summary>
        public IMvxCommand TimeFormatCommand
        {
            // PickerHour is raised before the current values because the hour text is looked up by
            // index in the new list.
            get { return new MvxCommand<int>(tag => { Item.UserTimeFormat = tag == 1 ? UserInfo.TimeFormat.TwentyFourHour : UserInfo.TimeFormat.Meridiem; RaisePropertyChanged(() => PickerHour); RaiseTime(); }); }
        }

        private void RaiseTime()
        {
            RaisePropertyChanged(() => CurrentHour);
            RaisePropertyChanged(() => CurrentMinute);
            RaisePropertyChanged(() => CurrentSecond);
            RaisePropertyChanged(() => CurrentMeridian);
        }

        protected override async void Go()
        {
            // The busy flag stops a second tap from saving twice while the first save is still
            // running.
            if (IsBusy)
            {
                return;
            }
            try
            {
                IsBusy = true;
                // For example, with WatchDate set to today and 10:00:00 chosen at 09:58:00, the
                // offset is +2 minutes, which SaveSetupAsync adds to the time written to the
                // watch.
                WatchClockOffset = WatchDate + TimeOfDay - DateTime.Now;
                if (await SaveSetupAsync())
                {
                    Next<FirmwareUpdateViewModel>();
                }
                else
                {
                    // A false result means the watch settings were not saved, so the user is asked
                    // to connect the watch.
                    ToastMessage = AppResources.Connect_your_watch;
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
