namespace Cynovex
{
    /// <summary>
    /// Bit view of the settings image's globalFlags word (units, chime, beep, tap, language, backlight, contrast, time and date format).
    /// </summary>
    public class GlobalFlags
    {
        public uint Register { get; set; }

        private int Get(int shift, int width)
        {
            return FlagBits.Get(Register, shift, width);
        }

        private void Set(int shift, int width, int value)
        {
            Register = FlagBits.Set(Register, shift, width, value);
        }

        public int SystemUnits { get { return Get(0, 2); } set { Set(0, 2, value); } }
        public int DistanceUnits { get { return Get(2, 2); } set { Set(2, 2, value); } }
        public int PaceUnits { get { return Get(4, 2); } set { Set(4, 2, value); } }
        public int SpeedUnits { get { return Get(6, 2); } set { Set(6, 2, value); } }
        public int AltitudeUnits { get { return Get(8, 2); } set { Set(8, 2, value); } }
        public bool HourlyChime { get { return Get(10, 1) == 1; } set { Set(10, 1, value ? 1 : 0); } }
        public bool ButtonBeep { get { return Get(11, 1) == 1; } set { Set(11, 1, value ? 1 : 0); } }
        public bool TapEnabled { get { return Get(12, 1) == 1; } set { Set(12, 1, value ? 1 : 0); } }
        public int TapSensitivity { get { return Get(13, 3); } set { Set(13, 3, value); } }
        public int LanguageIndex { get { return Get(16, 5); } set { Set(16, 5, value); } }
        public int Indiglo { get { return Get(21, 2); } set { Set(21, 2, value); } }
        public int Contrast { get { return Get(23, 4); } set { Set(23, 4, value); } }
        public int TimeFormat { get { return Get(27, 2); } set { Set(27, 2, value); } }
        public int DateFormat { get { return Get(29, 3); } set { Set(29, 3, value); } }
    }
}
