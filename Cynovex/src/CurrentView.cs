namespace Cynovex
{
    /// <summary>
    /// The screen other code needs to know is showing.
    /// </summary>
    public enum CurrentView
    {
        None,
        UpdateWindow
    }
}
