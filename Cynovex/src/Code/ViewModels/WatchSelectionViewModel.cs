/*
 * A selection sheet listing the plugged-in watches, rebuilt on each refresh message while keeping
 * the row the user picked. Rows are selected one at a time. Connect asks the device manager to
 * select the chosen watch and, if that succeeds and the database knows the watch, makes it the
 * current watch. Cancel leaves the choice to the device manager. Both close the sheet.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cynovex.Utility.Messages;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The sheet shown when several watches are plugged in: the user picks the one to connect.
    /// The list follows the plugged-in watches.
    /// </summary>
    public class WatchSelectionViewModel : BaseViewModel
    {
        private readonly MvxSubscriptionToken refreshToken;
        private ObservableCollection<WatchSelectModelItem> watchesItemSource;

        public WatchSelectionViewModel()
        {
            LoadWatches();
            // The messenger keeps a subscription only while its token is referenced, so the field
            // keeps the refresh alive as long as the sheet lives.
            refreshToken = Mvx.Resolve<IMvxMessenger>().Subscribe<RefreshWatchSelectViewMessage>(message => LoadWatches());
        }

        public ObservableCollection<WatchSelectModelItem> WatchesItemSource
        {
            get { return watchesItemSource; }
            set { SetProperty(ref watchesItemSource, value); }
        }

        public string cancelButtonTitle
        {
            get { return AppResources.Cancel; }
        }

        public string submitButtonTitle
        {
            get { return AppResources.Connect; }
        }

        public ICommand TableSelectionCommand
        {
            get { return new MvxCommand<WatchSelectModelItem>(SelectItem); }
        }

        public ICommand connectCommand
        {
            get { return new MvxCommand(Connect); }
        }

        public ICommand cancelCommand
        {
            get { return new MvxCommand(Cancel); }
        }

        /// <summary>
        /// Plugged-in watches by their account name (else the name read from the watch); the
        /// connected one, or the first, is preselected.
        /// </summary>
        private void LoadWatches()
        {
            try
            {
                var deviceManager = Mvx.Resolve<IDeviceManagerService>();
                var connected = deviceManager.GetWatchConnected();
                // On a reload the user's current pick is kept. On the first load the connected
                // watch is used. If the picked watch has been unplugged, no row matches its ID.
                var selectedId = WatchesItemSource?.FirstOrDefault(w => w.IsSelected)?.WatchUniqueId ?? connected?.WatchUniquID;
                // The name stored for the watch in the database wins over the name the plugged-in
                // watch reports.
                WatchesItemSource = WatchSelectModelItem.List(deviceManager.getWatchPluggedInList().Select(w => (DBManager.GetWatchByWatchID(w.WatchUniquID)?.WatchName ?? w.WatchName, w.WatchUniquID, w.WatchUniquID == selectedId)));
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        private void SelectItem(WatchSelectModelItem item)
        {
            foreach (var watch in WatchesItemSource)
            {
                // Rows are compared by reference, so exactly the tapped row ends up selected.
                watch.IsSelected = watch == item;
            }
        }

        private void Connect()
        {
            var item = WatchesItemSource?.FirstOrDefault(w => w.IsSelected);
            // The current watch changes only when the device manager accepts the selection and the
            // database has a row for that watch. The sheet closes either way.
            if (item != null && Mvx.Resolve<IDeviceManagerService>().SelectWatch(item.WatchUniqueId))
            {
                var dbWatch = DBManager.GetWatchByWatchID(item.WatchUniqueId);
                if (dbWatch != null)
                {
                    CurrentSelectedWatch = dbWatch;
                }
            }
            ShowViewModel<WatchSelectionViewModel>(new { DismissPopup = "true" });
        }

        /// <summary>
        /// Without a choice the connected watch stays; with none connected the first one is taken.
        /// </summary>
        private void Cancel()
        {
            Mvx.Resolve<IDeviceManagerService>().SelectDeviceFromPluggedIn(false);
            ShowViewModel<WatchSelectionViewModel>(new { DismissPopup = "true" });
        }
    }
}
