using System;

namespace Cynovex
{
    /// <summary>
    /// One FIT lap message. Units: seconds, meters, kcal, meters per second; times
    /// in UTC. A total the watch did not write is 0 (TIFitParser.FillSummary computes what it can).
    /// </summary>
    public class FitLap
    {
        public DateTime StartTime { get; set; }
        /// <summary>Time the message was written: the end of the lap or session.</summary>
        public DateTime Timestamp { get; set; }
        public double TotalElapsedTime { get; set; }
        public double TotalTimerTime { get; set; }
        public double TotalDistance { get; set; }
        public double TotalCalories { get; set; }
        public double AvgSpeed { get; set; }
        public double MaxSpeed { get; set; }
        public double TotalAscent { get; set; }
        public double TotalDescent { get; set; }
        /// <summary>FIT sport: FitSession.SportRunning, SportCycling, SportTransition, SportSwimming...</summary>
        public byte Sport { get; set; }

        public DateTime EndTime
        {
            get { return Timestamp != default(DateTime) ? Timestamp : StartTime.AddSeconds(TotalElapsedTime); }
        }
    }
}
