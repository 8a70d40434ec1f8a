using System;
using System.Collections.Generic;
using SQLite;

namespace Cynovex.Code.Model.DataLayer
{
    /// <summary>A watch of a user. Workouts is filled by IDBManagerService.GetWatchByWatchID.</summary>
    public class DBWatches
    {
        [PrimaryKey, AutoIncrement]
        public int LocalID { get; set; }
        [Indexed]
        public string UserID { get; set; }
        [Indexed]
        public string WatchUniqueId { get; set; }
        public string WatchName { get; set; }
        public string WatchModel { get; set; }
        public string FirmwareVersion { get; set; }
        public string GPSVersion { get; set; }
        public DateTime? LastSyncTime { get; set; }
        /// <summary>The watch's settings file (m087.set) as last read or written.</summary>
        public byte[] SettingsBackup { get; set; }

        [Ignore]
        public List<DBWorkouts> Workouts { get; set; }
    }
}
