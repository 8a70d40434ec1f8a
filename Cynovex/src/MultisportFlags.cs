namespace Cynovex
{
    /// <summary>
    /// The multisport flags byte (bit 0 transitions timed, bits 1-3 number of legs), read and written whole.
    /// </summary>
    public class MultisportFlags
    {
        public byte Register { get; set; }
    }
}
