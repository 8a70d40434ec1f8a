namespace Cynovex
{
    /// <summary>
    /// Bit view of a display page's flags: bit 0 page shown, bits 1-3 number of lines (1-4).
    /// </summary>
    public class DisplayPageFlags
    {
        public byte Register { get; set; }

        public bool Enabled
        {
            get { return FlagBits.Get(Register, 0, 1) == 1; }
            set { Register = (byte)FlagBits.Set(Register, 0, 1, value ? 1 : 0); }
        }

        public int NumberOfLines
        {
            get { return FlagBits.Get(Register, 1, 3); }
            set { Register = (byte)FlagBits.Set(Register, 1, 3, value); }
        }
    }
}
