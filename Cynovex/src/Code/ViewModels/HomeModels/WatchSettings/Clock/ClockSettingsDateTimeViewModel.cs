/*
 * Shows the watch's date and time in hour, minute, AM/PM, day, month and year pickers, and keeps
 * its 12/24-hour and date formats in the watch settings. The constructor reads both formats from
 * the stored settings and then shows this computer's clock. Every time or date change rebuilds a
 * DateTime from the picker indexes through SelectedDateTime, writes it to TIME.bin and transfers
 * that file to the watch's SYSTEM folder. A format change writes only the settings image and
 * raises the shared changed flag. Because the hour list and the hour index depend on Is12Hour,
 * TimeFormatIndex must be set before ShowDateTime runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.Utility;
using Cynovex.Code.ViewModels.LaunchModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings.Clock
{
    /// <summary>
    /// The watch's date and time (sent to the watch as TIME.bin at each change, or this
    /// computer's clock on sync) and its time and date formats (settings file).
    /// </summary>
    public class ClockSettingsDateTimeViewModel : BaseViewModel
    {
        public const string TimeFileName = "TIME.bin";
        /// <summary>
        /// Year index 0 is 2000: the picker holds 100 years, 2000 to 2099, and YearIndex is always
        /// the year minus FirstYear.
        /// </summary>
        public const int FirstYear = 2000;
        private List<string> pickerHour, pickerDay;
        private int hourIndex, minuteIndex, dayIndex, meridianIndex, monthIndex, yearIndex;
        private bool isMeridianVisible;

        public ClockSettingsDateTimeViewModel()
        {
            Title = AppResources.time_date;
            PickerMinute = Enumerable.Range(0, 60).Select(m => m.ToString("00")).ToList();
            // DateTimeFormatInfo.MonthNames has a thirteenth entry for thirteen-month calendars,
            // so Take(12) keeps the list aligned with MonthIndex = month − 1.
            PickerMonth = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames.Take(12).ToList();
            PickerYear = Enumerable.Range(FirstYear, 100).Select(y => y.ToString()).ToList();
            PickerMeridian = new List<string> { CultureInfo.InvariantCulture.DateTimeFormat.AMDesignator, CultureInfo.InvariantCulture.DateTimeFormat.PMDesignator };
            PickerTimeFormat = new List<string> { AppResources.hour_12, AppResources.hour_24 };
            PickerDateFormat = new List<string> { "MM.DD.YY", "DD.MM.YY", "YY.MM.DD" };
            try
            {
                var settings = WatchSettingsDynamicViewModel.LoadWatchSettings();
                // The stored time format is capped at 1, the last entry of PickerTimeFormat, so it
                // can be used directly as that picker's index.
                TimeFormatIndex = Math.Min(1, settings.Get_settings_globalflags_timeformat());
                DateFormatIndex = Math.Min(PickerDateFormat.Count() - 1, settings.Get_settings_globalflags_dateformat());
            }
            catch (Exception ex)
            {
                // If the settings cannot be loaded, both format indexes stay 0 and the pickers
                // still show the current time.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            // This must run after the formats are read, because the hour list, HourIndex and the
            // AM/PM visibility all follow Is12Hour.
            ShowDateTime(DateTime.Now);
        }

        public IEnumerable<string> PickerMinute { get; private set; }
        public IEnumerable<string> PickerMonth { get; private set; }
        public IEnumerable<string> PickerYear { get; private set; }
        public IEnumerable<string> PickerMeridian { get; private set; }
        public IEnumerable<string> PickerTimeFormat { get; private set; }
        public IEnumerable<string> PickerDateFormat { get; private set; }
        public int TimeFormatIndex { get; private set; }
        public int DateFormatIndex { get; private set; }

        /// <summary>
        /// The setter casts to List&lt;string&gt;, so only a List&lt;string&gt; may be assigned;
        /// DateChanged also reads pickerDay.Count through that type.
        /// </summary>
        public IEnumerable<string> PickerHour { get { return pickerHour; } set { SetProperty(ref pickerHour, (List<string>)value); } }
        public IEnumerable<string> PickerDay { get { return pickerDay; } set { SetProperty(ref pickerDay, (List<string>)value); } }
        public int HourIndex { get { return hourIndex; } set { SetProperty(ref hourIndex, value); } }
        public int MinuteIndex { get { return minuteIndex; } set { SetProperty(ref minuteIndex, value); } }
        public int DayIndex { get { return dayIndex; } set { SetProperty(ref dayIndex, value); } }
        public int MeridianIndex { get { return meridianIndex; } set { SetProperty(ref meridianIndex, value); } }
        public int MonthIndex { get { return monthIndex; } set { SetProperty(ref monthIndex, value); } }
        public int YearIndex { get { return yearIndex; } set { SetProperty(ref yearIndex, value); } }
        public bool IsMeridianVisible { get { return isMeridianVisible; } set { SetProperty(ref isMeridianVisible, value); } }

        public IMvxCommand BackCommand
        {
            get { return new MvxCommand(() => ShowViewModel<WatchSettingsDynamicViewModel>()); }
        }

        public IMvxCommand SyncDataTimeWithPCCommand
        {
            get { return new MvxCommand(SyncWithPC); }
        }

        public IMvxCommand TimeSelectionChangeCommand
        {
            get { return new MvxCommand(SendTime); }
        }

        public IMvxCommand DateSelectionChangeCommand
        {
            get { return new MvxCommand(DateChanged); }
        }

        public ICommand TimeFormatCommand
        {
            get { return new MvxCommand<int>(SetTimeFormat); }
        }

        public ICommand DateFormatCommand
        {
            get { return new MvxCommand<int>(SetDateFormat); }
        }

        private bool Is12Hour
        {
            get { return TimeFormatIndex == (int)UserInfo.TimeFormat.Meridiem; }
        }

        /// <summary>
        /// The date and time the pickers show, seconds from this computer's clock.
        /// </summary>
        public DateTime SelectedDateTime
        {
            get
            {
                // In 12-hour mode list item i shows hour i + 1. For example, index 11 ("12") with
                // AM gives 0, index 11 with PM gives 12, and index 0 ("1") with PM gives 13. In
                // 24-hour mode the index is the hour itself.
                int hour = Is12Hour ? (HourIndex + 1) % 12 + 12 * MeridianIndex : HourIndex;
                // The seconds come from the live clock because there is no seconds picker. Indexes
                // that form no valid date, such as day 31 in a 30-day month, make this constructor
                // throw.
                return new DateTime(FirstYear + YearIndex, MonthIndex + 1, DayIndex + 1, hour, MinuteIndex, DateTime.Now.Second);
            }
        }

        private void ShowDateTime(DateTime value)
        {
            IsMeridianVisible = Is12Hour;
            // The list is replaced before HourIndex is set, so the new index refers to the new
            // list. In 12-hour mode hour 0 maps to (0 + 11) % 12 = 11, which is "12" with AM, and
            // hour 13 maps to 0, which is "1" with PM.
            PickerHour = Is12Hour ? Enumerable.Range(1, 12).Select(h => h.ToString()).ToList() : Enumerable.Range(0, 24).Select(h => h.ToString("00")).ToList();
            HourIndex = Is12Hour ? (value.Hour + 11) % 12 : value.Hour;
            // MeridianIndex is set in 24-hour mode as well, so a later switch to 12 hours reads a
            // correct AM/PM.
            MeridianIndex = value.Hour >= 12 ? 1 : 0;
            MinuteIndex = value.Minute;
            // A year before 2000 is shown as 2000, but the day list below still uses the real
            // year.
            YearIndex = Math.Max(0, value.Year - FirstYear);
            MonthIndex = value.Month - 1;
            // The day list is rebuilt for the shown month before DayIndex is set, so a 31st of a
            // month stays in range.
            PickerDay = Enumerable.Range(1, DateTime.DaysInMonth(value.Year, value.Month)).Select(d => d.ToString()).ToList();
            DayIndex = value.Day - 1;
            // SetProperty raises only when a value changes. HourIndex is raised again here so a
            // view bound to the freshly replaced hour list gets the index even when it kept the
            // same number.
            RaisePropertyChanged(() => HourIndex);
        }

        /// <summary>
        /// The day list follows the month's length; a day past its end becomes the month's last.
        /// </summary>
        private void DateChanged()
        {
            // A box whose typed text matches no item has index -1, and then there is no month or
            // year to check.
            if (MonthIndex < 0 || YearIndex < 0)
            {
                return;
            }
            // For example, February 2024 (YearIndex 24, MonthIndex 1) gives 29 days.
            int days = DateTime.DaysInMonth(FirstYear + YearIndex, MonthIndex + 1);
            if (pickerDay.Count != days)
            {
                PickerDay = Enumerable.Range(1, days).Select(d => d.ToString()).ToList();
            }
            // If the 31st was selected and the month changes to April, DayIndex 30 becomes 29, the
            // 30th. A negative index becomes 0, the 1st.
            if (DayIndex >= days || DayIndex < 0)
            {
                DayIndex = DayIndex < 0 ? 0 : days - 1;
            }
            // This is raised even if DayIndex did not change, so the picker reselects its item
            // after the day list has been replaced.
            RaisePropertyChanged(() => DayIndex);
            SendTime();
        }

        private void SyncWithPC()
        {
            // The pickers are reset from the clock first, so SendTime rebuilds exactly that time.
            ShowDateTime(DateTime.Now);
            SendTime();
        }

        private void SendTime()
        {
            // A typed text that is no item leaves its box's index at -1: there is no time to send.
            if (new[] { HourIndex, MinuteIndex, MeridianIndex, MonthIndex, YearIndex }.Min() < 0)
            {
                return;
            }
            try
            {
                // TIME.bin is written first and then transferred to the watch's SYSTEM folder. A
                // failure in either step is only logged, and the pickers keep what they show.
                var fileManager = Mvx.Resolve<IFileManager>();
                fileManager.WriteTime(SelectedDateTime);
                fileManager.TransferFileToMTP(TimeFileName, WatchFolders.SYSTEM.ToString());
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// 12 or 24 hour: the shown time stays the same, the hour list and AM/PM follow.
        /// </summary>
        private void SetTimeFormat(int index)
        {
            if (index < 0 || index > 1)
            {
                return;
            }
            // The time is captured before TimeFormatIndex changes, because SelectedDateTime reads
            // HourIndex according to Is12Hour. For example, 24-hour index 13 gives 13:00, which
            // then shows as "1" PM.
            var shown = SelectedDateTime;
            TimeFormatIndex = index;
            // Only the settings image changes here; the watch's time is not sent again.
            Mvx.Resolve<ISettingsFileManager>().Set_settings_globalflags_timeformat(index);
            SettingsManagerValueSetter.isPropertyChanged = true;
            ShowDateTime(shown);
        }

        private void SetDateFormat(int index)
        {
            // The index must name an entry of PickerDateFormat, which has 0 to 2 here.
            if (index < 0 || index >= PickerDateFormat.Count())
            {
                return;
            }
            DateFormatIndex = index;
            Mvx.Resolve<ISettingsFileManager>().Set_settings_globalflags_dateformat(index);
            SettingsManagerValueSetter.isPropertyChanged = true;
        }
    }
}
