/*
 * Plain data holder for one connected watch: its identifiers, name, firmware and GPS versions,
 * battery level, storage figures, the USB path it was found at and the raw bytes of its settings
 * file.
 */
namespace CynoVex
{
    /// <summary>
    /// What ICynovexHelpService.LoadDeviceInfo reads from a plugged-in watch.
    /// </summary>
    public class PluggedDeviceInfo
    {
        public string WatchUniqueID { get; set; }
        public string DisplayWatchId { get; set; }
        public string WatchName { get; set; }
        public string WatchFirmwareVersion { get; set; }
        public string WatchGpsVersion { get; set; }
        public string BatteryPercentage { get; set; }
        public ulong FreeSize { get; set; }
        public ulong TotalSize { get; set; }
        public string RelatedUSBPath { get; set; }
        public byte[] settingsFile { get; set; }
    }
}
