using System;
using System.Globalization;
using System.IO;
using MvvmCross.Platform;
using Cynovex.Code.Model.ServiceAccessLayer;

namespace Cynovex.Code.Utility
{
    /// <summary>
    /// Formats watch values for display and writes the edited settings image back to the watch.
    /// </summary>
    public static class SettingsManagerValueSetter
    {
        /// <summary>
        /// Set by the settings pages when a value changed; the page saves the settings on leaving.
        /// </summary>
        public static bool isPropertyChanged { get; set; }

        /// <summary>
        /// Metres as miles or kilometres, following the watch's distance unit, with two decimals
        /// and a '.' point.
        /// </summary>
        public static string getDistanceInMilesOrKMs(int metres)
        {
            double value = metres / 1000.0;
            try
            {
                if (Mvx.Resolve<ISettingsFileManager>().Get_settings_globalflags_distanceunits() == (int)SystemUnits.SYSTEM_UNITS_STANDARD)
                {
                    value = metres / Code.ViewModels.HomeModels.WatchSettings.WorkoutSettingsViewModel.MetresPerMile;
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(typeof(SettingsManagerValueSetter).Name + ex.StackTrace + ex.ToString());
            }
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Milliseconds as hh:mm:ss.
        /// </summary>
        public static string getRecordsTimeFromMilliSecond(int milliseconds)
        {
            var time = TimeSpan.FromMilliseconds(Math.Max(0, milliseconds));
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// Seals the settings image held by ISettingsFileManager with its CRC (of all bytes before
        /// the CRC word), saves it as m087.set in the application folder and sends it to the watch.
        /// setupDone also marks the first-time setup as done. The connected watch's copy is updated.
        /// </summary>
        public static bool SaveWatchSettings(bool setupDone)
        {
            try
            {
                var settings = Mvx.Resolve<ISettingsFileManager>();
                var fileManager = Mvx.Resolve<IFileManager>();
                if (setupDone)
                {
                    settings.Set_settings_version_fts_done(1);
                }
                byte[] data = settings.GetSettingsBinary();
                settings.Set_settings_crc(settings.GenerateCRC32(0, data, data.Length - 4));
                data = settings.GetSettingsBinary();
                if (!fileManager.SaveDataToFile(Path.Combine(fileManager.ApplicationDirectory, TIConstants.SETTINGS_FILE_NAME), data))
                {
                    return false;
                }
                bool sent = fileManager.TransferFileToMTP(TIConstants.SETTINGS_FILE_NAME, WatchFolders.SETTINGS.ToString());
                var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                if (sent && watch != null)
                {
                    watch.SettingsFile = data;
                }
                return sent;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(typeof(SettingsManagerValueSetter).Name + ex.StackTrace + ex.ToString());
                return false;
            }
        }
    }
}
