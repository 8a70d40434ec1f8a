namespace Cynovex
{
    /// <summary>
    /// Flags byte of an interval segment: off, or measured by time or by distance.
    /// </summary>
    public enum IntervalSegmentMode : byte
    {
        Off = 0,
        Time = 1,
        Distance = 2
    }
}
