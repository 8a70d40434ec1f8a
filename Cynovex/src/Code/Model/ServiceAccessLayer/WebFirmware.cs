using System;

namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// The latest firmware of a watch model; Url is the file.
    /// </summary>
    public class WebFirmware
    {
        public string Version { get; set; }
        public string Url { get; set; }
    }
}
