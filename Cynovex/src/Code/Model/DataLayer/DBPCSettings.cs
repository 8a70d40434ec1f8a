/*
 * Maps a SQLite table holding the launch options and language, keyed by a LocalID the caller sets.
 */
using SQLite;

namespace Cynovex.Code.Model.DataLayer
{
    /// <summary>The desktop app's settings: one row.</summary>
    public class DBPCSettings
    {
        [PrimaryKey]
        public int LocalID { get; set; }
        public bool AutoLaunchWhenComputerStarts { get; set; }
        public bool AutoLaunchWhenWatchConnected { get; set; }
        public string Language { get; set; }
    }
}
