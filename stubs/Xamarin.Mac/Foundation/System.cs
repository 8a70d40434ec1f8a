// Stand-in for Xamarin.Mac Foundation: files, search paths, dates, time zone, URLs, cookies, formatters, tasks and user notifications.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
    public enum NSSearchPathDirectory : ulong { LibraryDirectory = 5, DocumentDirectory = 9, ApplicationSupportDirectory = 14 }

    [Flags]
    public enum NSSearchPathDomain : ulong { User = 1 }

    public class NSUrl : NSObject
    {
        public NSUrl(string urlString) { AbsoluteString = urlString; }
        public static NSUrl FromString(string s) => new NSUrl(s);
        public static NSUrl FromFilename(string path) => new NSUrl("file://" + path);
        public string AbsoluteString { get; }
        public string Path => Uri.TryCreate(AbsoluteString, UriKind.Absolute, out var u) ? Uri.UnescapeDataString(u.AbsolutePath) : AbsoluteString;
        public override string ToString() => AbsoluteString;
    }

    public class NSUrlRequest : NSObject
    {
        public NSUrlRequest(NSUrl url) { Url = url; }
        public NSUrl Url { get; }
    }

    public class NSFileAttributes
    {
        public bool? Immutable { get; set; }
    }

    public class NSFileSystemAttributes
    {
        public ulong Size { get; internal set; }
        public ulong FreeSize { get; internal set; }
    }

    public class NSFileManager : NSObject
    {
        public static NSFileManager DefaultManager { get; } = new NSFileManager();

        /// <summary>The user's folders under $HOME, as on a Mac.</summary>
        public NSUrl[] GetUrls(NSSearchPathDirectory directory, NSSearchPathDomain domains)
        {
            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            var path = directory switch
            {
                NSSearchPathDirectory.LibraryDirectory => Path.Combine(home, "Library"),
                NSSearchPathDirectory.DocumentDirectory => Path.Combine(home, "Documents"),
                _ => Path.Combine(home, "Library", "Application Support"),
            };
            // The folder is created if it is missing, and domains is ignored, whereas
            // NSFileManager only returns the URLs and creates nothing.
            Directory.CreateDirectory(path);
            return new[] { NSUrl.FromFilename(path) };
        }

        /// <summary>
        /// Immutable is always false and no other attribute is filled in; a path that does not
        /// exist gives null.
        /// </summary>
        public NSFileAttributes GetAttributes(string path) => File.Exists(path) || Directory.Exists(path) ? new NSFileAttributes { Immutable = false } : null;

        /// <summary>
        /// Nothing changes on disk: this only answers whether the path exists, unlike
        /// NSFileManager, which applies the attributes.
        /// </summary>
        public bool SetAttributes(NSFileAttributes attributes, string path) => File.Exists(path) || Directory.Exists(path);

        public NSFileSystemAttributes GetFileSystemAttributes(string path)
        {
            var watch = WatchVolume.Attributes(path);
            if (watch != null)
                return watch;
            var drive = new DriveInfo(Path.GetFullPath(path));
            return new NSFileSystemAttributes { Size = (ulong)drive.TotalSize, FreeSize = (ulong)drive.AvailableFreeSpace };
        }
    }

    public class NSDate : NSObject
    {
        public double SecondsSinceReferenceDate { get; private set; }
        public static NSDate FromTimeIntervalSinceReferenceDate(double secs) => new NSDate { SecondsSinceReferenceDate = secs };
    }

    public class NSTimeZone : NSObject
    {
        public static NSTimeZone LocalTimeZone => new NSTimeZone();
        public nint GetSecondsFromGMT => (nint)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds;
        public string Name => TimeZoneInfo.Local.Id;
    }

    public class NSHttpCookie : NSObject
    {
        public string Domain { get; internal set; }
    }

    public class NSHttpCookieStorage : NSObject
    {
        internal readonly List<NSHttpCookie> List = new List<NSHttpCookie>();
        public static NSHttpCookieStorage SharedStorage { get; } = new NSHttpCookieStorage();
        /// <summary>
        /// Only what is put into List appears here, and WebFrame keeps its cookies in its own
        /// CookieContainer, so pages it loads add nothing, unlike WebKit's shared cookie storage.
        /// </summary>
        public NSHttpCookie[] Cookies => List.ToArray();
        public void DeleteCookie(NSHttpCookie cookie) => List.Remove(cookie);
    }

    public enum NSNumberFormatterStyle : ulong { Decimal = 1 }

    public class NSNumberFormatter : NSObject
    {
        public NSNumberFormatterStyle NumberStyle { get; set; }
    }

    public class NSAppleEventDescriptor : NSObject { }

    public class NSFileHandle : NSObject
    {
        internal byte[] Output = Array.Empty<byte>();
        public NSData ReadDataToEndOfFile() => NSData.FromArray(Output);
    }

    public class NSPipe : NSObject
    {
        public NSFileHandle ReadHandle { get; } = new NSFileHandle();
    }

    /// <summary>
    /// Host programs of the Mac (launchctl, osascript...) don't run here: the task prints
    /// "[task] path args" and ends with no output. The ones that look at the USB bus answer from the
    /// plugged watches (LibUsbDotNet stand-in): `system_profiler SPUSBDataType` lists each watch's
    /// serial number (its storage id) and BSD name disk&lt;4+i&gt;, `mount` lists disk&lt;4+i&gt; mounted on
    /// its folder, `diskutil unmount PATH` unmounts it.
    /// </summary>
    public class NSTask : NSObject
    {
        public string LaunchPath { get; set; }
        public string[] Arguments { get; set; }
        public NSObject StandardOutput { get; set; }

        public void Launch()
        {
            // A command is read only from the arguments "-c", COMMAND, as a shell takes them; in
            // any other form the output stays empty.
            Console.WriteLine("[task] " + LaunchPath + " " + string.Join(" ", Arguments ?? Array.Empty<string>()));
            var command = Arguments != null && Arguments.Length > 1 && Arguments[0] == "-c" ? Arguments[1].Trim() : "";
            var output = "";
            if (command.StartsWith("system_profiler SPUSBDataType"))
            {
                foreach (var watch in LibUsbDotNet.DeviceNotify.DeviceNotifier.PluggedFolders())
                    output += "          Serial Number: " + WatchVolume.Identity(watch.Value, "storage_id") + "\n          BSD Name: disk" + (4 + watch.Key) + "\n";
            }
            else if (command == "mount")
            {
                foreach (var watch in LibUsbDotNet.DeviceNotify.DeviceNotifier.PluggedFolders().Where(w => WatchVolume.Mounted.Contains(w.Value)))
                    output += "/dev/disk" + (4 + watch.Key) + " on " + watch.Value + " (msdos, local, nodev, nosuid, noowners)\n";
            }
            else if (command.StartsWith("diskutil unmount "))
                WatchVolume.Mount(command.Substring(17).Trim('\'').Replace("'\\''", "'"), false);
            if (StandardOutput is NSPipe pipe)
                pipe.ReadHandle.Output = System.Text.Encoding.UTF8.GetBytes(output);
        }
    }

    /// <summary>A plugged watch's folder seen as its USB volume.</summary>
    internal static class WatchVolume
    {
        internal static readonly HashSet<string> Mounted = new HashSet<string>();

        /// <summary>Mounts or unmounts the volume on folder; the workspace then posts DidMount or DidUnmount with NSDevicePath, as AppKit does.</summary>
        internal static void Mount(string folder, bool mount)
        {
            lock (Mounted)
                if (!(mount ? Mounted.Add(folder) : Mounted.Remove(folder)))
                    return;
            var info = new NSDictionary();
            info.Items[new NSString("NSDevicePath")] = new NSString(folder);
            var workspace = AppKit.NSWorkspace.SharedWorkspace;
            workspace.NotificationCenter.Post(new NSNotification(mount ? AppKit.NSWorkspace.DidMountNotification : AppKit.NSWorkspace.DidUnmountNotification, workspace, info));
        }

        internal static string Identity(string folder, string key)
        {
            var file = Path.Combine(folder, "SYSTEM", "identity.txt");
            var line = File.Exists(file) ? File.ReadAllLines(file).FirstOrDefault(l => l.StartsWith(key + "=")) : null;
            return line?.Substring(key.Length + 1).Trim() ?? "";
        }

        /// <summary>Capacity and free bytes (capacity minus its files, hidden ones aside) of the plugged watch mounted at path, else null.</summary>
        internal static NSFileSystemAttributes Attributes(string path)
        {
            var full = Path.GetFullPath(path).TrimEnd('/');
            var folder = LibUsbDotNet.DeviceNotify.DeviceNotifier.PluggedFolders().Select(w => w.Value).FirstOrDefault(f => Path.GetFullPath(f).TrimEnd('/') == full);
            if (folder == null || !ulong.TryParse(Identity(folder, "capacity"), out var capacity))
                return null;
            ulong used = 0;
            foreach (var file in new DirectoryInfo(folder).EnumerateFiles("*", SearchOption.AllDirectories))
                if (!Path.GetRelativePath(folder, file.FullName).Split('/').Any(part => part.StartsWith(".")))
                    used += (ulong)file.Length;
            return new NSFileSystemAttributes { Size = capacity, FreeSize = used < capacity ? capacity - used : 0 };
        }
    }

    public enum NSUserNotificationActivationType : long { ContentsClicked = 1, ActionButtonClicked = 2 }

    public interface INSUserNotificationCenterDelegate { }

    public class NSUserNotification : NSObject
    {
        public static NSString NSUserNotificationDefaultSoundName { get; } = new NSString("DefaultSoundName");
        public string Title { get; set; }
        public string InformativeText { get; set; }
        public string SoundName { get; set; }
        public bool HasActionButton { get; set; } = true;
        public string ActionButtonTitle { get; set; } = "Show";
        public string OtherButtonTitle { get; set; } = "Close";
        public NSUserNotificationActivationType ActivationType { get; internal set; }
    }

    /// <summary>Delivered notifications are printed and kept; the console's "notification BUTTON" activates the last one.</summary>
    public class NSUserNotificationCenter : NSObject
    {
        internal readonly List<NSUserNotification> Delivered = new List<NSUserNotification>();
        public static NSUserNotificationCenter DefaultUserNotificationCenter { get; } = new NSUserNotificationCenter();
        public INSUserNotificationCenterDelegate Delegate { get; set; }

        public void DeliverNotification(NSUserNotification notification)
        {
            Delivered.Add(notification);
            // The notification is only printed, unlike NSUserNotificationCenter, which hands it to
            // the system to show on screen.
            var buttons = notification.HasActionButton ? "  [" + notification.ActionButtonTitle + "] [" + notification.OtherButtonTitle + "]" : "";
            Console.WriteLine("[notification] " + notification.Title + ": " + notification.InformativeText + buttons);
        }

        public void RemoveDeliveredNotification(NSUserNotification notification) => Delivered.Remove(notification);
        public void RemoveAllDeliveredNotifications() => Delivered.Clear();

        /// <summary>What a click on the last notification does: its action button (or body) reaches the delegate.</summary>
        internal bool Activate(string button)
        {
            var n = Delivered.LastOrDefault();
            if (n == null)
                return false;
            if (string.Equals(button, n.OtherButtonTitle, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(button))
            {
                Delivered.Remove(n);
                return true;
            }
            bool action = n.HasActionButton && (string.Equals(button, n.ActionButtonTitle, StringComparison.OrdinalIgnoreCase) || button == "1" || button == "action");
            n.ActivationType = action ? NSUserNotificationActivationType.ActionButtonClicked : NSUserNotificationActivationType.ContentsClicked;
            var m = Delegate?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.GetCustomAttribute<ExportAttribute>()?.Selector == "userNotificationCenter:didActivateNotification:");
            m?.Invoke(Delegate, new object[] { this, n });
            return true;
        }
    }
}
