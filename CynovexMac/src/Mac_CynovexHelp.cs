/*
 * Implements the macOS side of the app's help service: alerts, opening URLs, local file paths
 * under the app's Documents folder, time zone data, launch settings, app update checks, and
 * discovery of plugged-in watches. To discover a watch, an MTP binding first selects a device.
 * LoadDeviceInfo then copies the watch's settings file into the TempMTP folder, reads versions and
 * the serial through ISettingsFileManager, and matches the serial to a mounted USB volume using
 * system_profiler and mount output. The callers turn that result into a PluggedInWatch, add it to
 * the device manager and record it in AppDelegate.devicelist. Shared state is the static
 * FileManager.readingfile flag, held true around each copy, and temperoryFitFilePath, which
 * createTemporaryFitFile sets. Version checks split dotted strings and compare the parts as
 * numbers.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Globalization;

using System.Text;
using MvvmCross.Mac.Views;
using MvvmCross.Platform.WeakSubscription;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;


namespace CynoVex.Mac
{
	/// <summary>
	/// Its only instance state is temperoryFitFilePath. Everything else goes through static
	/// AppDelegate members, MtpBindings, shell commands, and services resolved from Mvx on each
	/// call.
	/// </summary>
	public class Mac_CynovexHelp : Cynovex.ICynovexHelpService
	{
		/// <summary>
		/// Written by createTemporaryFitFile and returned by getTemperoryFitFilePath. It stays null
		/// until the first temporary file is written, and removeTemporaryFitFile leaves it
		/// unchanged.
		/// </summary>
		public string temperoryFitFilePath { get; set; }

		public Mac_CynovexHelp ()
		{
		}

		public void DisplayAlert(string message)
		{
				
			NSAlert alert = new NSAlert() { };
			alert.MessageText = Cynovex.AppResources.alert_title;
		
			// The sheet is only attached to the main window for a non-null message. With null, the
			// alert is built with its title and then dropped unseen.
			if (message != null) {
				alert.InformativeText = message;
                    alert.BeginSheet(Mac.AppDelegate.appDelegate._window);
                }
			
		}

        /// <summary>
        /// Hands the parsed URL to the shared workspace, which opens it with whatever application
        /// macOS has registered for its scheme.
        /// </summary>
        public void OpenURL(string url)
        {
            NSUrl nsURL = NSUrl.FromString(url);
            NSWorkspace.SharedWorkspace.OpenUrl(nsURL);
        }

        /// <summary>
        /// Registers one watch at launch. It returns at once when no user is logged in. Otherwise
        /// it selects a device, loads its info and, on success, adds a PluggedInWatch to the device
        /// manager, records it in devicelist and selects it. Any exception is logged and swallowed.
        /// </summary>
        public void deviceMountedAtLaunch()
        {
            try
            {
                if (!Cynovex.TXUtilities.Instance.IsUserLoggedIn())
                    return;

                var defaultPath = "";

                Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.getDevice() in Mac_CynovexHelp,deviceMountedAtLaunch");
                // Only a result of 1 goes on to read the watch. The storage ID read right after is
                // the id used for the watch, the friendly name and the devicelist value.
                int result = MtpBindings.getDevice(defaultPath);
                var deviceid = MtpBindings.GetStorageID();
                defaultPath = deviceid;
                if (result == 1)
                {
                    PluggedDeviceInfo devicefile = LoadDeviceInfo(deviceid);
                    if (devicefile != null)
                    {
                        Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.getDevNum() in Mac_CynovexHelp,deviceMountedAtLaunch");
                        int dev = MtpBindings.getDevNum();
                        Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.getBusNumber() in Mac_CynovexHelp,deviceMountedAtLaunch");
                        uint busnumber = MtpBindings.getBusNumber();
                        Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.GetStorageID() in Mac_CynovexHelp,deviceMountedAtLaunch");
                        // The key joins bus and device number, so bus 20 and device 3 give
                        // "usbdev20.3". A key already present keeps its first value, so a watch on
                        // the same port is recorded once.
                        string usbDeviceKey = "usbdev" + busnumber.ToString() + "." + dev.ToString();

                        Cynovex.PluggedInWatch watch = new Cynovex.PluggedInWatch(deviceid, devicefile.WatchUniqueID, devicefile.WatchName, devicefile.WatchFirmwareVersion, devicefile.WatchGpsVersion);
                        watch.SettingsFile = devicefile.settingsFile;
                        watch.BatteryPercentage = devicefile.BatteryPercentage;
                        watch.FreeSize = devicefile.FreeSize;
                        watch.TotalSize = devicefile.TotalSize;
                        watch.RelatedUSBPath = devicefile.RelatedUSBPath;
                        // The new unique id starts equal to the six-character serial taken from
                        // the settings file.
                        watch.NewWatchUniqueId = watch.WatchUniquID;
                        watch.DisplayWatchId = devicefile.DisplayWatchId;
                        // This static name is overwritten on every registration, so it reflects
                        // the last watch registered, for example "-" followed by its storage ID.
                        Cynovex.TIConstants.WatchFriendlyName = "-" + deviceid;
                        Mvx.Resolve<Cynovex.IDeviceManagerService>().addToWatchPluggedInList(watch);
                        if (!Mac.AppDelegate.devicelist.ContainsKey(usbDeviceKey))
                        {
                            Mac.AppDelegate.devicelist.Add(usbDeviceKey, deviceid);
                        }
                        // Selection is done only on this launch path. WatchesLoadedAtLaunch
                        // registers watches without this call.
                        Mvx.Resolve<Cynovex.IDeviceManagerService>().SelectDeviceFromPluggedIn(false);
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<Cynovex.ILoggerService>().Debug(ex.ToString());
            }
        }

        /// <summary>
        /// Copies "/SYSTEM/m087.set" from the watch into TempMTP and builds a PluggedDeviceInfo
        /// from it. The path argument is only handed on to LoadDeviceInfoWithEject when the copy
        /// leaves no file. It returns null when no USB volume matches the watch, or on any
        /// exception.
        /// </summary>
        public PluggedDeviceInfo LoadDeviceInfo(string path)
        {
			
            try
            {
                Mvx.Resolve<Cynovex.ILoggerService>().Debug("*# MtpBindings.getIDForFile(/SYSTEM/m087.set) in Mac_CynovexHelp,LoadDeviceInfo");
                // The MTP object id of the settings file goes into the data list twice, followed
                // by the local destination path.
                int id = MtpBindings.getIDForFile("/SYSTEM/m087.set");
                var settingsfilepath = MTPDirectory();
               

                // Deleting any earlier copy first means the File.Exists check after the copy can
                // only see a file this call wrote. Appending "/m087.set" and the Path.Combine
                // below name the same file.
                if(System.IO.File.Exists(settingsfilepath + settingFileName()))
                    {
                        System.IO.File.Delete(settingsfilepath + settingFileName());
                    }

                // The slash is stripped because Path.Combine discards the folder when its second
                // argument is rooted.
                var localSettingsPath = Path.Combine(settingsfilepath, settingFileName().Replace("/", ""));
                var datalist = new string[] {
                    id.ToString (),
                    id.ToString (),
                    localSettingsPath
                };
                
                Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.gettimexfile_command(3," + id.ToString() + "," + localSettingsPath + ") in Mac_CynovexHelp,LoadDeviceInfo");

                // The static readingfile flag is set to true only for the duration of the copy
                // call.
                Code.Utility.FileManager.readingfile = true;
                int result = MtpBindings.gettimexfile_command(3, datalist);
                Code.Utility.FileManager.readingfile = false;
                Mvx.Resolve<Cynovex.ILoggerService>().Debug("resulta=" + result.ToString() + "  MtpBindings.gettimexfile_command(3," + id.ToString() + "," + localSettingsPath + ") in Mac_CynovexHelp,LoadDeviceInfo");
                // Success is judged by the file existing, not by result. The result only decides
                // below whether the battery is read.
                if (System.IO.File.Exists(settingsfilepath + settingFileName()))
                {
                    Mvx.Resolve<Cynovex.ISettingsFileManager>().ReadSettingsFromFile(settingsfilepath + settingFileName());
                    int firmwaremajor = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_firmware_major();
                    int firmwareminor = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_firmware_minor();
                    int gpsmajor = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_location_GPSMajor();
                    int gpsminor = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_location_GPSMinor();
                    int gpsbuild = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_location_GPSBuild();
                    byte[] serialnumberarray = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_id();
                    // Only the first 32 bytes of the id are kept. A shorter id array makes
                    // BlockCopy throw, and the catch then returns null.
                    byte[] filedata = new byte[32];
                    System.Buffer.BlockCopy(serialnumberarray, 0, filedata, 0, 32);

                    //Mac only display 6 digits ,using substring to extract first 6 char.
                    string serialid = System.Text.Encoding.UTF8.GetString(filedata).Substring(0, 6);
                    // The name is built from the six-character serial, giving "Cynovex Ironman-"
                    // plus those characters.
                    string watchname = "Cynovex Ironman-" + serialid;
                    var fileinfo = new PluggedDeviceInfo()
                    {
                        WatchName = watchname,
                        WatchUniqueID = serialid,
                        BatteryPercentage = "0"
                    };
                    // The display id keeps all 32 decoded bytes, so any zero bytes in the id
                    // appear as '\0' characters in the string.
                    fileinfo.DisplayWatchId = System.Text.Encoding.UTF8.GetString(filedata);
                    // Version parts are joined with no separator: firmware 2 and 15 give "215",
                    // and GPS 1, 2 and 30 give "1230".
                    fileinfo.WatchFirmwareVersion = firmwaremajor + "" + firmwareminor;
                    fileinfo.WatchGpsVersion = gpsmajor + "" + gpsminor + "" + gpsbuild;
                    // The serial is tried first and the MTP storage ID second. If neither finds a
                    // mounted volume, the whole load returns null even though the settings were
                    // read.
                    var usbInfo = getRelatedUSbDevice(serialid);

                    if (usbInfo == null)
                    {
                        string deviceid= MtpBindings.GetStorageID();
                        usbInfo = getRelatedUSbDevice(deviceid);
                        if(usbInfo==null){
                            Mvx.Resolve<Cynovex.ILoggerService>().Debug("returning null from LoadDeviceInfo  as  getRelatedUSbDevice("+deviceid+")=null;");
                        return null;
                        }
                    }
                    fileinfo.RelatedUSBPath = usbInfo.devicepath;
                    fileinfo.FreeSize = usbInfo.freespace;
                    fileinfo.TotalSize = usbInfo.maxspace;

                    // The battery is only read when the copy returned 1. Otherwise the "0" set
                    // above stays.
                    if (result == 1)
                    {
                        fileinfo.BatteryPercentage = GetBattery().ToString();
                    }
                    // The raw settings bytes are read again from the local copy so the watch
                    // object can carry the whole file.
                    fileinfo.settingsFile = System.IO.File.ReadAllBytes(settingsfilepath + settingFileName());
                    return fileinfo;
                }
                else
                {
                    // No local file after the copy sends the load through the release-and-reselect
                    // path once. That path returns null instead of retrying again.
                    return LoadDeviceInfoWithEject(path);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred  "+ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Does the same work as LoadDeviceInfo, but first releases the MTP device and selects it
        /// again with getDevice(""). The result of that reselection is only logged. A missing
        /// settings file after the copy gives null here.
        /// </summary>
        public PluggedDeviceInfo LoadDeviceInfoWithEject(string path)
        {
            try
            {
                Mvx.Resolve<Cynovex.ILoggerService>().Debug("*# MtpBindings.LetGoDevice()in Mac_CynovexHelp,LoadDeviceInfoWithEject");
                MtpBindings.LetGoDevice();
                Mvx.Resolve<Cynovex.ILoggerService>().Debug("*# executing MtpBindings.getDevice() in Mac_CynovexHelp,LoadDeviceInfoWithEject");
                int result = MtpBindings.getDevice("");
                 Mvx.Resolve<Cynovex.ILoggerService>().Debug("*# executed MtpBindings.getDevice() with result ="+result .ToString()+" in Mac_CynovexHelp,LoadDeviceInfoWithEject");
                
                Mvx.Resolve<Cynovex.ILoggerService>().Debug("*# MtpBindings.getIDForFile(/SYSTEM/m087.set) in Mac_CynovexHelp,LoadDeviceInfoWithEject");
                int id = MtpBindings.getIDForFile("/SYSTEM/m087.set");
                var settingsfilepath = MTPDirectory();
               
                // As in LoadDeviceInfo, the old copy is removed so the existence check below
                // reflects this copy only.
                if(System.IO.File.Exists(settingsfilepath + settingFileName()))
                    {
                        System.IO.File.Delete(settingsfilepath + settingFileName());
                    }

                var localSettingsPath = Path.Combine(settingsfilepath, settingFileName().Replace("/", ""));
                var datalist = new string[] {
                    id.ToString (),
                    id.ToString (),
                    localSettingsPath
                };
               
                Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.gettimexfile_command(3," + id.ToString() + "," + localSettingsPath + ") in Mac_CynovexHelp,LoadDeviceInfoWithEject");
                // The flag is held true for the duration of this copy, as in LoadDeviceInfo.
                Code.Utility.FileManager.readingfile = true;
                int copyResult = MtpBindings.gettimexfile_command(3, datalist);
                Code.Utility.FileManager.readingfile = false;
                Mvx.Resolve<Cynovex.ILoggerService>().Debug("resulta=" + copyResult.ToString() + "  MtpBindings.gettimexfile_command(3," + id.ToString() + "," + localSettingsPath + ") in Mac_CynovexHelp,LoadDeviceInfoWithEject");
                if (System.IO.File.Exists(settingsfilepath + settingFileName()))
                {
                    Mvx.Resolve<Cynovex.ISettingsFileManager>().ReadSettingsFromFile(settingsfilepath + settingFileName());
                    int firmwaremajor = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_firmware_major();
                    int firmwareminor = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_firmware_minor();
                    int gpsmajor = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_location_GPSMajor();
                    int gpsminor = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_location_GPSMinor();
                    int gpsbuild = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_location_GPSBuild();
                    byte[] serialnumberarray = Mvx.Resolve<Cynovex.ISettingsFileManager>().Get_settings_version_id();
                    byte[] filedata = new byte[32];
                    System.Buffer.BlockCopy(serialnumberarray, 0, filedata, 0, 32);
                    // The serial is the first six characters of the decoded 32-byte id, the same
                    // as in LoadDeviceInfo.
                    string serialid = System.Text.Encoding.UTF8.GetString(filedata).Substring(0, 6);
                    string watchname = "Cynovex Ironman-" + serialid;
                    var fileinfo = new PluggedDeviceInfo()
                    {
                        WatchName = watchname,
                        WatchUniqueID = serialid,
                        BatteryPercentage = "0"
                    };
                    fileinfo.DisplayWatchId = System.Text.Encoding.UTF8.GetString(filedata);
                    fileinfo.WatchFirmwareVersion = firmwaremajor + "" + firmwareminor;
                    fileinfo.WatchGpsVersion = gpsmajor + "" + gpsminor + "" + gpsbuild;
                    // The volume is looked up by serial first, then by storage ID. Both failing
                    // returns null.
                    var usbInfo = getRelatedUSbDevice(serialid);

                    if (usbInfo == null)
                    {
                        var deviceid= MtpBindings.GetStorageID();
                        usbInfo = getRelatedUSbDevice(deviceid);
                        if(usbInfo==null){
                           Mvx.Resolve<Cynovex.ILoggerService>().Debug("returning null from LoadDeviceInfoWithEject  as  getRelatedUSbDevice("+deviceid+")=null;");

                            return null;
                        }
                    }
                    fileinfo.RelatedUSBPath = usbInfo.devicepath;
                    fileinfo.FreeSize = usbInfo.freespace;
                    fileinfo.TotalSize = usbInfo.maxspace;
                    // The battery is read only when the copy call returned 1.
                    if (copyResult == 1)
                    {
                        fileinfo.BatteryPercentage = GetBattery().ToString();
                    }
                    fileinfo.settingsFile = System.IO.File.ReadAllBytes(settingsfilepath + settingFileName());
                    return fileinfo;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception occurred  " + ex.Message);
                return null;
            }
        }
  
		/// <summary>
		/// Reads BATTERY.BIN through IFileManager and returns its first byte as the percentage, so
		/// 0x4B gives 75. An empty file, a zero first byte, or an exception all give 0.
		/// </summary>
		public int GetBattery()
		{

            int battery = 0;
            try
			{
				
                    Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.getIDForFile(/MONITOR/BATTERY.BIN) in Mac_CynovexHelp,getBattery");
                var batteryFileData = Mvx.Resolve<Cynovex.Code.Model.ServiceAccessLayer.IFileManager>().ReadFileFromMTP(Cynovex.WatchFolders.BATTERY, "BATTERY.BIN");
                if (batteryFileData.Length != 0)
                {
                    if (batteryFileData[0] != 0)
                    {
                        // A single byte converts to 0..255, so Convert.ToInt16 cannot overflow
                        // here.
                        battery = Convert.ToInt16(batteryFileData[0]);
                        return battery;
                    }
                }
                else
                    return 0;
                   
			}
			catch (Exception ex)
			{
                Mvx.Resolve<Cynovex.ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
			}

			return 0;
		}

		/// <summary>
		/// The leading slash lets callers append the name straight to a folder path that has no
		/// trailing separator, such as MTPDirectory().
		/// </summary>
		public string settingFileName()
		{
			return "/m087.set";
		}

		/// <summary>
		/// Joins the last two '/'-separated parts with "-", so "/WORKOUT/2020/A.FIT" gives
		/// "2020-A.FIT". A path with no '/' splits into one part, so index Length - 2 is -1 and
		/// IndexOutOfRangeException is thrown.
		/// </summary>
		public string GetFileNameFromPath(string completePath)
		{
			var pathNames = completePath.Split(new char[]{'/'});
			if (pathNames.Length > 0) {
				var fileName = pathNames[pathNames.Length - 1];
				return pathNames[pathNames.Length - 2] +"-"+ fileName;
			}
			return null;
		}

		/// <summary>
		/// Returns the second-to-last part, which is the parent folder name: "/WORKOUT/2020/A.FIT"
		/// gives "2020". A path without '/' throws, as in GetFileNameFromPath.
		/// </summary>
		public string GetFolderNameFromPath(string completePath)
		{
			var pathNames = completePath.Split(new char[]{'/'});
			if (pathNames.Length > 0) {
				return pathNames[pathNames.Length - 2];
			}
			return null;
		}

        /// <summary>
        /// Returns true only for the three exact strings listed. Every other value gives false,
        /// including strings that contain "VOLUME". A null device throws at Contains.
        /// </summary>
        public bool IsValidDevice(string device)
        {
            if (device == "55052")
            { return true; }
            if (device == "55044")
            { return true; }
            if (device == "55054")
            { return true; }
            if (device.Contains("VOLUME"))
                return false;
            return false;
        }

        /// <summary>
        /// Collects full paths of .FIT files under device/WORKOUT and all its subfolders, leaving
        /// out files marked Hidden. A missing folder or any IO error is logged and gives an empty
        /// array.
        /// </summary>
        public string[] GetFitFilePaths(string device)
        {
            try
            {
                var docsPath = Path.Combine(device, "WORKOUT");
                List<string> listOfFiles = new List<string>();
                foreach (var file in new DirectoryInfo(docsPath).GetFiles("*.FIT", SearchOption.AllDirectories).Where(f => !f.Attributes.HasFlag(FileAttributes.Hidden)))
                {
                    listOfFiles.Add(file.FullName);
                }
                return listOfFiles.ToArray();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<Cynovex.ILoggerService>().Debug(ex.ToString());
                return new string[] { };
            }
        }

        /// <summary>
        /// Writes the bytes to one fixed file name in ApplicationPAth/Cynovex/Documents, creating
        /// the folder first if needed, then stores that path. Every call reuses the same file, so
        /// only the latest bytes are kept.
        /// </summary>
        public void createTemporaryFitFile(byte[] fileBytes)
        {
            var filename = "CynovexTemporaryFit.fit";
            var urlPath = NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.ApplicationSupportDirectory, NSSearchPathDomain.User)[0];
            var docsPath = Path.Combine(Mac.AppDelegate.ApplicationPAth, "Cynovex/Documents");
            if (!System.IO.Directory.Exists(docsPath))
            {
                System.IO.Directory.CreateDirectory(docsPath);
            }
            string filePath = Path.Combine(docsPath, filename);
            System.Console.WriteLine(filePath);
            // Create truncates, so a shorter file leaves none of the last one's bytes behind.
            using (Stream file = File.Create(filePath))
                file.Write(fileBytes, 0, fileBytes.Length);
            temperoryFitFilePath = filePath;
        }

        /// <summary>
        /// Replaces any file at path with dataRecords followed by a line terminator. StreamWriter
        /// writes UTF-8 by default.
        /// </summary>
        public void writePositions(string dataRecords, string path)
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }

            using (TextWriter tw = new StreamWriter(path))
            {
                tw.WriteLine(dataRecords);
                tw.Close();
            }
        }

        /// <summary>
        /// Returns the Documents folder under ApplicationPAth without creating it. MTPDirectory and
        /// createTemporaryFitFile create folders there when needed.
        /// </summary>
        public string getResourceFolderPath()
        {
            string sqliteName = Cynovex.TIConstants.Sqlite_Name;
            var urlPath = NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.ApplicationSupportDirectory, NSSearchPathDomain.User)[0];
            var docsPath = Path.Combine(Mac.AppDelegate.ApplicationPAth, "Cynovex/Documents");
            return docsPath;
        }

        /// <summary>
        /// Copies map_green.png, map_red.png and index.html from the main bundle into
        /// Documents/Maps, overwriting copies already there. A resource missing from the bundle
        /// makes PathForResource return null, and File.Copy then throws; this method does not catch
        /// that.
        /// </summary>
        public static void CreateMapFiles()
        {
            string sqliteName = Cynovex.TIConstants.Sqlite_Name;
            var urlPath = NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.ApplicationSupportDirectory, NSSearchPathDomain.User)[0];
            var docsPath = Path.Combine(Mac.AppDelegate.ApplicationPAth, "Cynovex/Documents");
            var path = Path.Combine(docsPath, "Maps");
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            var greencircle = new NSString("map_green");
            var greencirclesrc = NSBundle.MainBundle.PathForResource(greencircle, "png");
            System.Console.WriteLine(greencirclesrc);
            var greencircledest = Path.Combine(path, "map_green.png");
            System.IO.File.Copy(greencirclesrc, greencircledest, true);

            var redcircle = new NSString("map_red");
            var redcirclesrc = NSBundle.MainBundle.PathForResource(redcircle, "png");
            var redcircledest = Path.Combine(path, "map_red.png");
            System.IO.File.Copy(redcirclesrc, redcircledest, true);

            var indexhtml = new NSString("index");
            var indexhtmlsrc = NSBundle.MainBundle.PathForResource(indexhtml, "html");
            var indexhtmldest = Path.Combine(path, "index.html");
            System.IO.File.Copy(indexhtmlsrc, indexhtmldest, true);

        }

        /// <summary>
        /// Returns true only when a file existed and was deleted. temperoryFitFilePath is left as
        /// it was.
        /// </summary>
        public bool removeTemporaryFitFile(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
                return true;
            }
            return false;
        }
    
       public string getTemperoryFitFilePath(){
        
        return temperoryFitFilePath;
    }

    /// <summary>
    /// Passes the message and optional button titles straight to the AppDelegate instance.
    /// </summary>
    public void DisplayNotification(string message, string actionButtonTtile = null, string otherButtonTitle = null)
    {
        Mac.AppDelegate.appDelegate.DisplayNotification(message, actionButtonTtile, otherButtonTitle);
    }

    /// <summary>
    /// macOS paths use '/', which matches the separator GetFileNameFromPath and
    /// GetFolderNameFromPath split on.
    /// </summary>
    public string GetDevicePathSeparator()
    {
        return "/";
    }

    /// <summary>
    /// This is the local zone's current offset in seconds east of GMT, daylight saving included, so
    /// UTC+5:30 gives 19800.
    /// </summary>
    public int GetSecondsFromTimeZone()
    {
        return Convert.ToInt32 (NSTimeZone.LocalTimeZone.GetSecondsFromGMT);
    }

    /// <summary>
    /// Returns the zone identifier macOS reports, such as "Europe/Berlin".
    /// </summary>
    public string GetCurrentTimeZone()
    {
         return NSTimeZone.LocalTimeZone.Name;
    }

    /// <summary>
    /// Returns true only when a GET answers exactly 200. HttpWebRequest throws WebException for
    /// error status codes and network failures, which gives false. A malformed uri throws from
    /// WebRequest.Create, which is outside the try.
    /// </summary>
    public bool IsFirmwareReachable(string uri)
    {
        var webRequest = (HttpWebRequest)WebRequest.Create(uri);
        try
        {
            using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
            {
                return (int)webResponse.StatusCode == 200;
            }
        }
        catch (WebException ex)
        {
            return false;
        }
    }

    /// <summary>
    /// Launch-on-start is changed only while a user is logged in. The return value is true in every
    /// case.
    /// </summary>
    public bool UpdateLaunchOnRestart(bool update)
    {
        if(Cynovex.TXUtilities.Instance.IsUserLoggedIn())
            Mac.AppDelegate.ModifyAppLaunchOnStart(update);
        return true;
    }

    /// <summary>
    /// Passes the flag to AppDelegate to create the launch agent files. The return value is always
    /// true.
    /// </summary>
    public bool UpdateLaunchOnPlugin(bool update)
    {
        Mac.AppDelegate.createLaunchAgentFiles(update);
        return true;
    }

		/// <summary>
		/// Returns Documents/TempMTP under ApplicationPAth, creating it and any missing parents on
		/// each call. The path has no trailing separator, which is why callers append
		/// settingFileName() with its leading slash.
		/// </summary>
		public string MTPDirectory(){
			string path = Path.Combine (Mac.AppDelegate.ApplicationPAth, "Cynovex/Documents/TempMTP");

			if (!Directory.Exists (path) )
			{
				Directory.CreateDirectory (path);
			}
			return path;
		}

    //////////////////////////////////////////////////

    public void GetInternetDateTime()
    {
        // Any failure, whether connecting, a reply shorter than 24 characters, or a parse error,
        // is swallowed, and the method returns normally.
        try
        {
            // Opens the daytime service on port 13 and reads the reply until the server closes the
            // stream.
            using (var socket = new TcpClient("time.nist.gov", 13))
                using (var streamReader = new StreamReader(socket.GetStream()))
                {
                    var response = streamReader.ReadToEnd();
                    // Takes the 17 characters starting at index 7, which must match the "yy-MM-dd
                    // HH:mm:ss" pattern parsed next as UTC.
                    var utcDateTimeString = response.Substring(7, 17);
                    var dateTime = DateTime.ParseExact(utcDateTimeString, "yy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
                }
        }
        catch (Exception ex)
        {
                
        }
    }

    #region Get Latest App Version for mac
    /// <summary>
    /// This implementation always identifies the platform as Mac.
    /// </summary>
    public Cynovex.PlatForm GetCurrentPlatForm()
    {
        return Cynovex.PlatForm.Mac;
    }
  
    /// <summary>
    /// Holds a volume's mount path and its free and total sizes in bytes, taken from NSFileManager
    /// file-system attributes.
    /// </summary>
    public class UsbInfo
        {
            public string devicepath { get; set; }
            public UInt64 freespace { get; set; }
            public UInt64 maxspace { get; set; }
        }

        /// <summary>
        /// Waits a fixed 2 seconds, maps the given text to a BSD device through getBSDNAME, then
        /// maps that device to a mount point through getmountpath. It returns null when either
        /// lookup fails or anything throws. Callers pass a serial, a storage ID or a drive path as
        /// the search text.
        /// </summary>
        public UsbInfo getRelatedUSbDevice(string serialnumbermtp)
        {
            Mvx.Resolve<Cynovex.ILoggerService>().Debug("in getRelatedUSbDevice for serialnumbermtp "+ serialnumbermtp);
            try
            {
                Thread.Sleep(2000);
                UsbInfo info= new UsbInfo();
                var bsdnameofdevice = getBSDNAME(serialnumbermtp);
                if(bsdnameofdevice==null){
                    Mvx.Resolve<Cynovex.ILoggerService>().Debug("returning from getRelatedUSbDevice for mountpoint=null");
                    return null;
                }

                var mountpath=getmountpath(bsdnameofdevice);
                if(mountpath==null){
                    Mvx.Resolve<Cynovex.ILoggerService>().Debug("returning from getRelatedUSbDevice for path=null");
                    return null;
                }
                info.devicepath = mountpath;
                // A mount point that is not yet a directory gets one more 4-second wait with no
                // recheck. If it is still missing, the attribute call throws and the catch returns
                // null.
                if(!Directory.Exists(mountpath)){
                    Thread.Sleep(4000);
                }
                    var attributes = Foundation.NSFileManager.DefaultManager.GetFileSystemAttributes(info.devicepath);
                    info.freespace = attributes.FreeSize;
                    info.maxspace = attributes.Size;
                Mvx.Resolve<Cynovex.ILoggerService>().Debug("returning from getRelatedUSbDevice for"+ serialnumbermtp);
                    return info;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<Cynovex.ILoggerService>().Debug (ex.ToString ());
            }
            return null;
        }

        /// <summary>
        /// Unmounts the volume with diskutil, waits 2 seconds, then releases the MTP device. Errors
        /// are logged, not rethrown.
        /// </summary>
        public void EjectUSBAtPath(string path)
        {
            try
            {
                AppDelegate.runCommand("diskutil unmount "+QuoteForShell(path));
                Thread.Sleep(2000);
                MtpBindings.LetGoDevice();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<Cynovex.ILoggerService>().Debug (ex.ToString ());
            }
        }

        /// <summary>
        /// Wraps the value in single quotes and turns each ' into '\'' so the shell reads it as one
        /// literal word. For example, /Volumes/Bob's becomes '/Volumes/Bob'\''s', and null becomes
        /// ''.
        /// </summary>
        private static string QuoteForShell(string value)
        {
            return "'" + (value ?? "").Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// Keeps only the "Serial Number" and "BSD Name" lines of the USB report, then splits at
        /// "Serial Number:" so each chunk holds one serial and the lines after it. The first chunk
        /// that contains serialid anywhere and also has a BSD Name wins, so a serialid that is part
        /// of a longer serial also matches.
        /// </summary>
        public string getBSDNAME(string serialid)
        {
            Mvx.Resolve<Cynovex.ILoggerService>().Debug("in getBSDNAME for serialid "+serialid);
            var commandinput ="system_profiler SPUSBDataType | grep \"Serial Number\\|BSD Name\"";
            var output=AppDelegate.runCommand(commandinput);
            Mvx.Resolve<Cynovex.ILoggerService>().Debug("in getBSDNAME output = "+output);
            var serialEntries=output.Split(new string[]{"Serial Number:"},StringSplitOptions.None);
            foreach(var item in serialEntries){
                    if(item.Contains(serialid) && item.Contains("BSD Name")){
                    // The text between the first and second "BSD Name:" in the chunk, with
                    // newlines and spaces removed, becomes the device name. For example, "
                    // disk2\n" gives "/dev/disk2".
                    var parts=item.Split(new string[]{"BSD Name:"},StringSplitOptions.None);
                    if(parts.Length>=2){
                    var final=parts[1];
                    final=final.Replace("\n","");
                        final=final.Replace(" ","");
                        Mvx.Resolve<Cynovex.ILoggerService>().Debug("returning from getBSDNAME with final= "+final);

                        return "/dev/" + final;
                    }
                }
            }
                                Mvx.Resolve<Cynovex.ILoggerService>().Debug("returning from getBSDNAME with final= null");

            return null;
            
        }

        /// <summary>
        /// Searches the mount command's output for the BSD device. It returns null when no line
        /// matches.
        /// </summary>
        public string getmountpath(string bsdname)
        {
            Mvx.Resolve<Cynovex.ILoggerService>().Debug("in getmountpath for bsdname "+bsdname);
            var commandinput ="mount";
            var output=AppDelegate.runCommand(commandinput);
            Mvx.Resolve<Cynovex.ILoggerService>().Debug("in getmountpath output = "+output);
            
      //   /dev/disk1s5 on /Volumes/CC (hfs, local, nodev, nosuid, journaled)
            var mountLines=output.Split(new string[]{"\n"},StringSplitOptions.None);
            foreach(var item in mountLines){
                // The line must start with the whole device name, so "/dev/disk1" does not match
                // lines for "/dev/disk1s5". The first matching line in the mount output wins.
                if(item.StartsWith(bsdname + " ") && item.Contains("on")){
                    // Splitting at the first " on " leaves the text after the device name. The
                    // trimmed rest up to " (" is taken as the mount point, spaces included, so
                    // "/dev/disk1s5 on /Volumes/My CC (hfs...)" gives "/Volumes/My CC".
                    var parts=item.Split(new string[]{" on "},2,StringSplitOptions.None);
                    if(parts.Length>=2){
                                var final=parts[1].Trim().Split(new string[]{" ("},StringSplitOptions.None)[0];
                         Mvx.Resolve<Cynovex.ILoggerService>().Debug("returning from getmountpath with final= "+final);

                        return final;
                    }
                }
            }  Mvx.Resolve<Cynovex.ILoggerService>().Debug("returning from getmountpath with final= empty");
            return null;
            
        }
    /// <summary>
    /// Returns the free space in bytes as a decimal string. A null path, a failed volume lookup or
    /// an exception all give "".
    /// </summary>
    public string GetWatchUpdatedStorage (string drivePath)
    {
        try
        {
            if (drivePath != null)
            {
                var usbInfo = getRelatedUSbDevice(drivePath);
                    if (usbInfo != null)
                {
                    return usbInfo.freespace.ToString();
                }
            }
            return "";
        }
        catch (Exception ex)
        {
            Mvx.Resolve<Cynovex.ILoggerService>().Debug(ex.ToString());
            return "";
        }
    }

    /// <summary>
    /// Fetches the latest version, then sets the result to true and asks AppDelegate to check for
    /// updates. A fetch that throws skips both and gives false. If CheckUpdates throws, true is
    /// still returned because the flag is already set.
    /// </summary>
    public bool CheckPCAutoUpdate()
    {
        bool isUpdateAvailable = false;
        try
        {
                        Cynovex.TXUtilities.Instance.GetLatestAppVersionMAC(Cynovex.TIConstants.APP_UPDATE_URL_MAC);
                        isUpdateAvailable = true;
                        AppDelegate.appDelegate.CheckUpdates ();
        }
        catch (Exception ex)
        {
            Mvx.Resolve<Cynovex.ILoggerService>().Debug(this.GetType().Name + " WinSparkle: " + ex.StackTrace + ex.ToString());
        }
        return isUpdateAvailable;
    }

    /// <summary>
    /// Returns true only when the server version is strictly newer. For example, local "1.9" and
    /// server "1.10" compare 1 with 1, then 10 with 9, giving true. Equal versions, a non-numeric
    /// part (FormatException) or a null argument all end as false.
    /// </summary>
    public bool compareVersions(string versionlocal, string versionserver)
    {
        try
        {
            string[] appver=versionserver.Split('.');
            string[] localAppver= versionlocal.Split ('.');
            // A missing part counts as 0, so "1.2" and "1.2.0.0" are the same version.
            for(int i=0;i<Math.Max(appver.Length, localAppver.Length);i++)
            {
                int appserver=Convert.ToInt32(i < appver.Length ? appver[i] : "0");
                int applocal=Convert.ToInt32(i < localAppver.Length ? localAppver[i] : "0");

                if(appserver>applocal)
                {
                    return true;
                }
                if(appserver<applocal)
                {
                    return false;
                }

            }
        }
        catch (Exception ex)
        {
        }
        return false;
    }

    /// <summary>
    /// Turns launch-on-start off without the login check that UpdateLaunchOnRestart makes.
    /// </summary>
    public void DisableAutoLaunch()
    {
        AppDelegate.ModifyAppLaunchOnStart(false);
    }
    

    /// <summary>
    /// Errors are logged with the stack trace before "" is returned.
    /// </summary>
    public string GetPCAppVersionFromServer()
    {
        try
        {
            // Returns the server version, or "" on failure, which IsPCAppUpdateAvailable treats
            // as 0.
            return Cynovex.TXUtilities.Instance.GetLatestAppVersionMAC(Cynovex.TIConstants.APP_UPDATE_URL_MAC);
        }
        catch (Exception ex)
        {
            Mvx.Resolve<Cynovex.ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            return "";
        }
    }

    #endregion Get Latest Firmware Version for mac

    #region Check Default Language
    /// <summary>
    /// The language string comes from the shared localization manager.
    /// </summary>
    public string GetOSDefaultLanguage()
    {
        return Cynovex.Localize.LocalizeManager.Instance.Localize.GetLanguageString();
    }
    #endregion

    /// <summary>
    /// Runs the same filtered USB report as getBSDNAME and does a plain substring search. Any
    /// serial or BSD name line that contains deviceid counts as connected, and a null id gives
    /// false.
    /// </summary>
    public bool IsPhysicalDeviceConnected(string deviceid)
    {
        
        if (deviceid == null)
        {
            return false;
        }
        var commandinput ="system_profiler SPUSBDataType | grep \"Serial Number\\|BSD Name\"";
        var output=AppDelegate.runCommand(commandinput);
        if (!output.Contains(deviceid))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false without registering anything when fewer than two MTP devices are reported.
    /// Otherwise it selects each index in turn and registers it as deviceMountedAtLaunch does, but
    /// without the login check and without selecting a device. An exception at one index is logged
    /// and the loop moves on, and the method returns true.
    /// </summary>
    public bool WatchesLoadedAtLaunch()
    {
        int number=MtpBindings.getNumberOfDevices();
        if (number <=1)
        {
            return false;
        }
        for (int index = 0; index < number; index++)
        {
            try
            {
                var defaultPath = "";

                Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.getDevice() in Mac_CynovexHelp,deviceMountedAtLaunch");
                // Each index is selected first, so the storage ID read next belongs to that
                // device.
                int result = MtpBindings.getDeviceInfoAtIndex(index, defaultPath);
                var deviceid = MtpBindings.GetStorageID();
                defaultPath = deviceid;
                if (result == 1)
                {
                    // The storage ID is passed as the path, which LoadDeviceInfo only uses if it
                    // falls back to LoadDeviceInfoWithEject.
                    PluggedDeviceInfo devicefile = LoadDeviceInfo(defaultPath);
                    if (devicefile != null)
                    {
                        Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.getDevNum() in Mac_CynovexHelp,deviceMountedAtLaunch");
                        int dev = MtpBindings.getDevNum();
                        Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.getBusNumber() in Mac_CynovexHelp,deviceMountedAtLaunch");
                        uint busnumber = MtpBindings.getBusNumber();
                        Mvx.Resolve<Cynovex.ILoggerService>().Debug("MtpBindings.GetStorageID() in Mac_CynovexHelp,deviceMountedAtLaunch");
                        string usbDeviceKey = "usbdev" + busnumber.ToString() + "." + dev.ToString();
                        Cynovex.PluggedInWatch watch = new Cynovex.PluggedInWatch(deviceid, devicefile.WatchUniqueID, devicefile.WatchName, devicefile.WatchFirmwareVersion, devicefile.WatchGpsVersion);
                        watch.SettingsFile = devicefile.settingsFile;
                        watch.BatteryPercentage = devicefile.BatteryPercentage;
                        watch.FreeSize = devicefile.FreeSize;
                        watch.TotalSize = devicefile.TotalSize;
                        watch.RelatedUSBPath = devicefile.RelatedUSBPath;
                        watch.NewWatchUniqueId = watch.WatchUniquID;
                        watch.DisplayWatchId = devicefile.DisplayWatchId;
                        Cynovex.TIConstants.WatchFriendlyName = "-" + deviceid;
                        Mvx.Resolve<Cynovex.IDeviceManagerService>().addToWatchPluggedInList(watch);
                        if (!Mac.AppDelegate.devicelist.ContainsKey(usbDeviceKey))
                        {
                            Mac.AppDelegate.devicelist.Add(usbDeviceKey, deviceid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<Cynovex.ILoggerService>().Debug(ex.ToString());
            }
        }
        return true;
    }

	/// <summary>
	/// True while this app is the active application in macOS.
	/// </summary>
	public bool GetApplicationState()
	{
        
        return NSApplication.SharedApplication.Active;

    }

    /// <summary>
    /// Returns true only when the server version is strictly newer than APP_VERSION. With the
    /// server answering "" and a local version of "0", both become "0", which compares equal and
    /// gives false.
    /// </summary>
    public bool IsPCAppUpdateAvailable()
    {
        var isUpdateAvailable = false;
        try
        {
            // The version is fetched through the resolved ICynovexHelpService, so whichever
            // implementation is registered in Mvx answers the call.
            var appVersionOnServer = Mvx.Resolve<Cynovex.ICynovexHelpService>().GetPCAppVersionFromServer();
            // The versions are compared part by part, so "2.0.0" is newer than "1.10.0". An empty
            // string counts as 0, and non-numeric text yields false.
            var appVersion = Cynovex.TIConstants.APP_VERSION;
            if (appVersionOnServer == "") { appVersionOnServer = "0"; }
            if (appVersion == "") { appVersion = "0"; }

            if (compareVersions(appVersion, appVersionOnServer))
            {
                isUpdateAvailable = true;
            }
            return isUpdateAvailable;
        }
        catch (Exception ex)
        {
            Mvx.Resolve<Cynovex.ILoggerService>().Debug(this.GetType().Name + " IsPCAppUpdateAvailable: " + ex.StackTrace + ex.ToString());
            return isUpdateAvailable;
        }
    }
    }
}
