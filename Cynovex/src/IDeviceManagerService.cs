using System.Collections.Generic;

namespace Cynovex
{
    /// <summary>
    /// The watches on USB and the one the app works with.
    /// </summary>
    public interface IDeviceManagerService
    {
        void addToWatchPluggedInList(PluggedInWatch watch);
        void removeWatchFromPluggedInList(PluggedInWatch watch);
        List<PluggedInWatch> getWatchPluggedInList();
        PluggedInWatch GetWatchConnected();
        void SelectDeviceFromPluggedIn(bool showWatchSelection = true);
        bool SelectWatch(string watchUniqueId);
    }
}
