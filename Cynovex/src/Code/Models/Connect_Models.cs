namespace Cynovex.Code.Models
{
    /// <summary>
    /// Holder of the connection models shared by the windows (imported with using static).
    /// </summary>
    public static class Connect_Models
    {
    }
}
