namespace Cynovex
{
    /// <summary>
    /// Index of a workout profile in the settings image (5 profiles).
    /// </summary>
    public enum WorkoutProfile
    {
        Run = 0,
        Bike = 1,
        Swim = 2,
        Multisport = 3,
        Other = 4
    }
}
