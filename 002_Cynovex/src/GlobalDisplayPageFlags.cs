namespace Cynovex
{
    /// <summary>
    /// Bit view of a profile's display flags: bit 0 auto scroll on, bits 1-3 auto scroll speed.
    /// </summary>
    public class GlobalDisplayPageFlags
    {
        public byte Register { get; set; }

        public bool AutoScrollEN
        {
            get { return FlagBits.Get(Register, 0, 1) == 1; }
            set { Register = (byte)FlagBits.Set(Register, 0, 1, value ? 1 : 0); }
        }

        public int AutoScrollSpeed
        {
            get { return FlagBits.Get(Register, 1, 3); }
            set { Register = (byte)FlagBits.Set(Register, 1, 3, value); }
        }
    }
}
