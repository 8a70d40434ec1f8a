/*
 * Checks the layers under the screens against real files: settings and records images written to
 * disk and loaded back, the sample watch read through the MTP calls and the FIT parser, the
 * database's user, watch and workout tables, and the day's log file. The settings and records
 * managers share one image across instances. Each test therefore keeps the image it starts from
 * and puts it back in a finally block, so the next test in the collection starts from the same
 * image.
 */
using System;
using System.IO;
using System.Linq;
using CynoVex;
using CynoVex.Mac;
using CynoVex.Code.Utility;
using Cynovex.Code.Model.DataLayer;
using Cynovex.DataAccessLayer;
using LibUsbDotNet.DeviceNotify;
using MvvmCross.Platform;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// The parts below the screens: the watch library's settings and records images, the watch
    /// stand-in's files through FileManager, the FIT decoder, the database and the log.
    /// </summary>
    [Collection("Program")]
    public class FoundationTests
    {
        [Fact]
        public void SettingsWrittenToAFileComeBackInAFreshImage()
        {
            var settings = new SettingsFileManager();
            // Kept so the finally block can restore whatever the shared settings image held before
            // this test.
            var saved = settings.GetSettingsBinary();
            var path = Path.Combine(TestEnvironment.AppFolder, "roundtrip.set");
            try
            {
                // Three fields of different kinds are set: an integer, a date and an entry indexed
                // by workout profile.
                settings.Set_settings_version_firmware_major(3);
                settings.Set_settings_user_birthDate(new DateTime(1990, 5, 17));
                settings.Set_settings_workoutProfiles_raceMode_distance((int)WorkoutProfile.Bike, 42195);
                File.WriteAllBytes(path, settings.GetSettingsBinary());
                // Loading an all-zero buffer of the same length wipes the image, so the values
                // checked below can only come from the file.
                settings.ReadSettingsBinary(new byte[saved.Length], saved.Length);
                Assert.Equal(0, settings.Get_settings_version_firmware_major());

                // A second SettingsFileManager loads the file, yet the checks read the first
                // instance. They pass only because both instances see one shared image.
                // ReadSettingsFromFile returns 0 on success.
                Assert.Equal(0, new SettingsFileManager().ReadSettingsFromFile(path));
                Assert.Equal(3, settings.Get_settings_version_firmware_major());
                Assert.Equal(new DateTime(1990, 5, 17), settings.Get_settings_user_birthDate());
                Assert.Equal(42195, settings.Get_settings_workoutProfiles_raceMode_distance((int)WorkoutProfile.Bike));
                // A path that does not exist gives a non-zero result instead of an exception.
                Assert.NotEqual(0, settings.ReadSettingsFromFile(path + ".missing"));
            }
            finally
            {
                settings.ReadSettingsBinary(saved, saved.Length);
            }
        }

        [Fact]
        public void RecordsWrittenToAFileComeBackInAFreshImage()
        {
            var records = new RecordsFileManager();
            var path = Path.Combine(TestEnvironment.AppFolder, "records.bin");
            records.SetBest5KTime(1301000);
            File.WriteAllBytes(path, records.GetRecordsBinary());
            // Overwriting the time after the save makes the check below depend on the file load
            // alone.
            records.SetBest5KTime(1);

            Assert.Equal(0, new RecordsFileManager().ReadRecordsFromFile(path));
            // 1301000 must read back as 00:21:41, that is 1301 seconds, so the stored value counts
            // thousandths of a second.
            Assert.Equal("00:21:41", records.GetBest5KTime());
        }

        [Fact]
        public void TheSampleWatchIsReadThroughTheMtpFunctions()
        {
            // Attaches the sample watch; the finally block unplugs it so later tests start with
            // nothing attached.
            DeviceNotifier.Plug(0).Wait();
            try
            {
                // getDevice returns 1 when it finds the watch; the MTP file read below needs it
                // found first.
                Assert.Equal(1, MtpBindings.getDevice(""));
                var files = Mvx.Resolve<Cynovex.Code.Model.ServiceAccessLayer.IFileManager>();
                var settingsFile = files.ReadFileFromMTP(WatchFolders.SETTINGS, "m087.set");
                var settings = new SettingsFileManager();
                var saved = settings.GetSettingsBinary();
                // The MTP bytes replace the shared image only long enough to check firmware 1.12
                // and the birth date; the saved image goes back right after.
                settings.ReadSettingsBinary(settingsFile, settingsFile.Length);
                Assert.Equal(1, settings.Get_settings_version_firmware_major());
                Assert.Equal(12, settings.Get_settings_version_firmware_minor());
                Assert.Equal(new DateTime(1985, 6, 21), settings.Get_settings_user_birthDate());
                settings.ReadSettingsBinary(saved, saved.Length);

                // Single() fails the test unless exactly one file of that name lies anywhere under
                // the watch folder.
                var run = new TIFitParser().Parse(File.ReadAllBytes(Directory.GetFiles(TestEnvironment.WatchFolder, "14073000.FIT", SearchOption.AllDirectories).Single()));
                Assert.Equal(8200, run.Sessions[0].TotalDistance, 0);
                Assert.Equal(new DateTime(2017, 5, 14, 11, 30, 0, DateTimeKind.Utc), run.Sessions[0].StartTime);
                Assert.Equal(9, run.Laps.Count);
                // Lap distances must add up to the session total, compared to 0 decimal places.
                Assert.Equal(run.Sessions[0].TotalDistance, run.Laps.Sum(l => l.TotalDistance), 0);
                Assert.Contains(run.Records, r => r.Latitude != null);
                // A settings file is not FIT data, so the parser returns null rather than
                // throwing.
                Assert.Null(new TIFitParser().Parse(settingsFile));
            }
            finally
            {
                DeviceNotifier.Unplug().Wait();
            }
        }

        [Fact]
        public void TheDatabaseKeepsTheSignedInUsersWatchesAndWorkouts()
        {
            var db = Mvx.Resolve<IDBManagerService>();
            // The signed-in user before the test, logged back in afterwards because the logout
            // below clears the current user.
            var before = db.GetCurrentUser();
            try
            {
                db.SaveUser(new DBUsers { UserID = "db-test", Email = "db@example.com", IsLoggedIn = true });
                var watch = new DBWatches { WatchUniqueId = "DB0001", WatchName = "Test watch" };
                db.SaveWatch(watch);
                var stored = db.GetWatchByWatchID("DB0001");
                Assert.True(db.InsertWorkout(new DBWorkouts { WatchLocalID = stored.LocalID, FileName = "01020304.FIT", Distance = 5000 }));
                // A second insert with the same watch and file name is refused with false, and the
                // first row's distance of 5000 stays.
                Assert.False(db.InsertWorkout(new DBWorkouts { WatchLocalID = stored.LocalID, FileName = "01020304.FIT" }));
                Assert.Equal(5000, db.GetWorkoutsByName(stored.LocalID, "01020304.FIT").Single().Distance);

                db.LogoutCurrentUser();
                Assert.Null(db.GetCurrentUser());
                // After logout the watch saved above can no longer be found.
                Assert.Null(db.GetWatchByWatchID("DB0001"));
            }
            finally
            {
                if (before != null)
                {
                    before.IsLoggedIn = true;
                    db.SaveUser(before);
                }
            }
        }

        [Fact]
        public void TheLogIsWrittenToTheDaysFile()
        {
            new LoggerService().Debug("foundation log line");
            // The log sits under ApplicationPAth in Cynovex/Documents/Logs, one file per local day
            // named yyyyMMdd.txt.
            var log = Path.Combine(AppDelegate.ApplicationPAth, "Cynovex/Documents/Logs", DateTime.Now.ToString("yyyyMMdd") + ".txt");
            Assert.Contains("foundation log line", File.ReadAllText(log));
        }
    }
}
