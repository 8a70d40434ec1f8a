using System;
using System.Collections.Generic;
using System.Linq;

namespace Cynovex
{
    /// <summary>
    /// A decoded FIT activity file: file_id, activity, sessions (several for multisport, legs and
    /// transitions in order), laps and records, each list in file order.
    /// </summary>
    public class FitActivity
    {
        public FitActivity()
        {
            Sessions = new List<FitSession>();
            Laps = new List<FitLap>();
            Records = new List<FitRecord>();
        }

        public DateTime TimeCreated { get; set; }
        /// <summary>activity.type: Manual, or AutoMultiSport for a multisport workout.</summary>
        public Dynastream.Fit.Activity Type { get; set; }
        public List<FitSession> Sessions { get; set; }
        public List<FitLap> Laps { get; set; }
        public List<FitRecord> Records { get; set; }

        public bool IsMultiSport
        {
            get { return Sessions.Count > 1 || Type == Dynastream.Fit.Activity.AutoMultiSport; }
        }

        /// <summary>Laps that start within the session.</summary>
        public List<FitLap> GetLaps(FitSession session)
        {
            return Laps.Where(l => l.StartTime >= session.StartTime && l.StartTime < session.EndTime).ToList();
        }

        /// <summary>Records from the start to the end of a session or lap, ends included.</summary>
        public List<FitRecord> GetRecords(FitLap lap)
        {
            return Records.Where(r => r.Timestamp >= lap.StartTime && r.Timestamp <= lap.EndTime).ToList();
        }
    }
}
