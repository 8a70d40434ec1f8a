namespace Cynovex
{
    /// <summary>
    /// The settings image's globalFlags word (units, chime, beep, tap, language, backlight, contrast, time and date format), read and written whole.
    /// </summary>
    public class GlobalFlags
    {
        public uint Register { get; set; }
    }
}
