namespace Cynovex.Utility.Watch
{
    /// <summary>
    /// Kind of watch the app serves.
    /// </summary>
    public enum WatchType
    {
        GPS
    }
}
