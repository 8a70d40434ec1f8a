using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.ViewModels;
using Cynovex.Utility.Messages;

namespace Cynovex
{
    /// <summary>
    /// Keeps the watches on USB and the connected one, the watch the MTP layer and the settings
    /// image work with. Every change is published as RefreshWatchSelectViewMessage.
    /// </summary>
    public class DeviceManagerService : IDeviceManagerService
    {
        private readonly object locker = new object();
        private readonly List<PluggedInWatch> pluggedInWatches = new List<PluggedInWatch>();
        private PluggedInWatch connectedWatch;

        /// <summary>
        /// A watch plugged in again (same storage id or same watch id) replaces its old entry.
        /// </summary>
        public void addToWatchPluggedInList(PluggedInWatch watch)
        {
            if (watch == null)
            {
                return;
            }
            lock (locker)
            {
                var old = pluggedInWatches.Where(w => w.DevicePath == watch.DevicePath || (!string.IsNullOrEmpty(watch.WatchUniquID) && w.WatchUniquID == watch.WatchUniquID)).ToList();
                foreach (var item in old)
                {
                    pluggedInWatches.Remove(item);
                    if (item == connectedWatch)
                    {
                        connectedWatch = watch;
                    }
                }
                pluggedInWatches.Add(watch);
            }
            Publish();
        }

        /// <summary>
        /// Removes the watch registered under watch.DevicePath (its storage id, or the mount point
        /// of its volume). When the connected watch goes, a single remaining watch takes its place.
        /// </summary>
        public void removeWatchFromPluggedInList(PluggedInWatch watch)
        {
            if (watch == null || string.IsNullOrEmpty(watch.DevicePath))
            {
                return;
            }
            PluggedInWatch next = null;
            lock (locker)
            {
                int removed = pluggedInWatches.RemoveAll(w => w.DevicePath == watch.DevicePath || w.RelatedUSBPath == watch.DevicePath);
                if (removed == 0)
                {
                    return;
                }
                if (connectedWatch != null && !pluggedInWatches.Contains(connectedWatch))
                {
                    connectedWatch = null;
                    next = pluggedInWatches.Count == 1 ? pluggedInWatches[0] : null;
                }
            }
            if (next != null)
            {
                Connect(next);
            }
            Publish();
        }

        public List<PluggedInWatch> getWatchPluggedInList()
        {
            lock (locker)
            {
                return new List<PluggedInWatch>(pluggedInWatches);
            }
        }

        public PluggedInWatch GetWatchConnected()
        {
            return connectedWatch;
        }

        /// <summary>
        /// One watch is connected at once. With several plugged in, the user picks one in the
        /// watch selection sheet when showWatchSelection is set; otherwise the connected watch
        /// stays, or the first one is taken. A watch that stays is opened again, since the newly
        /// plugged one was opened to be read.
        /// </summary>
        public void SelectDeviceFromPluggedIn(bool showWatchSelection = true)
        {
            List<PluggedInWatch> watches = getWatchPluggedInList();
            bool stays = connectedWatch != null && watches.Contains(connectedWatch);
            if (watches.Count == 0)
            {
                connectedWatch = null;
            }
            else if (watches.Count == 1)
            {
                Connect(watches[0]);
            }
            else if (showWatchSelection && TXUtilities.Instance.IsUserLoggedIn())
            {
                if (stays)
                {
                    Connect(connectedWatch);
                }
                ShowPopup("WatchSelectionView");
            }
            else
            {
                Connect(stays ? connectedWatch : watches[0]);
            }
            Publish();
        }

        /// <summary>
        /// Connects the plugged-in watch with this id; false when it is not plugged in.
        /// </summary>
        public bool SelectWatch(string watchUniqueId)
        {
            var watch = getWatchPluggedInList().FirstOrDefault(w => w.WatchUniquID == watchUniqueId);
            if (watch == null)
            {
                return false;
            }
            Connect(watch);
            Publish();
            return true;
        }

        /// <summary>
        /// Opens the watch over MTP and loads its settings image into ISettingsFileManager.
        /// </summary>
        private void Connect(PluggedInWatch watch)
        {
            connectedWatch = watch;
            try
            {
                Mvx.Resolve<IFileManager>().SelectConnectedDevice(watch.DevicePath);
                if (watch.SettingsFile != null)
                {
                    Mvx.Resolve<ISettingsFileManager>().ReadSettingsBinary(watch.SettingsFile, watch.SettingsFile.Length);
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        private void Publish()
        {
            IMvxMessenger messenger;
            if (Mvx.TryResolve(out messenger))
            {
                messenger.Publish(new RefreshWatchSelectViewMessage(this));
            }
        }

        private void ShowPopup(string popup)
        {
            try
            {
                var parameters = new Dictionary<string, string> { { "popup", popup } };
                var request = new MvxViewModelRequest { ViewModelType = typeof(WatchSelectionViewModel), ParameterValues = parameters };
                Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(request);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
