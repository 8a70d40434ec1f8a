/*
 * Declares the storage calls the app makes against its local database, grouped by table: the
 * logged-in user, watches, workouts and their parsed form, fitness sites and the user's links to
 * them, PC settings and firmware. Watch and user-application calls act only on the user marked
 * logged in, whom SaveUser and LogoutCurrentUser set and clear. Workouts are looked up by the
 * watch's local id, and parsed workouts by both the watch and the workout ids.
 */
using System.Collections.Generic;
using Cynovex.Code.Model.DataLayer;

namespace Cynovex.DataAccessLayer
{
    /// <summary>
    /// The local database: users, their watches and workouts, fitness sites, PC settings and
    /// firmware. Users, watches and user applications are those of the current (logged-in) user.
    /// </summary>
    public interface IDBManagerService
    {
        DBUsers GetCurrentUser();
        DBUsers GetUserByID(string userID);
        void SaveUser(DBUsers user);
        void LogoutCurrentUser();

        List<DBWatches> GetWatches();
        DBWatches GetWatchByWatchID(string watchUniqueId);
        void SaveWatch(DBWatches watch);
        void DeleteWatch(DBWatches watch);

        List<DBWorkouts> GetWorkouts(int watchLocalID);
        List<DBWorkouts> GetWorkoutsByName(int watchLocalID, string fileName);
        DBWorkouts GetWorkoutByID(int localID);
        /// <summary>
        /// Returns false, and inserts nothing, when the watch already has a workout with that file
        /// name.
        /// </summary>
        bool InsertWorkout(DBWorkouts workout);
        void Update(DBWorkouts workout);
        void DeleteWorkout(DBWorkouts workout);

        DBParsedWorkouts GetParsedWorkoutsByWorkoutID(int watchLocalID, int workoutLocalID);
        void SaveParsedWorkout(DBParsedWorkouts parsedWorkout);

        List<DBFitApplications> GetFitnessSites();
        DBFitApplications GetFitnessByName(string appName);

        List<DBUserApplications> GetUserApplications();
        DBUserApplications GetUserApplicationByName(string appName);
        List<DBUserApplications> GetFitnessSitesToAutoUpload();
        void SaveUserApplication(DBUserApplications userApplication);
        void DeleteUserApplication(string appName);

        DBPCSettings GetCurrentPCSettings();
        void SavePCSettings(DBPCSettings settings);

        DBFirmware GetLatestFirmware();
        void SaveFirmware(DBFirmware firmware);
    }
}
