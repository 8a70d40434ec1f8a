namespace Cynovex
{
    /// <summary>
    /// State of an UpdateButton.
    /// </summary>
    public enum ButtonStatus
    {
        None,
        Available,
        InProgress,
        Done,
        Failed
    }
}
