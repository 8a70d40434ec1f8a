/*
 * Supplies SQLite connections for the data layer. GetConnection first ensures that a Cynovex
 * folder and its Documents subfolder exist under AppDelegate.ApplicationPAth. It then opens a new
 * connection to the file named by TIConstants.Sqlite_Name inside that subfolder.
 */
namespace CynoVex.Mac
{
    using System.IO;
    using Foundation;
    using SQLite.Net;
    using SQLite.Net.Interop;
    using SQLite.Net.Platform.Generic;
    using Cynovex;
    using Cynovex.DataAccessLayer;

	public class Mac_SQLite : ISQLite
    {
        public Mac_SQLite()
        {

        }

        /// <summary>
        /// Creates the folder when it is missing and returns true in every case.
        /// </summary>
        private bool checkCynovexFolder()
        {
            string cynovexFolder = Path.Combine(AppDelegate.ApplicationPAth, "Cynovex");
            
            if(!Directory.Exists(cynovexFolder)){
                Directory.CreateDirectory(cynovexFolder);
            }

            return true;
        }

        public SQLiteConnection GetConnection()
        {
            this.checkCynovexFolder();

            string sqliteFilename = TIConstants.Sqlite_Name;

            string documentsPath = NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User)[0].Path;

            string cynovexDocumentsPath = Path.Combine(AppDelegate.ApplicationPAth, "Cynovex/Documents");

            if (!Directory.Exists(cynovexDocumentsPath))
            {
                Directory.CreateDirectory(cynovexDocumentsPath);
            }

            // For example, when the database name is app.db, the path becomes
            // ApplicationPAth/Cynovex/Documents/app.db.
            string SQLPath = Path.Combine(cynovexDocumentsPath, sqliteFilename);

            // Each call opens a new connection that the caller owns, with DateTime values stored
            // as ticks.
            return new SQLite.Net.SQLiteConnection(new SQLitePlatformGeneric(), SQLPath, true, null, null, null, null);
        }

        /// <summary>
        /// Does nothing and returns true.
        /// </summary>
        public bool CopyDBFileToSDCard()
        {
            return true;
        }
    }
}
