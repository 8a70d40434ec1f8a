namespace Cynovex
{
    /// <summary>
    /// One lap row of a workout review, as text.
    /// </summary>
    public class WorkoutSplit
    {
        public string LapNumber { get; set; }
        public string LapFormattedTime { get; set; }
        public string SplitTime { get; set; }
        public string Distance { get; set; }
        public string Pace { get; set; }
        public string Speed { get; set; }
        public string Calories { get; set; }
    }
}
