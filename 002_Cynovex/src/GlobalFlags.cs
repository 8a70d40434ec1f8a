namespace Cynovex
{
    /// <summary>
    /// Bit view of the settings image's globalFlags word (units, chime, beep, tap, language, backlight, contrast, time and date format).
    /// </summary>
    public class GlobalFlags
    {
        public uint Register { get; set; }

        public int SystemUnits
        {
            get { return FlagBits.Get(Register, 0, 2); }
            set { Register = (uint)FlagBits.Set(Register, 0, 2, value); }
        }

        public int DistanceUnits
        {
            get { return FlagBits.Get(Register, 2, 2); }
            set { Register = (uint)FlagBits.Set(Register, 2, 2, value); }
        }

        public int PaceUnits
        {
            get { return FlagBits.Get(Register, 4, 2); }
            set { Register = (uint)FlagBits.Set(Register, 4, 2, value); }
        }

        public int SpeedUnits
        {
            get { return FlagBits.Get(Register, 6, 2); }
            set { Register = (uint)FlagBits.Set(Register, 6, 2, value); }
        }

        public int AltitudeUnits
        {
            get { return FlagBits.Get(Register, 8, 2); }
            set { Register = (uint)FlagBits.Set(Register, 8, 2, value); }
        }

        public bool HourlyChime
        {
            get { return FlagBits.Get(Register, 10, 1) == 1; }
            set { Register = (uint)FlagBits.Set(Register, 10, 1, value ? 1 : 0); }
        }

        public bool ButtonBeep
        {
            get { return FlagBits.Get(Register, 11, 1) == 1; }
            set { Register = (uint)FlagBits.Set(Register, 11, 1, value ? 1 : 0); }
        }

        public bool TapEnabled
        {
            get { return FlagBits.Get(Register, 12, 1) == 1; }
            set { Register = (uint)FlagBits.Set(Register, 12, 1, value ? 1 : 0); }
        }

        public int TapSensitivity
        {
            get { return FlagBits.Get(Register, 13, 3); }
            set { Register = (uint)FlagBits.Set(Register, 13, 3, value); }
        }

        public int LanguageIndex
        {
            get { return FlagBits.Get(Register, 16, 5); }
            set { Register = (uint)FlagBits.Set(Register, 16, 5, value); }
        }

        public int Indiglo
        {
            get { return FlagBits.Get(Register, 21, 2); }
            set { Register = (uint)FlagBits.Set(Register, 21, 2, value); }
        }

        public int Contrast
        {
            get { return FlagBits.Get(Register, 23, 4); }
            set { Register = (uint)FlagBits.Set(Register, 23, 4, value); }
        }

        public int TimeFormat
        {
            get { return FlagBits.Get(Register, 27, 2); }
            set { Register = (uint)FlagBits.Set(Register, 27, 2, value); }
        }

        public int DateFormat
        {
            get { return FlagBits.Get(Register, 29, 3); }
            set { Register = (uint)FlagBits.Set(Register, 29, 3, value); }
        }
    }
}
