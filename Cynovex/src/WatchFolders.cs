namespace Cynovex
{
    /// <summary>
    /// Folders of the watch's storage; the name is the folder.
    /// </summary>
    public enum WatchFolders
    {
        SYSTEM,
        SETTINGS,
        BATTERY,
        WORKOUT
    }
}
