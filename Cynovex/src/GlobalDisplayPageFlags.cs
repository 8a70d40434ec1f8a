namespace Cynovex
{
    /// <summary>
    /// A profile's display flags byte (bit 0 auto scroll on, bits 1-3 auto scroll speed), read and written whole.
    /// </summary>
    public class GlobalDisplayPageFlags
    {
        public byte Register { get; set; }
    }
}
