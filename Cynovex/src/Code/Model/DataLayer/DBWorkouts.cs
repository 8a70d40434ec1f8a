using System;
using SQLite;

namespace Cynovex.Code.Model.DataLayer
{
    /// <summary>
    /// A workout read from a watch: the FIT file as the watch wrote it and the summary the parser
    /// computes. Units: seconds, meters, kcal; times in UTC.
    /// </summary>
    public class DBWorkouts
    {
        [PrimaryKey, AutoIncrement]
        public int LocalID { get; set; }
        [Indexed]
        public int WatchLocalID { get; set; }
        /// <summary>Name of the file on the watch, e.g. "2024-05-D0001.FIT" (folder-file).</summary>
        public string FileName { get; set; }
        public byte[] WorkoutFile { get; set; }
        public string WorkoutName { get; set; }
        /// <summary>FIT sport of the workout (FitSession.SportRunning, ..., SportMultisport).</summary>
        public int Sport { get; set; }
        public DateTime StartTime { get; set; }
        public double Duration { get; set; }
        public double Distance { get; set; }
        public double Calories { get; set; }
        public double Ascent { get; set; }
        public double Descent { get; set; }
        /// <summary>Uploaded to the cloud; CloudID is the id the server gave it.</summary>
        public bool IsSynced { get; set; }
        public string CloudID { get; set; }
        /// <summary>Deleted from the cloud by the user: not uploaded again by the automatic upload.</summary>
        public bool IsRemovedFromCloud { get; set; }
        public bool NeedToUploadToThirdPartySites { get; set; }
        public bool IsUploadedToRunkeeper { get; set; }
        public bool IsUploadedToMapMyFitness { get; set; }
        public bool IsUploadedToStrava { get; set; }
    }
}
