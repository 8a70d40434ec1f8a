namespace Cynovex
{
    /// <summary>
    /// A watch on USB: DevicePath is the MTP storage id it was registered under, RelatedUSBPath
    /// the mount point of its USB volume, SettingsFile its settings image as read when plugged in.
    /// </summary>
    public class PluggedInWatch
    {
        public PluggedInWatch(string devicePath, string watchUniqueId, string watchName, string firmwareVersion, string gpsVersion)
        {
            DevicePath = devicePath;
            WatchUniquID = watchUniqueId;
            WatchName = watchName;
            FirmwareVersion = firmwareVersion;
            GpsVersion = gpsVersion;
        }

        public string DevicePath { get; set; }
        public string WatchUniquID { get; set; }
        public string NewWatchUniqueId { get; set; }
        public string DisplayWatchId { get; set; }
        public string WatchName { get; set; }
        public string FirmwareVersion { get; set; }
        public string GpsVersion { get; set; }
        public byte[] SettingsFile { get; set; }
        public string BatteryPercentage { get; set; }
        public ulong FreeSize { get; set; }
        public ulong TotalSize { get; set; }
        public string RelatedUSBPath { get; set; }
    }
}
