/*
 * Runs a whole sync for one watch under a process-wide gate: SyncAsync reads the plugged-in
 * watch's new FIT files into rows, then, only with a sign-in token and a network, downloads the
 * cloud workouts the database lacks, uploads the rows not yet on the cloud and stamps the watch's
 * LastSyncTime. Every new row goes through AddWorkout, which stores the file, its summed session
 * totals and its serialized parse. The result message and the third-party upload job follow once
 * the gate is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.DataAccessLayer;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;

namespace Cynovex.Code.Model.BackgroundJobsLayer
{
    /// <summary>
    /// Keeps a watch's workouts in the database in step with the watch and the cloud: new FIT files
    /// of the connected watch are parsed into workouts (once each, by file name), the watch's cloud
    /// workouts the database lacks are downloaded and parsed again, and workouts not on the cloud
    /// are uploaded.
    /// </summary>
    public class TIUnsyncedUploader : ITIUnsyncedUploaderService
    {
        /// <summary>
        /// Static, so it is shared by every instance; it keeps a second sync from interleaving the
        /// check-by-file-name and the insert done by the reading and downloading steps.
        /// </summary>
        private static readonly SemaphoreSlim syncGate = new SemaphoreSlim(1, 1);

        IDBManagerService DBManager
        {
            get { return Mvx.Resolve<IDBManagerService>(); }
        }

        CynovexWebService WebService
        {
            get { return Mvx.Resolve<CynovexWebService>(); }
        }

        public async Task SyncAsync(DBWatches watch)
        {
            // Starts true, so a sync that cannot reach the cloud still reports success after
            // reading the watch.
            bool success = true;
            // Awaited before the try, so the finally only ever releases a gate this call actually
            // took.
            await syncGate.WaitAsync().ConfigureAwait(false);
            try
            {
                ReadWatchWorkouts(watch);
                if (CanReachCloud())
                {
                    // Downloads run before uploads: downloaded rows are stored as synced, so the
                    // upload pass skips them.
                    await DownloadCloudWorkoutsAsync(watch).ConfigureAwait(false);
                    // Only upload failures change the result; reading and downloading failures are
                    // logged inside their own methods.
                    success = await UploadUnsyncedAsync(watch).ConfigureAwait(false);
                    // The stored row is read again and only its LastSyncTime is changed before
                    // saving.
                    DBWatches stored = DBManager.GetWatchByWatchID(watch.WatchUniqueId);
                    if (stored != null)
                    {
                        stored.LastSyncTime = DateTime.UtcNow;
                        DBManager.SaveWatch(stored);
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            finally
            {
                syncGate.Release();
            }
            // Published after the gate is released and for failed syncs too.
            Mvx.Resolve<IMvxMessenger>().Publish(new WorkoutSyncedMessage(this, success, watch.WatchUniqueId));
            // New workouts are flagged for the fitness sites; the auto-upload sites get them now.
            Mvx.Resolve<IThirdPartyUploadService>().DoJob();
        }

        void ReadWatchWorkouts(DBWatches watch)
        {
            try
            {
                PluggedInWatch connected = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                // Files are read only when the plugged-in watch is this watch, matched by unique
                // id.
                if (connected == null || watch == null || connected.WatchUniquID != watch.WatchUniqueId)
                {
                    return;
                }
                foreach (FitFile file in Mvx.Resolve<IFileManager>().GetFitFiles())
                {
                    // A file is new when no workout of this watch has its name; a file that does
                    // not parse as an activity is never stored, so it is parsed again on each
                    // sync.
                    if (DBManager.GetWorkoutsByName(watch.LocalID, file.FileName).Count == 0)
                    {
                        AddWorkout(watch, file.FileName, file.BinaryData, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        async Task DownloadCloudWorkoutsAsync(DBWatches watch)
        {
            try
            {
                WebServiceResult<List<WebWorkout>> result = await WebService.GetWorkoutsAsync(watch.WatchUniqueId).ConfigureAwait(false);
                if (!result.Success || result.Data == null)
                {
                    return;
                }
                // Names compare case-insensitively, so a cloud "x.fit" counts as the local
                // "x.FIT".
                HashSet<string> known = new HashSet<string>(DBManager.GetWorkouts(watch.LocalID).Select(w => w.FileName), StringComparer.OrdinalIgnoreCase);
                foreach (WebWorkout cloud in result.Data.Where(c => !known.Contains(c.FileName)))
                {
                    WebServiceResult<byte[]> file = await WebService.DownloadWorkoutFileAsync(cloud.Id).ConfigureAwait(false);
                    // A failed download adds no row, so the workout is tried again on the next
                    // sync.
                    if (file.Success)
                    {
                        // Passing the cloud id stores the row as synced and not flagged for the
                        // fitness sites.
                        AddWorkout(watch, cloud.FileName, file.Data, cloud.Id.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>False when one of the uploads failed.</summary>
        async Task<bool> UploadUnsyncedAsync(DBWatches watch)
        {
            bool failed = false;
            // Rows the user removed from the cloud are left out; uploads run one at a time.
            foreach (DBWorkouts workout in DBManager.GetWorkouts(watch.LocalID).Where(w => !w.IsSynced && !w.IsRemovedFromCloud))
            {
                // A failure does not stop the loop: results true, false, true give failed true and
                // a false result.
                failed |= !await UploadWorkoutAsync(watch, workout).ConfigureAwait(false);
            }
            return !failed;
        }

        public async Task<bool> UploadWorkoutAsync(DBWatches watch, DBWorkouts workout)
        {
            try
            {
                WebServiceResult<WebWorkout> result = await WebService.UploadWorkoutAsync(watch.WatchUniqueId, workout.FileName, workout.WorkoutFile).ConfigureAwait(false);
                if (!result.Success || result.Data == null)
                {
                    Mvx.Resolve<ILoggerService>().Debug(GetType().Name + " upload " + workout.FileName + ": " + result.Message);
                    return false;
                }
                workout.IsSynced = true;
                // Clearing the removed flag puts a manually uploaded workout back under automatic
                // upload.
                workout.IsRemovedFromCloud = false;
                workout.CloudID = result.Data.Id.ToString();
                DBManager.Update(workout);
                return true;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                return false;
            }
        }

        public async Task<bool> DeleteCloudWorkoutAsync(DBWorkouts workout)
        {
            try
            {
                int id;
                // A row with no numeric cloud id fails here without calling the server.
                if (!int.TryParse(workout.CloudID, out id))
                {
                    return false;
                }
                WebServiceResult<string> result = await WebService.DeleteWorkoutAsync(id).ConfigureAwait(false);
                // A 404 counts as already deleted, so the local flags are still cleared.
                if (!result.Success && result.StatusCode != 404)
                {
                    return false;
                }
                workout.IsSynced = false;
                workout.IsRemovedFromCloud = true;
                workout.CloudID = null;
                DBManager.Update(workout);
                return true;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                return false;
            }
        }

        bool CanReachCloud()
        {
            // The token is checked before the network service is asked.
            return !string.IsNullOrEmpty(CynovexWebService.AuthToken) && Mvx.Resolve<INetworkService>().IsNetworkAvailable();
        }

        /// <summary>
        /// Parses a FIT file into a workout of the watch with its parsed row; null when the file is
        /// no activity or the watch already has one of that name. cloudId marks it synced.
        /// </summary>
        DBWorkouts AddWorkout(DBWatches watch, string fileName, byte[] data, string cloudId)
        {
            ITiFitParserService parser = Mvx.Resolve<ITiFitParserService>();
            FitActivity activity = parser.Parse(data);
            // Files with no sessions, or that do not parse, are logged and not stored.
            if (activity == null || activity.Sessions.Count == 0)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + " not an activity: " + fileName);
                return null;
            }
            List<FitSession> sessions = activity.Sessions;
            // A multisport activity gets the multisport code; otherwise the first session's sport
            // is used.
            byte sport = activity.IsMultiSport ? FitSession.SportMultisport : sessions[0].Sport;
            // Totals add up every session: sessions of 1200 s and 1800 s give a Duration of 3000
            // s. The earliest session start is marked UTC without being converted.
            DBWorkouts workout = new DBWorkouts
            {
                WatchLocalID = watch.LocalID,
                FileName = fileName,
                WorkoutFile = data,
                Sport = sport,
                WorkoutName = GetSportName(sport),
                StartTime = DateTime.SpecifyKind(sessions.Min(s => s.StartTime), DateTimeKind.Utc),
                Duration = sessions.Sum(s => s.TotalTimerTime),
                Distance = sessions.Sum(s => s.TotalDistance),
                Calories = sessions.Sum(s => s.TotalCalories),
                Ascent = sessions.Sum(s => s.TotalAscent),
                Descent = sessions.Sum(s => s.TotalDescent),
                IsSynced = cloudId != null,
                CloudID = cloudId,
                NeedToUploadToThirdPartySites = cloudId == null
            };
            // A rejected insert stops here, so no parsed row is written for it.
            if (!DBManager.InsertWorkout(workout))
            {
                return null;
            }
            // Written after the insert because it links to the workout's LocalID.
            DBManager.SaveParsedWorkout(new DBParsedWorkouts
            {
                WatchLocalID = watch.LocalID,
                WorkoutLocalID = workout.LocalID,
                IsParsed = true,
                ActivityJson = JsonConvert.SerializeObject(activity)
            });
            return workout;
        }

        /// <summary>The name the workout rows show (and pick their icon by).</summary>
        public static string GetSportName(int sport)
        {
            // The FIT sport is mapped to a profile, and that profile's name is returned.
            return Code.ViewModels.WatchSettingsDynamicViewModel.ProfileName((int)Code.ViewModels.WorkoutsViewModel.GetProfile(sport));
        }
    }
}
