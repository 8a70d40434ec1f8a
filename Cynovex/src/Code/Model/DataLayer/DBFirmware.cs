using SQLite;

namespace Cynovex.Code.Model.DataLayer
{
    /// <summary>A firmware release the server offered; the latest row is the current one.</summary>
    public class DBFirmware
    {
        [PrimaryKey, AutoIncrement]
        public int LocalID { get; set; }
        public string FirmwareURI { get; set; }
    }
}
