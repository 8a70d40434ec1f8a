using System;

namespace Cynovex.Code.ViewModels.LaunchModels
{
    /// <summary>
    /// The user's answers during first-time setup, written to the watch at the end.
    /// </summary>
    public class UserInfo
    {
        public enum Unit
        {
            Imperial,
            Metric,
            Both,
            UserDefined
        }

        public enum TimeFormat
        {
            Meridiem,
            TwentyFourHour
        }

        public int LanguageIndex { get; set; }
        public Gender Gender { get; set; }
        public DateTime BirthDate { get; set; } = new DateTime(1990, 1, 1);
        /// <summary>
        /// Height in centimetres (the setup pages show it in feet and inches or metres).
        /// </summary>
        public int Height { get; set; }
        public Unit UserUnits { get; set; } = Unit.Imperial;
        public Unit SpeedUnits { get; set; } = Unit.Imperial;
        public Unit ElevationUnits { get; set; } = Unit.Imperial;
        public TimeFormat UserTimeFormat { get; set; } = TimeFormat.Meridiem;
        public string WatchName { get; set; }
    }
}
