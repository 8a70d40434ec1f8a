namespace Cynovex
{
    /// <summary>
    /// Index of a line of a display page (4 lines).
    /// </summary>
    public enum DisplayPageLineIndex
    {
        Line1 = 0,
        Line2,
        Line3,
        Line4
    }
}
