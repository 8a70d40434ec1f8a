namespace Cynovex
{
    /// <summary>
    /// Reads and writes a run of bits of a flags register.
    /// </summary>
    internal static class FlagBits
    {
        public static int Get(uint register, int shift, int width)
        {
            return (int)((register >> shift) & ((1u << width) - 1));
        }

        public static uint Set(uint register, int shift, int width, int value)
        {
            uint mask = ((1u << width) - 1) << shift;
            return (register & ~mask) | (((uint)value << shift) & mask);
        }
    }
}
