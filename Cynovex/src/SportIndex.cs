namespace Cynovex
{
    /// <summary>
    /// Index of a leg of the multisport sequence (5 legs).
    /// </summary>
    public enum SportIndex
    {
        Sport1 = 0,
        Sport2,
        Sport3,
        Sport4,
        Sport5
    }
}
