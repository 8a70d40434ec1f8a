using System;
using System.Collections.Generic;
using System.Globalization;
using Cynovex.Code.Utility;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings
{
    /// <summary>
    /// Base of the pages that edit one workout profile of the connected watch's settings image.
    /// The image keeps durations in ms, distances in metres, pace in ms per km and speed in metres
    /// per hour; the fields show them in the units the watch's unit flags choose. A value out of
    /// range is refused: the page shows why and shows the image's values again.
    /// </summary>
    public abstract class WorkoutSettingsViewModel : BaseViewModel
    {
        public const double MetresPerMile = 1609.344;
        public const int MaxHours = 99;
        public const double MaxDistance = 999.99;
        public const double MaxSpeed = 99.9;

        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        private string viewName, hours, minutes, seconds;

        public int Profile { get; private set; }

        public string ViewName { get { return viewName; } set { SetProperty(ref viewName, value); } }

        /// <summary>The time field (hours, minutes, seconds) of the pages with one time to edit.</summary>
        public string Hours { get { return hours; } set { SetProperty(ref hours, value); } }
        public string Minutes { get { return minutes; } set { SetProperty(ref minutes, value); } }
        public string Seconds { get { return seconds; } set { SetProperty(ref seconds, value); } }

        protected WorkoutProfile WorkoutProfile
        {
            get { return (WorkoutProfile)Profile; }
        }

        protected ISettingsFileManager Settings
        {
            get { return Mvx.Resolve<ISettingsFileManager>(); }
        }

        /// <summary>
        /// The navigation parameter "profile" (a WorkoutProfile value); without it the page keeps
        /// its own.
        /// </summary>
        public void Init(int profile = -1)
        {
            if (profile >= 0)
            {
                Profile = profile;
            }
        }

        public override void Start()
        {
            try
            {
                WatchSettingsDynamicViewModel.LoadWatchSettings();
                Load();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public IMvxCommand BackCommand
        {
            get { return new MvxCommand(GoBack); }
        }

        /// <summary>
        /// Back to the profile's page of the settings tree; the swim profile's pages come from
        /// the swim page.
        /// </summary>
        protected virtual void GoBack()
        {
            if (WorkoutProfile == WorkoutProfile.Swim)
            {
                ShowViewModel<SwimWorkoutsViewModel>(new { profile = Profile });
            }
            else
            {
                ShowViewModel<WatchSettingsDynamicViewModel>(new { profile = Profile });
            }
        }

        public IEnumerable<string> OnOffPickerData
        {
            get { return new[] { AppResources.off, AppResources.on }; }
        }

        /// <summary>
        /// Shows the values the settings image holds.
        /// </summary>
        protected abstract void Load();

        protected bool MetricDistance
        {
            get { return Settings.Get_settings_globalflags_distanceunits() == (int)SystemUnits.SYSTEM_UNITS_METRIC; }
        }

        protected bool MetricPace
        {
            get { return Settings.Get_settings_globalflags_paceunits() == (int)SystemUnits.SYSTEM_UNITS_METRIC; }
        }

        protected bool MetricSpeed
        {
            get { return Settings.Get_settings_globalflags_speedunits() == (int)SystemUnits.SYSTEM_UNITS_METRIC; }
        }

        protected string DistanceUnitsLabel
        {
            get { return MetricDistance ? AppResources.km : AppResources.mi; }
        }

        protected string ProfileName
        {
            get { return WatchSettingsDynamicViewModel.ProfileName(Profile); }
        }

        protected delegate bool Parser<T>(string text, out T value);

        /// <summary>
        /// Writes a field into the image when its text differs from what the image shows; false
        /// (and the refusal shown) when it is out of range.
        /// </summary>
        protected bool Save<T>(string text, string shown, Parser<T> parse, Action<T> set, string from, string to)
        {
            T value;
            if ((text ?? "").Trim() == shown)
            {
                return true;
            }
            if (!parse(text, out value))
            {
                Refuse(from, to);
                return false;
            }
            return Write(() => set(value));
        }

        protected bool SaveTime(string hours, string minutes, string seconds, Func<int> get, Action<int> set)
        {
            string text = string.Join(":", (hours ?? "").Trim(), (minutes ?? "").Trim(), (seconds ?? "").Trim());
            return Save(text, string.Join(":", SplitTime(get())), (string t, out int v) => TryParseTime(hours, minutes, seconds, out v), set, "00:00:00", MaxHours + ":59:59");
        }

        /// <summary>
        /// Shows ms in the time field.
        /// </summary>
        protected void ShowTime(int milliseconds)
        {
            var time = SplitTime(milliseconds);
            Hours = time[0];
            Minutes = time[1];
            Seconds = time[2];
        }

        protected bool SaveDistance(string text, bool metric, Func<int> get, Action<int> set)
        {
            return Save(text, FormatDistance(get(), metric), (string t, out int v) => TryParseDistance(t, metric, out v), set, FormatDistance(0, true), MaxDistance.ToString("0.00", Invariant));
        }

        protected bool SaveMinSec(string text, Func<int> get, Action<int> set)
        {
            return Save(text, FormatMinSec(get()), TryParseMinSec, set, "00:00", "59:59");
        }

        protected bool SavePace(string text, bool metric, Func<int> get, Action<int> set)
        {
            return Save(text, FormatPace(get(), metric), (string t, out int v) => TryParsePace(t, metric, out v), set, "00:00", "59:59");
        }

        protected bool SaveSpeed(string text, bool metric, Func<long> get, Action<long> set)
        {
            return Save(text, FormatSpeed(get(), metric), (string t, out long v) => TryParseSpeed(t, metric, out v), set, "0.0", MaxSpeed.ToString("0.0", Invariant));
        }

        protected bool Write(Action write)
        {
            try
            {
                write();
                Changed();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            return true;
        }

        /// <summary>
        /// The edits are in the image; the page writes it to the watch when it is left.
        /// </summary>
        protected void Changed()
        {
            SettingsManagerValueSetter.isPropertyChanged = true;
        }

        protected void Refuse(string from, string to)
        {
            ToastMessage = string.Format(AppResources.value_range, from, to);
            Load();
        }

        protected void RefuseDistance()
        {
            Refuse(FormatDistance(0, true), MaxDistance.ToString("0.00", Invariant));
        }

        /// <summary>
        /// Metres as miles or kilometres with two decimals.
        /// </summary>
        public static string FormatDistance(int metres, bool metric)
        {
            return (metres / (metric ? 1000.0 : MetresPerMile)).ToString("0.00", Invariant);
        }

        /// <summary>
        /// Miles or kilometres (0 to MaxDistance) as metres.
        /// </summary>
        public static bool TryParseDistance(string text, bool metric, out int metres)
        {
            metres = 0;
            double value;
            if (!double.TryParse((text ?? "").Trim(), NumberStyles.Float, Invariant, out value) || value < 0 || value > MaxDistance)
            {
                return false;
            }
            metres = (int)Math.Round(value * (metric ? 1000.0 : MetresPerMile));
            return true;
        }

        /// <summary>
        /// ms as hours, minutes and seconds.
        /// </summary>
        public static string[] SplitTime(int milliseconds)
        {
            var time = TimeSpan.FromMilliseconds(Math.Max(0, milliseconds));
            return new[] { ((int)time.TotalHours).ToString(Invariant), time.Minutes.ToString("00"), time.Seconds.ToString("00") };
        }

        /// <summary>
        /// Hours (0 to MaxHours), minutes and seconds (0 to 59) as ms; an empty field is 0.
        /// </summary>
        public static bool TryParseTime(string hours, string minutes, string seconds, out int milliseconds)
        {
            milliseconds = 0;
            int h, m, s;
            if (!TryParsePart(hours, MaxHours, out h) || !TryParsePart(minutes, 59, out m) || !TryParsePart(seconds, 59, out s))
            {
                return false;
            }
            milliseconds = ((h * 60 + m) * 60 + s) * 1000;
            return true;
        }

        /// <summary>
        /// ms as mm:ss, to the nearest second.
        /// </summary>
        public static string FormatMinSec(int milliseconds)
        {
            int seconds = (int)Math.Round(Math.Max(0, milliseconds) / 1000.0);
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }

        /// <summary>
        /// m:ss or a number of minutes (0 to 59 each) as ms.
        /// </summary>
        public static bool TryParseMinSec(string text, out int milliseconds)
        {
            milliseconds = 0;
            var parts = (text ?? "").Trim().Split(':');
            int m, s = 0;
            if (parts.Length > 2 || !TryParsePart(parts[0], 59, out m) || (parts.Length == 2 && !TryParsePart(parts[1], 59, out s)))
            {
                return false;
            }
            milliseconds = (m * 60 + s) * 1000;
            return true;
        }

        /// <summary>
        /// Pace in ms per km as mm:ss per mile or per km.
        /// </summary>
        public static string FormatPace(int msPerKm, bool metric)
        {
            return FormatMinSec((int)Math.Round(metric ? msPerKm : msPerKm * MetresPerMile / 1000.0));
        }

        public static bool TryParsePace(string text, bool metric, out int msPerKm)
        {
            int perUnit;
            bool ok = TryParseMinSec(text, out perUnit);
            msPerKm = (int)Math.Round(metric ? perUnit : perUnit * 1000.0 / MetresPerMile);
            return ok;
        }

        /// <summary>
        /// Speed in metres per hour as mph or km/h with one decimal.
        /// </summary>
        public static string FormatSpeed(long metresPerHour, bool metric)
        {
            return (metresPerHour / (metric ? 1000.0 : MetresPerMile)).ToString("0.0", Invariant);
        }

        /// <summary>
        /// mph or km/h (0 to MaxSpeed) as metres per hour.
        /// </summary>
        public static bool TryParseSpeed(string text, bool metric, out long metresPerHour)
        {
            metresPerHour = 0;
            double value;
            if (!double.TryParse((text ?? "").Trim(), NumberStyles.Float, Invariant, out value) || value < 0 || value > MaxSpeed)
            {
                return false;
            }
            metresPerHour = (long)Math.Round(value * (metric ? 1000.0 : MetresPerMile));
            return true;
        }

        private static bool TryParsePart(string text, int max, out int value)
        {
            value = 0;
            text = (text ?? "").Trim();
            return text.Length == 0 || (int.TryParse(text, NumberStyles.None, Invariant, out value) && value <= max);
        }
    }
}
