/*
 * Tests linking fitness sites and uploading workouts to them by driving the sites screens' view
 * models and the sign-in sheet, then reading the stored links and workout flags back from the
 * local database. Connect opens the sheet and waits until the link is stored as connected and
 * every sheet has closed. Connecting also starts an upload of workouts the watch sync queued, so
 * tests that count uploads first wait for that upload with ConnectingUploadEnded. Upload counts
 * per site are taken before and after each DoJob run, so uploads left by earlier tests don't
 * matter, and whether the service is still running is read from its private isUploadInProgress
 * field by reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.ViewModels;
using CynoVex.Mac;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// Fitness sites and their auto-upload: the sign-in sheet against the server stand-in's OAuth
    /// pages, the links it stores, and ThirdPartyUploadService sending flagged workouts to the
    /// sites.
    /// </summary>
    [Collection("Program")]
    public class FitnessSitesTests : ProgramTest
    {
        [Fact]
        public void ConnectSignsInOnTheSitesPageAndStoresItsToken()
        {
            SignedInWithWatch();
            Connect("Runkeeper");

            var link = DB.GetUserApplicationByName("Runkeeper");
            Assert.True(link.IsConnected);
            // A new link starts with auto-upload on, and a view model built fresh from the
            // database shows it as connected with the Disconnect title.
            Assert.True(link.IsAutoUpload);
            Assert.Equal(40, link.AppAccessToken.Length);
            var item = new ThirdPartyFitnessViewModel().FitnessSitesItemSource.Single(i => i.AppName == "Runkeeper");
            Assert.True(item.IsConnected);
            Assert.Equal(AppResources.Disconnect, item.ConnectButtonTitle);
        }

        [Fact]
        public void SitesListSaysWhichSitesAreConnectedAndOpensTheSignInOfAnother()
        {
            SignedInWithWatch();
            Connect("Strava");

            var sites = new FitnessSitesViewModel();
            // Each title joins the site name with its state, and only the site connected in this
            // test shows Connected.
            Assert.Equal(new[] { "Mapmyfitness - Not connected", "Runkeeper - Not connected", "Strava - Connected" }, sites.FitnessSitesItemSource.Select(i => i.Title));
            // Selecting a site that is not connected opens the sign-in sheet for that site.
            sites.TableSelectionCommand.Execute(sites.FitnessSitesItemSource[0]);
            var sheet = Sheet<FitnessConnectionWindowController>();
            Assert.Equal("Mapmyfitness", ((FitnessConnectionViewModel)sheet.baseViewModel).FitApplication.AppName);
            // Cancelled, its sign-in does not go on into the next test's session.
            Click(sheet, "cancelButton");
        }

        [Fact]
        public void DisconnectForgetsTheSiteAndTheAutoUploadToggleIsSaved()
        {
            SignedInWithWatch();
            Connect("Strava");
            var strava = new ThirdPartyFitnessViewModel().FitnessSitesItemSource.Single(i => i.AppName == "Strava");

            // The command toggles the flag: the link was stored with auto-upload on, so one run
            // turns it off, and a new view model reads it back as off.
            strava.AutoUploadSelectionCommand.Execute(strava);
            Assert.False(DB.GetUserApplicationByName("Strava").IsAutoUpload);
            Assert.False(new ThirdPartyFitnessViewModel().FitnessSitesItemSource.Single(i => i.AppName == "Strava").IsAutoUploadOn);

            // Selecting a connected site disconnects it: the link row is deleted, not just marked,
            // and the item goes back to the Connect title.
            strava.SelectionCommand.Execute(strava);
            Assert.Null(DB.GetUserApplicationByName("Strava"));
            Assert.False(strava.IsConnected);
            Assert.Equal(AppResources.Connect, strava.ConnectButtonTitle);
        }

        [Fact]
        public void AFailedOrCancelledSignInLeavesTheSiteDisconnected()
        {
            SignedInWithWatch();
            // An empty code and a malformed code are each handed straight to the command, in place
            // of the sign-in page's answer, and neither may leave a stored link.
            foreach (var code in new[] { "", "not-a-code" })
            {
                var connection = new FitnessConnectionViewModel("Mapmyfitness");
                connection.FitnessConnectedCommand.Execute(code);
                // The command finishes in the background, so the test waits for IsBusy to drop
                // before reading the database.
                Until(() => !connection.IsBusy, "the sign-in to end");
                Assert.Null(DB.GetUserApplicationByName("Mapmyfitness"));
            }

            var site = new ThirdPartyFitnessViewModel().FitnessSitesItemSource.Single(i => i.AppName == "Mapmyfitness");
            // The user's Cancel comes before the sign-in page answers: the page's reports queue on
            // the main thread behind it.
            OnMainQueue(() =>
            {
                site.SelectionCommand.Execute(site);
                Click(Window.Sheets.Select(s => s.WindowController).OfType<FitnessConnectionWindowController>().Single(), "cancelButton");
            });
            // The close is awaited outside the main-queue block, since the sheet can only finish
            // once the queued work behind it has run.
            Until(() => Window.Sheets.Length == 0, "the sheet to close");
            Assert.Null(DB.GetUserApplicationByName("Mapmyfitness"));
        }

        [Fact]
        public void AutoUploadSendsFlaggedWorkoutsToEachConnectedSiteOnce()
        {
            SignedInWithWatch();
            // The watch sync must end first, because it queues workouts whose uploads would
            // otherwise shift the counts.
            SyncsEnded();
            Connect("Strava");
            Connect("Mapmyfitness");
            var watch = DB.GetWatchByWatchID(WatchId);
            ConnectingUploadEnded();
            // Counts taken before the run; that site is not connected, so its count must stay the
            // same.
            int runkeeper = Uploads("runkeeper"), mapMyFitness = Uploads("mapmyfitness");

            var workout = FlaggedWorkout();
            // One run must mark the workout as uploaded to each connected site and leave the flag
            // of the unconnected site false.
            Mvx.Resolve<IThirdPartyUploadService>().DoJob();
            Until(() => !UploadRunning(), "the upload");

            workout = Reload(workout);
            Assert.True(workout.IsUploadedToStrava);
            Assert.True(workout.IsUploadedToMapMyFitness);
            Assert.False(workout.IsUploadedToRunkeeper);
            Assert.True(Uploads("mapmyfitness") > mapMyFitness);
            Assert.Equal(runkeeper, Uploads("runkeeper"));

            // After a run no workout of the watch is still queued, so a second DoJob finds nothing
            // to do and sends nothing.
            Assert.All(DB.GetWorkouts(watch.LocalID), w => Assert.False(w.NeedToUploadToThirdPartySites));
            mapMyFitness = Uploads("mapmyfitness");
            Mvx.Resolve<IThirdPartyUploadService>().DoJob();
            Until(() => !UploadRunning(), "the second run");
            Assert.Equal(mapMyFitness, Uploads("mapmyfitness"));
        }

        [Fact]
        public void AFailedUploadKeepsTheWorkoutQueuedAndOfflineNothingIsSent()
        {
            SignedInWithWatch();
            SyncsEnded();
            Connect("Mapmyfitness");
            var service = Mvx.Resolve<IThirdPartyUploadService>();
            ConnectingUploadEnded();
            // A link with the token "expired" is written straight into the database as connected
            // with auto-upload on, so that site's upload is expected to fail while the other one
            // succeeds.
            DB.SaveUserApplication(new DBUserApplications { AppName = "Runkeeper", AppAccessToken = "expired", IsConnected = true, IsAutoUpload = true });
            var workout = FlaggedWorkout();
            int runkeeper = Uploads("runkeeper"), mapMyFitness = Uploads("mapmyfitness");

            var network = Mvx.Resolve<INetworkService>();
            // The network service is swapped for one that reports no network and is put back in
            // finally, so later tests get the real service even if DoJob throws.
            Mvx.RegisterSingleton<INetworkService>(new Offline());
            try
            {
                service.DoJob();
            }
            finally
            {
                Mvx.RegisterSingleton<INetworkService>(network);
            }
            // While offline, DoJob must return without starting an upload.
            Assert.False(UploadRunning());

            service.DoJob();
            // Once the good site's upload is done, the workout stays queued because one site
            // failed; the failing site's flag and count are unchanged, and the good site got
            // exactly one upload.
            Until(() => Reload(workout).IsUploadedToMapMyFitness, "the upload to the good site");
            workout = Reload(workout);
            Assert.True(workout.NeedToUploadToThirdPartySites);
            Assert.False(workout.IsUploadedToRunkeeper);
            Assert.Equal(runkeeper, Uploads("runkeeper"));
            Assert.Equal(mapMyFitness + 1, Uploads("mapmyfitness"));
        }

        /// <summary>Connecting starts an upload of what the watch sync queued (the sync ended first): it has ended.</summary>
        private static void ConnectingUploadEnded()
        {
            var watch = DB.GetWatchByWatchID(WatchId);
            // Waits for both conditions, so a test that counts uploads next starts with nothing
            // queued and no run in progress.
            Until(() => DB.GetWorkouts(watch.LocalID).All(w => !w.NeedToUploadToThirdPartySites) && !UploadRunning(), "the uploads started by connecting");
        }

        /// <summary>Whether the upload service is running an upload (DoJob sets it before it returns).</summary>
        private static bool UploadRunning()
        {
            var service = Mvx.Resolve<IThirdPartyUploadService>();
            // The flag is private, so it is read by reflection on the resolved service's runtime
            // type; if the field is renamed, GetField gives null and this line throws.
            return (bool)service.GetType().GetField("isUploadInProgress", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
        }

        /// <summary>Connect on the sites screen, then the sign-in sheet's web page, to the end.</summary>
        private static void Connect(string site)
        {
            EndSheets();
            var item = new ThirdPartyFitnessViewModel().FitnessSitesItemSource.Single(i => i.AppName == site);
            item.SelectionCommand.Execute(item);
            // The connection sheet must open, and the sign-in then runs on its own until the link
            // is stored and every sheet has closed.
            Sheet<FitnessConnectionWindowController>();
            Until(() => DB.GetUserApplicationByName(site)?.IsConnected == true && Window.Sheets.Length == 0, site + " connected");
        }

        /// <summary>The sample run as the workout sync stores it, queued for the fitness sites.</summary>
        private static DBWorkouts FlaggedWorkout()
        {
            var watch = DB.GetWatchByWatchID(WatchId);
            // The file from the watch folder's WORKOUT/052017 folder is stored under the joined
            // name 052017-14073000.FIT, which is the name the lookup below uses to find an earlier
            // copy.
            byte[] fit = File.ReadAllBytes(Path.Combine(TestEnvironment.WatchFolder, "WORKOUT", "052017", "14073000.FIT"));
            var workout = DB.GetWorkoutsByName(watch.LocalID, "052017-14073000.FIT")?.FirstOrDefault();
            // A workout left by an earlier test is reused instead of being inserted twice; after
            // an insert the row is read back so that LocalID is the value the database assigned.
            if (workout == null)
            {
                workout = new DBWorkouts { WatchLocalID = watch.LocalID, FileName = "052017-14073000.FIT", WorkoutFile = fit };
                DB.InsertWorkout(workout);
                workout = DB.GetWorkoutsByName(watch.LocalID, "052017-14073000.FIT").First();
            }
            // Resets the row to queued and not yet sent to any site, whatever earlier tests left
            // in it.
            workout.NeedToUploadToThirdPartySites = true;
            workout.IsUploadedToRunkeeper = workout.IsUploadedToMapMyFitness = workout.IsUploadedToStrava = false;
            DB.Update(workout);
            // A parsed copy of the activity is saved only when no copy marked parsed exists, so
            // repeated calls don't parse the file again.
            if (DB.GetParsedWorkoutsByWorkoutID(watch.LocalID, workout.LocalID)?.IsParsed != true)
            {
                var activity = Mvx.Resolve<ITiFitParserService>().Parse(fit);
                DB.SaveParsedWorkout(new DBParsedWorkouts { WatchLocalID = watch.LocalID, WorkoutLocalID = workout.LocalID, IsParsed = true, ActivityJson = JsonConvert.SerializeObject(activity) });
            }
            return workout;
        }

        private static DBWorkouts Reload(DBWorkouts workout)
        {
            // Reads the row again by LocalID, so the caller sees the flags the upload service
            // wrote rather than its own stale copy.
            return DB.GetWorkouts(workout.WatchLocalID).Single(w => w.LocalID == workout.LocalID);
        }

        /// <summary>
        /// A network service that always reports no network and whose listener setup does nothing.
        /// </summary>
        private class Offline : INetworkService
        {
            public bool IsNetworkAvailable()
            {
                return false;
            }

            public void SetNeworkListener()
            {
            }
        }
    }
}
