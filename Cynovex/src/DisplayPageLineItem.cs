namespace Cynovex
{
    /// <summary>
    /// What a line of a display page shows (stored as a byte).
    /// </summary>
    public enum DisplayPageLineItem : byte
    {
        None = 0,
        ChronoTime,
        LapTime,
        Distance,
        LapDistance,
        Pace,
        AveragePace,
        LapPace,
        Speed,
        AverageSpeed,
        LapSpeed,
        MaxSpeed,
        Calories,
        Elevation,
        Ascent,
        Descent,
        LapNumber,
        TimeOfDay
    }
}
