namespace Cynovex
{
    /// <summary>
    /// Unit system of a settings unit field (2 bits).
    /// </summary>
    public enum SystemUnits
    {
        SYSTEM_UNITS_STANDARD = 0,
        SYSTEM_UNITS_METRIC = 1
    }
}
