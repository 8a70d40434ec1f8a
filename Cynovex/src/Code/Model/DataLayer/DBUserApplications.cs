using SQLite;

namespace Cynovex.Code.Model.DataLayer
{
    /// <summary>A user's link to a fitness site (AppName as in DBFitApplications).</summary>
    public class DBUserApplications
    {
        [PrimaryKey, AutoIncrement]
        public int LocalID { get; set; }
        [Indexed]
        public string UserID { get; set; }
        public string AppName { get; set; }
        public string AppAccessToken { get; set; }
        public bool IsAutoUpload { get; set; }
        public bool IsConnected { get; set; }
    }
}
