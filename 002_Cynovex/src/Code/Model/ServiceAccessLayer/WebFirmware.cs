using System;

namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// The latest firmware of a watch model; Url is the file (its last segment is FileName).
    /// </summary>
    public class WebFirmware
    {
        public string Model { get; set; }
        public string Version { get; set; }
        public string ReleaseNotes { get; set; }
        public string FileName { get; set; }
        public string Url { get; set; }
        public int Size { get; set; }
    }
}
