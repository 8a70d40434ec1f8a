/*
 * Shows and edits the watch's three alarms, held in parallel three-slot arrays indexed by alarm 0
 * to 2. The constructor reads every alarm from the settings once. After that, each numbered
 * property routes to a shared helper (SetTime, Set or SetDay), which validates, updates its slot,
 * raises the change and calls Save. Save writes the whole alarm back at once. Times are kept as
 * display text: in 12-hour form with a separate AM/PM index when the watch uses the meridiem
 * format. They are rebuilt into 24-hour time only in Save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Cynovex.Code.Utility;
using Cynovex.Code.ViewModels.LaunchModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings.Clock
{
    /// <summary>
    /// The watch's three alarms: time, on or off, repeat (once, daily, or custom days) and
    /// feedback, written into the settings image as they change.
    /// </summary>
    public class AlarmViewModel : BaseViewModel
    {
        public const int RepeatOnce = 0, RepeatDaily = 1, RepeatCustom = 2;
        /// <summary>
        /// Seven day bits, 0 to 6, one per custom-repeat checkbox; all set means daily, none means
        /// once.
        /// </summary>
        public const byte AllDays = 0x7F;
        private readonly string[] times = new string[3];
        private readonly int[] meridian = new int[3], onOff = new int[3], repeat = new int[3], feedback = new int[3];
        private readonly byte[] days = new byte[3];
        /// <summary>
        /// Last text refused by SetTime, so the same text coming back is ignored instead of toasted
        /// again.
        /// </summary>
        private string rejectedTime;

        public AlarmViewModel()
        {
            Title = AppResources.alarms;
            // Invariant-culture designators, index 0 AM and 1 PM, matching the meridian array.
            MeridianPickerData = new List<string> { CultureInfo.InvariantCulture.DateTimeFormat.AMDesignator, CultureInfo.InvariantCulture.DateTimeFormat.PMDesignator };
            PickerData = new List<string> { AppResources.off, AppResources.on };
            RepeatPickerData = new List<string> { AppResources.once, AppResources.daily, AppResources.Custom };
            FeedbackPickerData = new List<string> { AppResources.beep, AppResources.vibrate, AppResources.beep_and_vibrate };
            try
            {
                var settings = WatchSettingsDynamicViewModel.LoadWatchSettings();
                // Read before the loop because FormatTime depends on it.
                IsMeridianVisible = settings.Get_settings_globalflags_timeformat() == (int)UserInfo.TimeFormat.Meridiem;
                for (uint i = 0; i < 3; i++)
                {
                    var time = settings.Get_settings_alarms_time(i);
                    times[i] = FormatTime(time.Hour, time.Minute);
                    // Any hour from 12 on sets PM, so 00:xx is AM and 12:xx is PM.
                    meridian[i] = time.Hour >= 12 ? 1 : 0;
                    onOff[i] = settings.Get_settings_alarms_enableFlag(i) != 0 ? 1 : 0;
                    // Only the low seven bits are kept.
                    days[i] = (byte)(settings.Get_settings_alarms_DOWMask(i) & AllDays);
                    // Repeat follows the mask: 0 is once, 0x7F is daily, and anything else is
                    // custom, for example 0x05 (days 0 and 2).
                    repeat[i] = days[i] == 0 ? RepeatOnce : days[i] == AllDays ? RepeatDaily : RepeatCustom;
                    // Clamped to 2, the last of the three feedback entries.
                    feedback[i] = Math.Min(2, (int)settings.Get_settings_alarms_feedBack(i));
                }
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

        public IEnumerable<string> MeridianPickerData { get; private set; }
        public IEnumerable<string> PickerData { get; private set; }
        public IEnumerable<string> RepeatPickerData { get; private set; }
        public IEnumerable<string> FeedbackPickerData { get; private set; }
        public bool IsMeridianVisible { get; private set; }

        public string Time1 { get { return times[0]; } set { SetTime(0, value); } }
        public string Time2 { get { return times[1]; } set { SetTime(1, value); } }
        public string Time3 { get { return times[2]; } set { SetTime(2, value); } }
        public int Meridian1SelectedIndex { get { return meridian[0]; } set { Set(meridian, 0, value); } }
        public int Meridian2SelectedIndex { get { return meridian[1]; } set { Set(meridian, 1, value); } }
        public int Meridian3SelectedIndex { get { return meridian[2]; } set { Set(meridian, 2, value); } }
        public int TimeOnOff1SelectedIndex { get { return onOff[0]; } set { Set(onOff, 0, value); } }
        public int TimeOnOff2SelectedIndex { get { return onOff[1]; } set { Set(onOff, 1, value); } }
        public int TimeOnOff3SelectedIndex { get { return onOff[2]; } set { Set(onOff, 2, value); } }
        public int Repeat1SelectedIndex { get { return repeat[0]; } set { Set(repeat, 0, value); } }
        public int Repeat2SelectedIndex { get { return repeat[1]; } set { Set(repeat, 1, value); } }
        public int Repeat3SelectedIndex { get { return repeat[2]; } set { Set(repeat, 2, value); } }
        public int Feedback1SelectedIndex { get { return feedback[0]; } set { Set(feedback, 0, value); } }
        public int Feedback2SelectedIndex { get { return feedback[1]; } set { Set(feedback, 1, value); } }
        public int Feedback3SelectedIndex { get { return feedback[2]; } set { Set(feedback, 2, value); } }
        public bool EnableAlarm1 { get { return onOff[0] == 1; } }
        public bool EnableAlarm2 { get { return onOff[1] == 1; } }
        public bool EnableAlarm3 { get { return onOff[2] == 1; } }

        /// <summary>
        /// Property names must stay "RepeatCustom" plus the alarm digit plus the day digit, because
        /// SetDay and RaiseDays build them that way.
        /// </summary>
        public bool RepeatCustom00 { get { return Day(0, 0); } set { SetDay(0, 0, value); } }
        public bool RepeatCustom01 { get { return Day(0, 1); } set { SetDay(0, 1, value); } }
        public bool RepeatCustom02 { get { return Day(0, 2); } set { SetDay(0, 2, value); } }
        public bool RepeatCustom03 { get { return Day(0, 3); } set { SetDay(0, 3, value); } }
        public bool RepeatCustom04 { get { return Day(0, 4); } set { SetDay(0, 4, value); } }
        public bool RepeatCustom05 { get { return Day(0, 5); } set { SetDay(0, 5, value); } }
        public bool RepeatCustom06 { get { return Day(0, 6); } set { SetDay(0, 6, value); } }
        public bool RepeatCustom10 { get { return Day(1, 0); } set { SetDay(1, 0, value); } }
        public bool RepeatCustom11 { get { return Day(1, 1); } set { SetDay(1, 1, value); } }
        public bool RepeatCustom12 { get { return Day(1, 2); } set { SetDay(1, 2, value); } }
        public bool RepeatCustom13 { get { return Day(1, 3); } set { SetDay(1, 3, value); } }
        public bool RepeatCustom14 { get { return Day(1, 4); } set { SetDay(1, 4, value); } }
        public bool RepeatCustom15 { get { return Day(1, 5); } set { SetDay(1, 5, value); } }
        public bool RepeatCustom16 { get { return Day(1, 6); } set { SetDay(1, 6, value); } }
        public bool RepeatCustom20 { get { return Day(2, 0); } set { SetDay(2, 0, value); } }
        public bool RepeatCustom21 { get { return Day(2, 1); } set { SetDay(2, 1, value); } }
        public bool RepeatCustom22 { get { return Day(2, 2); } set { SetDay(2, 2, value); } }
        public bool RepeatCustom23 { get { return Day(2, 3); } set { SetDay(2, 3, value); } }
        public bool RepeatCustom24 { get { return Day(2, 4); } set { SetDay(2, 4, value); } }
        public bool RepeatCustom25 { get { return Day(2, 5); } set { SetDay(2, 5, value); } }
        public bool RepeatCustom26 { get { return Day(2, 6); } set { SetDay(2, 6, value); } }

        private string FormatTime(int hour, int minute)
        {
            // In 12-hour mode, hours map 0 to 12, 13 to 1 and 12 to 12, so 13:05 shows "01:05".
            // Otherwise the hour is padded to two digits.
            return string.Format("{0:00}:{1:00}", IsMeridianVisible ? (hour + 11) % 12 + 1 : hour, minute);
        }

        /// <summary>
        /// A time the watch can't hold (not h:mm, hour past 12 or 23, minute past 59) is refused:
        /// the field shows the alarm's time again.
        /// </summary>
        private void SetTime(int alarm, string value, [CallerMemberName] string name = null)
        {
            if (value == times[alarm] || value == rejectedTime)
            {
                return;
            }
            // Accepts one or two hour digits, a colon and two minute digits, with spaces allowed
            // around them. A non-match leaves the hour at -1, which always fails the range check
            // below.
            var match = Regex.Match(value ?? "", @"^\s*(\d{1,2}):(\d{2})\s*$");
            int hour = match.Success ? int.Parse(match.Groups[1].Value) : -1;
            int minute = match.Success ? int.Parse(match.Groups[2].Value) : -1;
            // 12-hour mode allows hours 1 to 12 and 24-hour mode 0 to 23. Minutes cannot be
            // negative after the pattern, so only the upper bound is tested.
            if (hour < (IsMeridianVisible ? 1 : 0) || hour > (IsMeridianVisible ? 12 : 23) || minute > 59)
            {
                rejectedTime = value;
                ToastMessage = AppResources.invalid_time;
                // Raised after the field's own update, so the field shows the alarm's time again.
                Task.Run(() => RaisePropertyChanged(name));
                return;
            }
            rejectedTime = null;
            // In 12-hour mode, 12 is stored as 0 so that FormatTime shows it as 12 again. For
            // example, "7:5" fails the pattern, but "7:05" is stored as "07:05".
            times[alarm] = FormatTime(IsMeridianVisible ? hour % 12 : hour, minute);
            RaisePropertyChanged(name);
            Save(alarm);
        }

        private void Set(int[] values, int alarm, int value, [CallerMemberName] string name = null)
        {
            // Negative indexes (no selection) and unchanged values are ignored.
            if (value < 0 || values[alarm] == value)
            {
                return;
            }
            values[alarm] = value;
            RaisePropertyChanged(name);
            // The array is identified by reference. Choosing once or daily rewrites the day mask
            // to 0 or 0x7F and refreshes all seven checkboxes; choosing custom keeps the current
            // days.
            if (values == repeat && value != RepeatCustom)
            {
                days[alarm] = value == RepeatDaily ? AllDays : (byte)0;
                RaiseDays(alarm);
            }
            if (values == onOff)
            {
                // String concatenation gives EnableAlarm1 to EnableAlarm3 for slots 0 to 2.
                RaisePropertyChanged("EnableAlarm" + (alarm + 1));
            }
            Save(alarm);
        }

        private bool Day(int alarm, int day)
        {
            // Tests bit day of the alarm's mask, for example day 2 tests 0x04.
            return (days[alarm] & (1 << day)) != 0;
        }

        private void SetDay(int alarm, int day, bool value)
        {
            if (Day(alarm, day) == value)
            {
                return;
            }
            // Setting or clearing a day does not change the repeat index, so a custom alarm keeps
            // custom repeat even with all days or no days ticked.
            days[alarm] = (byte)(value ? days[alarm] | (1 << day) : days[alarm] & ~(1 << day));
            // "RepeatCustom" + alarm + day concatenates left to right, giving for example
            // "RepeatCustom12" for alarm 1, day 2.
            RaisePropertyChanged("RepeatCustom" + alarm + day);
            Save(alarm);
        }

        private void RaiseDays(int alarm)
        {
            for (int day = 0; day < 7; day++)
            {
                RaisePropertyChanged("RepeatCustom" + alarm + day);
            }
        }

        /// <summary>
        /// The alarm into the settings image: a one-time alarm is dated its next occurrence, a
        /// repeating one today (the watch needs a valid date either way).
        /// </summary>
        private void Save(int alarm)
        {
            try
            {
                var parts = times[alarm].Split(':');
                int hour = int.Parse(parts[0]);
                if (IsMeridianVisible)
                {
                    // The 12-hour text becomes 24-hour time: "12:30" with PM gives 0 + 12 = 12,
                    // and with AM gives 0; "07:00" with PM gives 19.
                    hour = hour % 12 + 12 * meridian[alarm];
                }
                var time = DateTime.Today.AddHours(hour).AddMinutes(int.Parse(parts[1]));
                // A custom repeat with no days ticked writes mask 0 and is dated like a one-time
                // alarm.
                byte mask = repeat[alarm] == RepeatDaily ? AllDays : repeat[alarm] == RepeatCustom ? days[alarm] : (byte)0;
                var settings = Mvx.Resolve<ISettingsFileManager>();
                uint i = (uint)alarm;
                settings.Set_settings_alarms_time(i, time);
                // For example, at 18:00 a one-time 07:00 alarm is dated tomorrow, while a one-time
                // 20:00 alarm is dated today.
                settings.Set_settings_alarms_date(i, mask == 0 && time <= DateTime.Now ? DateTime.Today.AddDays(1) : DateTime.Today);
                settings.Set_settings_alarms_enableFlag(i, (byte)onOff[alarm]);
                settings.Set_settings_alarms_DOWMask(i, mask);
                settings.Set_settings_alarms_feedBack(i, (byte)feedback[alarm]);
                SettingsManagerValueSetter.isPropertyChanged = true;
            }
            catch (Exception ex)
            {
                // Errors are only logged; the slot keeps its edited values in memory even if
                // nothing was written.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
