using System;
using System.IO;
using System.Threading.Tasks;
using Cynovex;
using Cynovex.Code.Model.ServiceAccessLayer;
using MvvmCross.Platform;

namespace CynoVex.Windows.Code.Utility
{
    /// <summary>
    /// Keeps the watch's GPS assistance data current: fetches today's ephemeris file from the
    /// server and sends it to the watch's GPS folder the way FileManager sends any file, with a
    /// notification that tells the user.
    /// </summary>
    public class GPSFileManagerService : IGPSFileManagerService
    {
        public const string EphemerisFileName = "EPHEMERIS.BIN";
        public const string EphemerisFolder = "GPS";

        public bool TransferEphemerisFileToMTPWatch()
        {
            try
            {
                if (!Mvx.Resolve<INetworkService>().IsNetworkAvailable())
                {
                    return false;
                }
                var result = Task.Run(() => Mvx.Resolve<CynovexWebService>().GetEphemerisFileAsync()).Result;
                if (!result.Success || result.Data == null || result.Data.Length == 0)
                {
                    Mvx.Resolve<ILoggerService>().Debug(GetType().Name + " ephemeris download: " + result.Message);
                    return false;
                }
                Mvx.Resolve<ICynovexHelpService>().DisplayNotification(AppResources.gps_performance_update, AppResources.open);
                var fileManager = Mvx.Resolve<IFileManager>();
                return fileManager.SaveDataToFile(Path.Combine(fileManager.ApplicationDirectory, EphemerisFileName), result.Data)
                    && fileManager.TransferFileToMTP(EphemerisFileName, EphemerisFolder);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                return false;
            }
        }
    }
}
