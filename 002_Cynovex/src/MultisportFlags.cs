namespace Cynovex
{
    /// <summary>
    /// Bit view of the multisport flags: bit 0 transitions timed, bits 1-3 number of legs.
    /// </summary>
    public class MultisportFlags
    {
        public byte Register { get; set; }

        public bool TransitionEN
        {
            get { return FlagBits.Get(Register, 0, 1) == 1; }
            set { Register = (byte)FlagBits.Set(Register, 0, 1, value ? 1 : 0); }
        }

        public int NumberOfSports
        {
            get { return FlagBits.Get(Register, 1, 3); }
            set { Register = (byte)FlagBits.Set(Register, 1, 3, value); }
        }
    }
}
