namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// Keeps the watch's GPS ephemeris file current.
    /// </summary>
    public interface IGPSFileManagerService
    {
        bool TransferEphemerisFileToMTPWatch();
    }
}
