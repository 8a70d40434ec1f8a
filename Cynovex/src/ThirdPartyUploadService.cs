/*
 * Uploads finished workouts to the third-party fitness sites the user picked for automatic upload.
 * DoJob starts a run in the background when the network is up and no run is already going.
 * RedirectUpload gathers the current user's workouts that are flagged for upload, runs the watch
 * list job, and stops early if the user is unauthorized. It then tries each configured site that
 * has not yet received each parsed workout, and saves the workout. The isUploadInProgress flag is
 * shared by these steps and is cleared on each return path of RedirectUpload.
 */
using System;
using MvvmCross.Platform;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform.Platform;
using System.Net;
using System.Linq;
using Newtonsoft.Json;
using Cynovex.Code.Model.DataLayer;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using ModernHttpClient;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text;
using SQLite.Net;
using Cynovex.DataAccessLayer;
using Cynovex.Code.Model.BackgroundJobsLayer;
using Cynovex.MapMyFitness;

namespace Cynovex
{
    public class ThirdPartyUploadService : IThirdPartyUploadService
    {
        /// <summary>
        /// Set in DoJob before the background task starts. RedirectUpload and the upload helpers
        /// read it without resolving it again.
        /// </summary>
        IDBManagerService dbManagerService;
        /// <summary>
        /// Rebuilt at the start of each run. It holds only workouts whose
        /// NeedToUploadToThirdPartySites is true.
        /// </summary>
        List<DBWorkouts> workoutsListToUpload;
        /// <summary>
        /// Stops runs from overlapping. DoJob sets it and RedirectUpload clears it.
        /// </summary>
        private bool isUploadInProgress;

        public ThirdPartyUploadService()
        {
        }

        /// <summary>
        /// The flag is set before the task is queued, so a second DoJob call made while a run is
        /// pending or active does nothing. The catch clears the flag if resolving a service or
        /// starting the task throws.
        /// </summary>
        public void DoJob()
        {
            try
            {
                if (Mvx.Resolve<INetworkService>().IsNetworkAvailable() && !isUploadInProgress)
                {
                    Mvx.Resolve<ILoggerService>().Debug("ThirdPartyUploadService Started");
                    dbManagerService = Mvx.Resolve<IDBManagerService>();
                    isUploadInProgress = true;
                    // RedirectUpload is async void, so this task ends at its first await. Only
                    // isUploadInProgress tracks when the run is really finished.
                    Task.Factory.StartNew(() =>
                    {
                        RedirectUpload();
                    });
                }
            }
            catch (Exception error)
            {
                isUploadInProgress = false;
                Mvx.Resolve<ILoggerService>().Debug(error.ToString());
            }
        }

