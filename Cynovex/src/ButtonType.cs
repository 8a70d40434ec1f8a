namespace Cynovex
{
    /// <summary>
    /// What an UpdateButton updates.
    /// </summary>
    public enum ButtonType
    {
        App,
        Firmware,
        Gps
    }
}
