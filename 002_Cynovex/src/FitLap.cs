using System;

namespace Cynovex
{
    /// <summary>
    /// One FIT lap message. Units: seconds, meters, kcal, meters per second, beats per minute; times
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
        public double AvgHeartRate { get; set; }
        public double MaxHeartRate { get; set; }
        /// <summary>FIT sport: FitSession.SportRunning, SportCycling, SportTransition, SportSwimming...</summary>
        public byte Sport { get; set; }

        public DateTime EndTime
        {
            get { return Timestamp != default(DateTime) ? Timestamp : StartTime.AddSeconds(TotalElapsedTime); }
        }

        /// <summary>Seconds per kilometer at the average speed, 0 without speed.</summary>
        public double AvgPace
        {
            get { return AvgSpeed > 0 ? 1000 / AvgSpeed : 0; }
        }

        /// <summary>Seconds per kilometer at the maximum speed, 0 without speed.</summary>
        public double BestPace
        {
            get { return MaxSpeed > 0 ? 1000 / MaxSpeed : 0; }
        }
    }
}