        /// <summary>
        /// Any exception is logged and clears the flag, leaving the remaining workouts unsaved so
        /// their flags stay as stored.
        /// </summary>
        private async void RedirectUpload()
        {
            try
            {
                PopulateWorkoutListToUpload();

                // With nothing flagged there is no point running the watch list job or contacting
                // any site.
                if (workoutsListToUpload.Count == 0)
                {
                    isUploadInProgress = false;
                    return;
                }

                // The watch list job runs before any upload, and TIConstants.IsUserUnAuthorized is
                // checked only after it completes.
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("UserID", Mvx.Resolve<IDBManagerService>().GetCurrentUser().UserID);
                await Mvx.Resolve<ITIJobManagerService>().ExecuteJobWithParm(typeof(TIWatchListJob), parm);

                if (TIConstants.IsUserUnAuthorized)
                {
                    isUploadInProgress = false;
                    return;
                }

                // With no site set for automatic upload, the run ends and every flagged workout
                // keeps its flag for a later run.
                List<DBUserApplications> dbUserApplicationsList = dbManagerService.GetFitnessSitesToAutoUpload();
                if (dbUserApplicationsList == null || dbUserApplicationsList?.Count <= 0 || workoutsListToUpload.Count <= 0)
                {
                    isUploadInProgress = false;
                    return;
                }

                foreach (DBWorkouts item in workoutsListToUpload)
                {
                    // Workouts with no parsed record, or one not yet parsed, are skipped without
                    // being saved, so they remain flagged and are retried on the next run.
                    DBParsedWorkouts dbParsedWorkouts = dbManagerService.GetParsedWorkoutsByWorkoutID(item.WatchLocalID, item.LocalID);
                    if (dbParsedWorkouts == null || !dbParsedWorkouts.IsParsed)
                    {
                        continue;
                    }

                    // Cleared first and set back only if some site attempt below returns 0.
                    item.NeedToUploadToThirdPartySites = false;

                    // -1 means the site was not tried (not configured, or already uploaded), 0
                    // means it failed and 1 means it succeeded. Example: RunKeeper returns 1 and
                    // Strava returns 0, so the flag goes back to true. On the next run RunKeeper
                    // is skipped because IsUploadedToRunkeeper is set, and only Strava is tried
                    // again.
                    int wasUploadedToRunKeeper = -1, wasUploadedToMapMyFitness = -1, wasUploadedToStrava = -1;

                    foreach (var fitnessSite in dbUserApplicationsList)
                    {
                        // Site names are compared exactly and are case-sensitive. Any other
                        // AppName is ignored.
                        if (fitnessSite.AppName == "Runkeeper")
                        {
                            if (item.IsUploadedToRunkeeper)
                                continue;
                            wasUploadedToRunKeeper = await UploadToRunKeeper(item);
                        }
                        else if (fitnessSite.AppName == "Mapmyfitness")
                        {
                            if (item.IsUploadedToMapMyFitness)
                                continue;
                            wasUploadedToMapMyFitness = await UploadToMapMyFitness(item);
                        }
                        else if (fitnessSite.AppName == "Strava")
                        {
                            if (item.IsUploadedToStrava)
                                continue;
                            wasUploadedToStrava = await UploadToStrava(item);
                        }
                    }

                    if (wasUploadedToRunKeeper == 0 || wasUploadedToMapMyFitness == 0 || wasUploadedToStrava == 0)
                        item.NeedToUploadToThirdPartySites = true;

                    // Saves the upload flag together with the per-site IsUploadedTo values that
                    // the helpers set on this same object.
                    dbManagerService.Update(item);
                }
                isUploadInProgress = false;
            }
            catch (Exception ex)
            {
                isUploadInProgress = false;
                Mvx.Resolve<ILoggerService>().Debug(ex.ToString());
            }
        }

