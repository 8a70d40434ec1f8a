namespace Cynovex
{
    /// <summary>
    /// Bit view of a profile's hands-free flags: bits 0-1 auto lap (0 off, 1 distance, 2 time), bit 2 auto stop/resume on.
    /// </summary>
    public class HandsFreeFlags
    {
        public byte Register { get; set; }

        public int AutoLapMode
        {
            get { return FlagBits.Get(Register, 0, 2); }
            set { Register = (byte)FlagBits.Set(Register, 0, 2, value); }
        }

        public bool AutoStopResumeEN
        {
            get { return FlagBits.Get(Register, 2, 1) == 1; }
            set { Register = (byte)FlagBits.Set(Register, 2, 1, value ? 1 : 0); }
        }
    }
}
