using SQLite.Net;

namespace Cynovex.DataAccessLayer
{
    /// <summary>The platform's SQLite database file (Mac_SQLite on the Mac).</summary>
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
