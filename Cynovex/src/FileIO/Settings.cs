using System.Runtime.InteropServices;

namespace Cynovex.FileIO
{
    /// <summary>
    /// The head of the watch settings image: the firmware version, 16 bytes (three uint and a
    /// byte, padded), as the native layout starts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Settings
    {
        public uint versiondotfirmwaredotmajor;
        public uint versiondotfirmwaredotminor;
        public uint versiondotfirmwaredotbuild;
        public byte versiondotfirmwaredottype;
    }
}
