namespace Cynovex.Utility.Watch
{
    /// <summary>
    /// Mode a plugged-in watch is in.
    /// </summary>
    public enum WatchMode
    {
        NormalMode,
        RestoreMode
    }
}
