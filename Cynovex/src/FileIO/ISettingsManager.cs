/*
 * Declares access to a watch settings file: name the file, load it from disk or from bytes, read
 * or change single fields such as auto-lap, user height and weight, GPS and firmware version, then
 * write the whole structure back to the file or get it as bytes.
 */
using System;

namespace Cynovex.FileIO
{
    /// <summary>
    /// The settings file mapped onto the Settings structure (SettingsManager).
    /// </summary>
    public interface ISettingsManager
    {
        Settings Settings { get; set; }
        object OldSettings { get; set; }
        uint AutoLapTime { get; set; }
        uint AutoLapDistance { get; set; }
        uint UserInfoHeight { get; set; }
        uint UserInfoWeight { get; set; }
        byte UserInfoSex { get; set; }
        byte GPS { get; set; }
        byte AutoStopResume { get; set; }
        uint Versiondotfirmwaredotmajor { get; set; }
        uint Versiondotfirmwaredotminor { get; set; }
        uint Versiondotfirmwaredotbuild { get; set; }
        byte Versiondotfirmwaredottype { get; set; }
        void setFileName(String filename);
        Byte[] getFileByteArray();
        void SettingsLoadFromFile();
        void SettingsLoadFromByteArray(Byte[] filedata);
        Boolean SettingsWriteToFile();
    }
}
