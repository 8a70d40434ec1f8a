using System;

namespace Cynovex
{
    /// <summary>
    /// One FIT record message (a sample of the workout). A value the watch did not record is null.
    /// Units: degrees, meters, meters per second; time in UTC.
    /// </summary>
    public class FitRecord
    {
        public DateTime Timestamp { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? Distance { get; set; }
        public double? Speed { get; set; }
        public double? Altitude { get; set; }
    }
}
