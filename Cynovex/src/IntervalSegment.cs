namespace Cynovex
{
    /// <summary>
    /// Index of an interval-workout segment (4 segments).
    /// </summary>
    public enum IntervalSegment
    {
        Warmup = 0,
        Segment1,
        Segment2,
        Cooldown
    }
}
