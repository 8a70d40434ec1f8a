using SQLite;

namespace Cynovex.Code.Model.DataLayer
{
    /// <summary>
    /// The decoded form of a DBWorkouts row: ActivityJson is the FitActivity serialized with
    /// Json.NET.
    /// </summary>
    public class DBParsedWorkouts
    {
        [PrimaryKey, AutoIncrement]
        public int LocalID { get; set; }
        public int WatchLocalID { get; set; }
        [Indexed]
        public int WorkoutLocalID { get; set; }
        public bool IsParsed { get; set; }
        public string ActivityJson { get; set; }
    }
}
