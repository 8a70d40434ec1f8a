namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// A watch registered to the user's account.
    /// </summary>
    public class WebWatch
    {
        public string UniqueId { get; set; }
        public string Name { get; set; }
        public string Model { get; set; }
        public string FirmwareVersion { get; set; }
        public bool HasSettingsBackup { get; set; }
    }
}
