namespace Cynovex
{
    /// <summary>
    /// Bit view of a profile's hands-free flags: bits 0-1 auto lap (0 off, 1 distance, 2 time); bit 2 (auto stop/resume on) is kept as it is.
    /// </summary>
    public class HandsFreeFlags
    {
        public byte Register { get; set; }

        public int AutoLapMode
        {
            get { return FlagBits.Get(Register, 0, 2); }
            set { Register = (byte)FlagBits.Set(Register, 0, 2, value); }
        }
    }
}
