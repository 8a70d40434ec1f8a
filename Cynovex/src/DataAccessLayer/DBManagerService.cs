/*
 * Implements the app's local store on one shared SQLite connection that the first call opens.
 * Every public method hands its work to Run, which takes a lock, opens the connection and creates
 * the tables if needed, and rewrites the fitness-site rows when the server address has changed
 * before running the work. Queries that belong to the logged-in user embed a subquery for that
 * user instead of taking a user id. Failures are caught inside Run, so callers get null, false,
 * zero or nothing instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using SQLite.Net;
using Cynovex.Code.Model.DataLayer;

namespace Cynovex.DataAccessLayer
{
    /// <summary>
    /// IDBManagerService over the platform's SQLite file (ISQLite). The tables are created on first
    /// use; the fitness sites are written then and again whenever TIConstants.ServerURL changes.
    /// Every call runs under one lock; an error is logged and gives the default value.
    /// </summary>
    public class DBManagerService : IDBManagerService
    {
        /// <summary>
        /// Inlined into SQL as a subquery; with no logged-in user it yields NULL, and UserID = NULL
        /// matches no row, so every current-user query returns nothing.
        /// </summary>
        const string CurrentUserID = "(SELECT UserID FROM DBUsers WHERE IsLoggedIn = 1 LIMIT 1)";

        readonly object locker = new object();
        /// <summary>
        /// Null until the first setup succeeds; if table creation throws, it stays null and the
        /// next call tries again.
        /// </summary>
        SQLiteConnection connection;
        /// <summary>
        /// The ServerURL the site rows were last written for; it starts null, so the first call
        /// made with a server address writes them.
        /// </summary>
        string sitesServerURL;

        public DBManagerService()
        {
        }

        T Run<T>(Func<SQLiteConnection, T> work)
        {
            lock (locker)
            {
                try
                {
                    // Tables are created before the connection is kept, so a kept connection
                    // always has every table.
                    if (connection == null)
                    {
                        SQLiteConnection db = Mvx.Resolve<ISQLite>().GetConnection();
                        db.CreateTable<DBUsers>();
                        db.CreateTable<DBWatches>();
                        db.CreateTable<DBWorkouts>();
                        db.CreateTable<DBParsedWorkouts>();
                        db.CreateTable<DBFitApplications>();
                        db.CreateTable<DBUserApplications>();
                        db.CreateTable<DBPCSettings>();
                        db.CreateTable<DBFirmware>();
                        connection = db;
                    }
                    // Checked on every call so that a changed server address rewrites the site
                    // URLs before any query reads them. If the write throws, the address is not
                    // recorded, the work is skipped and the next call tries again.
                    if (sitesServerURL != TIConstants.ServerURL)
                    {
                        SaveFitnessSites(connection);
                        sitesServerURL = TIConstants.ServerURL;
                    }
                    // The work runs inside the lock, so calls from several threads never use the
                    // connection at the same time.
                    return work(connection);
                }
                catch (Exception ex)
                {
                    Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                    // default(T) is null for rows and lists, false for bool and 0 for int, so a
                    // failure looks like an empty or negative result.
                    return default(T);
                }
            }
        }

        void Run(Action<SQLiteConnection> work)
        {
            // Wrapped to reuse the lock and the error handling; the true result is discarded, so a
            // void caller cannot tell success from failure.
            Run(db =>
            {
                work(db);
                return true;
            });
        }

        /// <summary>The three sites the app links to, served by the cloud server at ServerURL.</summary>
        static void SaveFitnessSites(SQLiteConnection db)
        {
            // A trailing slash is dropped so each URL below gets exactly one slash between the
            // server and its path.
            string server = TIConstants.ServerURL.TrimEnd('/');
            foreach (string name in new[] { "Runkeeper", "Mapmyfitness", "Strava" })
            {
                // The lower-cased name serves both as the path segment and as the suffix of the
                // client id, and every field below is built from it and the server address.
                string site = name.ToLowerInvariant();
                string clientId = "cynovex-" + site;
                db.InsertOrReplace(new DBFitApplications
                {
                    AppName = name,
                    ClientId = clientId,
                    ClientSecret = clientId + "-secret",
                    AppUrl = server + "/oauth/" + site + "/authorize?client_id=" + clientId + "&response_type=code",
                    TokenURL = server + "/oauth/" + site + "/token",
                    UploadActivityURL = server + "/sites/" + site + "/upload"
                });
            }
        }

        public DBUsers GetCurrentUser()
        {
            return Run(db =>
            {
                // SaveUser keeps at most one user logged in; LIMIT 1 takes the first row if
                // several are.
                DBUsers user = db.Query<DBUsers>("SELECT * FROM DBUsers WHERE IsLoggedIn = 1 LIMIT 1").FirstOrDefault();
                if (user != null)
                {
                    // The user's watches are attached inside the same lock, for callers that read
                    // user.Watches.
                    user.Watches = db.Query<DBWatches>("SELECT * FROM DBWatches WHERE UserID = ?", user.UserID);
                }
                return user;
            });
        }

        public DBUsers GetUserByID(string userID)
        {
            // Find looks the user up by the table's primary key.
            return Run(db => db.Find<DBUsers>(userID));
        }

        /// <summary>Inserts or replaces the user; a logged-in user becomes the only current user.</summary>
        public void SaveUser(DBUsers user)
        {
            Run(db =>
            {
                if (user.IsLoggedIn)
                {
                    // Every other user is logged out before the save, so after a login through
                    // this method at most one row keeps IsLoggedIn set.
                    db.Execute("UPDATE DBUsers SET IsLoggedIn = 0 WHERE UserID <> ?", user.UserID);
                }
                db.InsertOrReplace(user);
            });
        }

        /// <summary>Leaves no current user; the user's watches and workouts stay for the next login.</summary>
        public void LogoutCurrentUser()
        {
            // The auth token is cleared as well; watch, workout and site rows are not touched.
            Run(db => db.Execute("UPDATE DBUsers SET IsLoggedIn = 0, AuthToken = NULL WHERE IsLoggedIn = 1"));
        }

        public List<DBWatches> GetWatches()
        {
            return Run(db => db.Query<DBWatches>("SELECT * FROM DBWatches WHERE UserID = " + CurrentUserID));
        }

        /// <summary>The current user's watch with that id, with its workouts; null if none.</summary>
        public DBWatches GetWatchByWatchID(string watchUniqueId)
        {
            return Run(db =>
            {
                DBWatches watch = db.Query<DBWatches>("SELECT * FROM DBWatches WHERE WatchUniqueId = ? AND UserID = " + CurrentUserID, watchUniqueId).FirstOrDefault();
                if (watch != null)
                {
                    // QueryWorkouts runs directly on the locked connection, so no second Run is
                    // started.
                    watch.Workouts = QueryWorkouts(db, watch.LocalID);
                }
                return watch;
            });
        }

        /// <summary>Inserts a new watch (LocalID 0, given to the current user unless UserID is set) or updates it.</summary>
        public void SaveWatch(DBWatches watch)
        {
            Run(db =>
            {
                if (string.IsNullOrEmpty(watch.UserID))
                {
                    // The owner is read in the same lock as the save, so the watch goes to the
                    // user logged in at that moment.
                    watch.UserID = db.ExecuteScalar<string>("SELECT UserID FROM DBUsers WHERE IsLoggedIn = 1 LIMIT 1");
                }
                // LocalID 0 marks a watch not stored yet; any other value updates the existing
                // row.
                if (watch.LocalID == 0)
                {
                    db.Insert(watch);
                }
                else
                {
                    db.Update(watch);
                }
            });
        }

        /// <summary>Deletes the watch with its workouts.</summary>
        public void DeleteWatch(DBWatches watch)
        {
            Run(db =>
            {
                // Parsed rows and workouts are deleted by WatchLocalID before the watch itself, so
                // none of the watch's rows outlive it.
                db.Execute("DELETE FROM DBParsedWorkouts WHERE WatchLocalID = ?", watch.LocalID);
                db.Execute("DELETE FROM DBWorkouts WHERE WatchLocalID = ?", watch.LocalID);
                db.Delete(watch);
            });
        }

        static List<DBWorkouts> QueryWorkouts(SQLiteConnection db, int watchLocalID)
        {
            // Newest first by StartTime; shared by GetWorkouts and GetWatchByWatchID.
            return db.Query<DBWorkouts>("SELECT * FROM DBWorkouts WHERE WatchLocalID = ? ORDER BY StartTime DESC", watchLocalID);
        }

        /// <summary>The watch's workouts, newest first.</summary>
        public List<DBWorkouts> GetWorkouts(int watchLocalID)
        {
            return Run(db => QueryWorkouts(db, watchLocalID));
        }

        public DBWorkouts GetWorkoutByID(int localID)
        {
            return Run(db => db.Query<DBWorkouts>("SELECT * FROM DBWorkouts WHERE LocalID = ?", localID).FirstOrDefault());
        }

        public List<DBWorkouts> GetWorkoutsByName(int watchLocalID, string fileName)
        {
            // Returns a list, which is empty when the watch has no workout of that file name.
            return Run(db => db.Query<DBWorkouts>("SELECT * FROM DBWorkouts WHERE WatchLocalID = ? AND FileName = ?", watchLocalID, fileName));
        }

        /// <summary>Inserts the workout unless the watch already has one of that file name.</summary>
        public bool InsertWorkout(DBWorkouts workout)
        {
            return Run(db =>
            {
                // Each watch and file name pair is stored once: syncing the same file again
                // returns false and inserts nothing. A database error also returns false.
                if (db.ExecuteScalar<int>("SELECT COUNT(*) FROM DBWorkouts WHERE WatchLocalID = ? AND FileName = ?", workout.WatchLocalID, workout.FileName) > 0)
                {
                    return false;
                }
                db.Insert(workout);
                return true;
            });
        }

        public void Update(DBWorkouts workout)
        {
            Run(db => db.Update(workout));
        }

        public void DeleteWorkout(DBWorkouts workout)
        {
            Run(db =>
            {
                // The workout's parsed rows are deleted first so that none outlive it.
                db.Execute("DELETE FROM DBParsedWorkouts WHERE WorkoutLocalID = ?", workout.LocalID);
                db.Delete(workout);
            });
        }

        public DBParsedWorkouts GetParsedWorkoutsByWorkoutID(int watchLocalID, int workoutLocalID)
        {
            return Run(db => db.Query<DBParsedWorkouts>("SELECT * FROM DBParsedWorkouts WHERE WatchLocalID = ? AND WorkoutLocalID = ?", watchLocalID, workoutLocalID).FirstOrDefault());
        }

        /// <summary>A new row (LocalID 0) replaces the workout's earlier parsed row.</summary>
        public void SaveParsedWorkout(DBParsedWorkouts parsedWorkout)
        {
            Run(db =>
            {
                if (parsedWorkout.LocalID == 0)
                {
                    // Deleting by WorkoutLocalID first keeps one parsed row per workout, and that
                    // is the row GetParsedWorkoutsByWorkoutID finds.
                    db.Execute("DELETE FROM DBParsedWorkouts WHERE WorkoutLocalID = ?", parsedWorkout.WorkoutLocalID);
                    db.Insert(parsedWorkout);
                }
                else
                {
                    db.Update(parsedWorkout);
                }
            });
        }

        public List<DBFitApplications> GetFitnessSites()
        {
            return Run(db => db.Query<DBFitApplications>("SELECT * FROM DBFitApplications ORDER BY AppName"));
        }

        public DBFitApplications GetFitnessByName(string appName)
        {
            // COLLATE NOCASE makes the site name match whatever its letter case.
            return Run(db => db.Query<DBFitApplications>("SELECT * FROM DBFitApplications WHERE AppName = ? COLLATE NOCASE", appName).FirstOrDefault());
        }

        public List<DBUserApplications> GetUserApplications()
        {
            return Run(db => db.Query<DBUserApplications>("SELECT * FROM DBUserApplications WHERE UserID = " + CurrentUserID));
        }

        public DBUserApplications GetUserApplicationByName(string appName)
        {
            return Run(db => db.Query<DBUserApplications>("SELECT * FROM DBUserApplications WHERE AppName = ? COLLATE NOCASE AND UserID = " + CurrentUserID, appName).FirstOrDefault());
        }

        /// <summary>The current user's connected sites with auto-upload on.</summary>
        public List<DBUserApplications> GetFitnessSitesToAutoUpload()
        {
            return Run(db => db.Query<DBUserApplications>("SELECT * FROM DBUserApplications WHERE IsConnected = 1 AND IsAutoUpload = 1 AND UserID = " + CurrentUserID));
        }

        /// <summary>A new row (LocalID 0, given to the current user unless UserID is set) replaces the user's row of that site.</summary>
        public void SaveUserApplication(DBUserApplications userApplication)
        {
            Run(db =>
            {
                if (string.IsNullOrEmpty(userApplication.UserID))
                {
                    // Read in the same lock as the insert, so the owner is the user logged in at
                    // save time.
                    userApplication.UserID = db.ExecuteScalar<string>("SELECT UserID FROM DBUsers WHERE IsLoggedIn = 1 LIMIT 1");
                }
                if (userApplication.LocalID == 0)
                {
                    // The earlier row for the same site and user is removed, ignoring case, so
                    // each user has at most one row per site after this save.
                    db.Execute("DELETE FROM DBUserApplications WHERE AppName = ? COLLATE NOCASE AND UserID = ?", userApplication.AppName, userApplication.UserID);
                    db.Insert(userApplication);
                }
                else
                {
                    db.Update(userApplication);
                }
            });
        }

        public void DeleteUserApplication(string appName)
        {
            Run(db => db.Execute("DELETE FROM DBUserApplications WHERE AppName = ? COLLATE NOCASE AND UserID = " + CurrentUserID, appName));
        }

        /// <summary>
        /// The stored PC settings; before they are first saved, their defaults (open the app when
        /// a watch is connected, the system's language).
        /// </summary>
        public DBPCSettings GetCurrentPCSettings()
        {
            // A missing row, or a failed read, gives fresh defaults that are not stored until
            // SavePCSettings is called.
            return Run(db => db.Find<DBPCSettings>(1)) ?? new DBPCSettings { AutoLaunchWhenWatchConnected = true, Language = Mvx.Resolve<ICynovexHelpService>().GetOSDefaultLanguage() };
        }

        public void SavePCSettings(DBPCSettings settings)
        {
            Run(db =>
            {
                // The key is forced to 1, the key GetCurrentPCSettings reads, so the table holds a
                // single settings row.
                settings.LocalID = 1;
                db.InsertOrReplace(settings);
            });
        }

        public DBFirmware GetLatestFirmware()
        {
            // The row with the highest LocalID counts as the latest; SaveFirmware only inserts, so
            // older rows stay.
            return Run(db => db.Query<DBFirmware>("SELECT * FROM DBFirmware ORDER BY LocalID DESC LIMIT 1").FirstOrDefault());
        }

        public void SaveFirmware(DBFirmware firmware)
        {
            Run(db => db.Insert(firmware));
        }
    }
}
