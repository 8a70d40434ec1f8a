namespace Cynovex.Code.Models
{
    /// <summary>
    /// The settings page a picker row belongs to.
    /// </summary>
    public enum ViewTypeName
    {
        None,
        Language,
        Units,
        TimeFormat,
        DateFormat
    }
}
