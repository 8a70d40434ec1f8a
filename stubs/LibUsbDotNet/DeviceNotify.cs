// Stand-in for LibUsbDotNet: the USB device notifier. The console's "plug"/"unplug" attach or detach the watch stand-in and raise the arrival/removal here.
// It also knows which watch folders (CYNOVEX_WATCH) are on the bus, for the host commands of the Foundation stand-in (NSTask), and mounts and unmounts their volumes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace LibUsbDotNet
{
    internal static class NamespaceMarker
    {
    }
}

namespace LibUsbDotNet.Main
{
    internal static class NamespaceMarker
    {
    }
}

namespace LibUsbDotNet.DeviceNotify
{
    public enum EventType { DeviceArrival = 32768, DeviceRemoveComplete = 32772 }

    public interface IUsbDeviceNotifyInfo
    {
        int IdProduct { get; }
        string Name { get; }
    }

    public abstract class DeviceNotifyEventArgs : EventArgs
    {
        public IUsbDeviceNotifyInfo Device { get; protected set; }
        public EventType EventType { get; protected set; }
    }

    public interface IDeviceNotifier
    {
        event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
    }

    public static class DeviceNotifier
    {
        sealed class Info : IUsbDeviceNotifyInfo
        {
            public int IdProduct { get; set; }
            public string Name { get; set; }
        }

        sealed class Args : DeviceNotifyEventArgs
        {
            public Args(EventType type, Info device) { EventType = type; Device = device; }
        }

        sealed class Notifier : IDeviceNotifier
        {
            public event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
            public void Raise(DeviceNotifyEventArgs e) => OnDeviceNotify?.Invoke(this, e);
        }

        static readonly List<Notifier> notifiers = new List<Notifier>();
        static readonly Stack<Info> attached = new Stack<Info>();
        static readonly List<int> plugged = new List<int>();
        static string[] folders;

        [DllImport("__Internal")]
        static extern int watch_stub_plug();

        [DllImport("__Internal")]
        static extern int watch_stub_unplug();

        public static IDeviceNotifier OpenDeviceNotifier()
        {
            var n = new Notifier();
            lock (notifiers)
                notifiers.Add(n);
            return n;
        }

        /// <summary>Attaches the next watch folder and raises DeviceArrival on a USB thread; the task ends when the handlers return.</summary>
        public static Task Plug(int productId)
        {
            int index = Native(watch_stub_plug);
            var device = new Info { IdProduct = productId, Name = "usbdev20." + (3 + Math.Max(index, 0)) };
            lock (attached)
            {
                attached.Push(device);
                if (index >= 0)
                    plugged.Add(index);
            }
            Volume(index, true);
            return Raise(new Args(EventType.DeviceArrival, device));
        }

        /// <summary>Detaches the last attached watch and raises DeviceRemoveComplete.</summary>
        public static Task Unplug()
        {
            int index = Native(watch_stub_unplug);
            Volume(index, false);
            Info device;
            lock (attached)
            {
                device = attached.Count > 0 ? attached.Pop() : new Info { IdProduct = 55052 };
                plugged.Remove(index);
            }
            device.Name = "usbdev20." + (3 + Math.Max(index, 0));
            return Raise(new Args(EventType.DeviceRemoveComplete, device));
        }

        /// <summary>The plugged watches whose folder exists, in plug order: (bus index, folder).</summary>
        internal static List<KeyValuePair<int, string>> PluggedFolders()
        {
            // CYNOVEX_WATCH is read once, as the watch stand-in does.
            folders ??= (Environment.GetEnvironmentVariable("CYNOVEX_WATCH") ?? "").Split(':', StringSplitOptions.RemoveEmptyEntries);
            lock (attached)
                return plugged.Where(i => i < folders.Length && Directory.Exists(folders[i]))
                    .Select(i => new KeyValuePair<int, string>(i, folders[i])).ToList();
        }

        /// <summary>A plugged watch's storage is a volume mounted on its folder.</summary>
        static void Volume(int index, bool mount)
        {
            foreach (var watch in PluggedFolders().Where(w => w.Key == index))
                Foundation.WatchVolume.Mount(watch.Value, mount);
        }

        static int Native(Func<int> call)
        {
            try { return call(); }
            catch (DllNotFoundException) { return 0; }
            catch (EntryPointNotFoundException) { return 0; }
        }

        static Task Raise(DeviceNotifyEventArgs e)
        {
            Notifier[] list;
            lock (notifiers)
                list = notifiers.ToArray();
            return Task.Factory.StartNew(() =>
            {
                foreach (var n in list)
                    n.Raise(e);
            }, TaskCreationOptions.LongRunning);
        }
    }
}
