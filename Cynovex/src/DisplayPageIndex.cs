namespace Cynovex
{
    /// <summary>
    /// Index of a display (training) page of a profile (5 pages).
    /// </summary>
    public enum DisplayPageIndex
    {
        Page1 = 0,
        Page2,
        Page3,
        Page4,
        Page5
    }
}
