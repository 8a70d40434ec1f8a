namespace FitShared
{
    /// <summary>
    /// File-level FIT helpers shared by the workout parser and the workout sync: recognising a
    /// whole FIT file, its CRC-16 and the FIT date_time type.
    /// </summary>
    public interface IFitManager
    {
        bool IsFitFile(byte[] fitBytes);

        ushort GetCrc(byte[] data, int offset, int count);

        System.DateTime GetDateTime(uint fitTime);
    }
}