        /// <summary>
        /// Walks each watch of the current user, loads its stored record by WatchUniqueId, and
        /// collects that watch's flagged workouts. An exception is logged and leaves whatever was
        /// collected so far.
        /// </summary>
        private void PopulateWorkoutListToUpload()
        {
            try
            {
                // Created before anything that can fail or return, so the caller's Count check
                // never sees a null list.
                workoutsListToUpload = new List<DBWorkouts>();
                DBUsers dbUsers = dbManagerService.GetCurrentUser();
                if (dbUsers == null)
                    return;
                foreach (var watch in dbUsers.Watches)
                {
                    DBWatches dbWatches = dbManagerService.GetWatchByWatchID(watch.WatchUniqueId);
                    if (dbWatches != null)
                    {
                        if (dbWatches?.Workouts != null)
                        {
                            foreach (var workout in dbWatches?.Workouts)
                            {
                                if (workout?.NeedToUploadToThirdPartySites == true)
                                    workoutsListToUpload.Add(workout);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Mvx.Resolve<ILoggerService>().Debug(e.ToString());
            }
        }

        /// <summary>
        /// Loads the RunKeeper app record and the user's access token, builds a RunKeeperWorkout
        /// from the parsed data, and posts it as JSON to the stored upload URL. It returns 1 on a
        /// success status and 0 on any other status or exception. IsUploadedToRunkeeper is set to
        /// match, and the caller saves it.
        /// </summary>
        private async Task<int> UploadToRunKeeper(DBWorkouts workout)
        {
            Mvx.Resolve<ILoggerService>().Debug("UploadToRunKeeper Started");
            try
            {
                int result = 0;

                DBFitApplications dbFitApplications = dbManagerService.GetFitnessByName("Runkeeper");
                DBUserApplications dbUserApplications = dbManagerService.GetUserApplicationByName(dbFitApplications.AppName);
                // A new client is created for each upload and disposed when the method exits.
                using var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add(TIConstants.AUTHORIZATION, string.Format("Bearer {0}", dbUserApplications.AppAccessToken));

                RunKeeperWorkout runKeeperWorkout = new RunKeeperWorkout(dbManagerService.GetParsedWorkoutsByWorkoutID(workout.WatchLocalID, workout.LocalID));
                var jsonContent = JsonConvert.SerializeObject(runKeeperWorkout);

                var apiResult = await httpClient.PostAsync(dbFitApplications.UploadActivityURL,
                              new StringContent(jsonContent, Encoding.UTF8, "application/vnd.com.runkeeper.NewFitnessActivity+json"));

                Mvx.Resolve<ILoggerService>().Debug("Workout LocalID " + workout.LocalID + " UploadToRunKeeper result: " + apiResult);

                if (apiResult.IsSuccessStatusCode)
                {
                    workout.IsUploadedToRunkeeper = true;
                    result = 1;
                }
                else
                {
                    workout.IsUploadedToRunkeeper = false;
                    result = 0;
                }
                return result;
            }
            catch (WebException)
            {
                Mvx.Resolve<ILoggerService>().Debug("Web Exception:");
                return 0;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Follows the same steps as UploadToRunKeeper, but also sends the app's ClientId as an
        /// Api-Key header and posts plain application/json.
        /// </summary>
        private async Task<int> UploadToMapMyFitness(DBWorkouts workout)
        {
            Mvx.Resolve<ILoggerService>().Debug("UploadToMapMyFitness Started");
            try
            {
                DBFitApplications dbFitApplications = dbManagerService.GetFitnessByName("Mapmyfitness");
                DBUserApplications dbUserApplications = dbManagerService.GetUserApplicationByName(dbFitApplications.AppName);
                using var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add(TIConstants.AUTHORIZATION, string.Format("Bearer {0}", dbUserApplications.AppAccessToken));
                httpClient.DefaultRequestHeaders.Add("Api-Key", dbFitApplications.ClientId);

                int result = 0;

                MapMyFitnessWorkout mapMyFitnessWorkout = new MapMyFitnessWorkout(dbManagerService.GetParsedWorkoutsByWorkoutID(workout.WatchLocalID, workout.LocalID));
                var jsonContent = JsonConvert.SerializeObject(mapMyFitnessWorkout);

                var apiResult = await httpClient.PostAsync(dbFitApplications.UploadActivityURL,
                              new StringContent(jsonContent, Encoding.UTF8, "application/json"));
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + "UploadToMapMyFitness HttpResponseMessage:" + apiResult);

                if (apiResult.IsSuccessStatusCode)
                {
                    workout.IsUploadedToMapMyFitness = true;
                    result = 1;
                }
                else
                {
                    workout.IsUploadedToMapMyFitness = false;
                    result = 0;
                }
                return result;
            }
            catch (WebException)
            {
                Mvx.Resolve<ILoggerService>().Debug("Web Exception:");
                return 0;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Unlike the other sites, Strava receives the raw WorkoutFile bytes as the multipart field
        /// "file", named by FileName. They go to the fixed TIConstants.strava_api address rather
        /// than a stored upload URL.
        /// </summary>
        private async Task<int> UploadToStrava(DBWorkouts workout)
        {
            Mvx.Resolve<ILoggerService>().Debug("UploadToStrava Started");
            try
            {
                int result = 0;

                DBFitApplications dbFitApplications = dbManagerService.GetFitnessByName("Strava");
                DBUserApplications dbUserApplications = dbManagerService.GetUserApplicationByName(dbFitApplications.AppName);
                using var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add(TIConstants.AUTHORIZATION, string.Format("Bearer {0}", dbUserApplications.AppAccessToken));
                using MultipartFormDataContent form = new MultipartFormDataContent();
                form.Add(new ByteArrayContent(workout.WorkoutFile), "file", workout.FileName);

                var apiResult = await httpClient.PostAsync(TIConstants.strava_api, form);

                // The response body is read synchronously through .Result before its "error" value
                // is inspected.
                dynamic json = JsonConvert.DeserializeObject(apiResult.Content.ReadAsStringAsync().Result);
                string error = json["error"].ToString();
                
                Mvx.Resolve<ILoggerService>().Debug("Workout LocalID " + workout.LocalID + " UploadToStrava result: " + apiResult);

                // An error text containing "duplicate" also counts as success, so an activity
                // Strava already holds is marked uploaded and is not retried.
                if (apiResult.IsSuccessStatusCode || error.Contains("duplicate"))
                {
                    workout.IsUploadedToStrava = true;
                    result = 1;
                }
                else
                {
                    workout.IsUploadedToStrava = false;
                    result = 0;
                }

                return result;
            }
            catch (WebException)
            {
                Mvx.Resolve<ILoggerService>().Debug("Web Exception:");
                return 0;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
                return 0;
            }
        }
    }
}
