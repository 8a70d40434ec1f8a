namespace Cynovex
{
    /// <summary>
    /// user.flags bits 0-1 of the settings image.
    /// </summary>
    public enum Gender
    {
        Male,
        Female
    }
}
