/*
 * Declares the host-side calls the shared code makes into the desktop platform. These cover
 * reading a mounted watch into PluggedDeviceInfo and finding its FIT files, writing and removing a
 * temporary FIT file, alerts and notifications, and the launch-at-login and launch-on-plug
 * switches. Time-zone and platform queries are included, as is comparing the installed app's
 * version with the server's.
 */
using System;
using CynoVex;

namespace Cynovex
{
    /// <summary>
    /// Platform services of the desktop host (Mac_CynovexHelp): device info, notifications,
    /// paths, launch options and app-update checks.
    /// </summary>
    public interface ICynovexHelpService
    {
        string temperoryFitFilePath { get; set; }
        void DisplayAlert(string message);
        void OpenURL(string url);
        void deviceMountedAtLaunch();
        PluggedDeviceInfo LoadDeviceInfo(string path);
        PluggedDeviceInfo LoadDeviceInfoWithEject(string path);
        int GetBattery();
        string settingFileName();
        string GetFileNameFromPath(string completePath);
        string GetFolderNameFromPath(string completePath);
        bool IsValidDevice(string device);
        string[] GetFitFilePaths(string device);
        void createTemporaryFitFile(byte[] fileBytes);
        void writePositions(string dataRecords, string path);
        string getResourceFolderPath();
        bool removeTemporaryFitFile(string filePath);
        void DisplayNotification(string message, string actionButtonTtile = null, string otherButtonTitle = null);
        string GetDevicePathSeparator();
        int GetSecondsFromTimeZone();
        string GetCurrentTimeZone();
        bool IsFirmwareReachable(string uri);
        bool UpdateLaunchOnRestart(bool update);
        bool UpdateLaunchOnPlugin(bool update);
        void GetInternetDateTime();
        PlatForm GetCurrentPlatForm();
        void EjectUSBAtPath(string path);
        string getBSDNAME(string serialid);
        string getmountpath(string bsdname);
        string GetWatchUpdatedStorage(string drivePath);
        bool CheckPCAutoUpdate();
        bool compareVersions(string versionlocal, string versionserver);
        void DisableAutoLaunch();
        string GetPCAppVersionFromServer();
        /// <summary>
        /// DBManagerService uses this as the language of PC settings that have never been saved.
        /// </summary>
        string GetOSDefaultLanguage();
        bool IsPhysicalDeviceConnected(string deviceid);
        bool WatchesLoadedAtLaunch();
        bool GetApplicationState();
        bool IsPCAppUpdateAvailable();
        string getTemperoryFitFilePath();
        string MTPDirectory();
    }
}
