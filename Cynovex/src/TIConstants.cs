using System;

namespace Cynovex
{
    /// <summary>
    /// Constants and the application-wide state flags shared by the core and the Mac side.
    /// ServerURL and APP_UPDATE_URL_MAC are set at start by AppDelegate from Info.plist.
    /// </summary>
    public static class TIConstants
    {
        public static string ServerURL = "";
        public static string APP_UPDATE_URL_MAC = "";
        public static readonly string APP_VERSION = typeof(TIConstants).Assembly.GetName().Version.ToString(3);

        public const string AUTHORIZATION = "Authorization";
        public const string SETTINGS_FILE_NAME = "m087.set";
        public const string WatchRestore_FILE_NAME = "RESTORE.BIN";
        public const string Sqlite_Name = "Cynovex.db3";

        public static string strava_api
        {
            get { return ServerURL.TrimEnd('/') + "/strava/uploads"; }
        }

        public static CurrentView CurrentView = CurrentView.None;
        public static string WatchFriendlyName = "";
        public static string RestoreModeWatchID = "";

        public static bool IsAppInForeground;
        public static bool isFTSInProgress;
        public static bool isFWUpdateInProgress;
        public static bool isFWUpdateStarted;
        public static bool IsUpdateInProgress;
        public static bool IsUserUnAuthorized;
    }
}
