/*
 * Backs the popup listing plugged-in watches that have no database record, with the connected one
 * marked. Connect makes the first marked watch the connected one and opens NewWatchViewModel. If
 * nothing is marked, or the device manager refuses the selection, it falls through to Cancel.
 * Cancel shows this same view model again with a DismissPopup parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The sheet shown when a plugged-in watch is not on the user's account: Connect makes it the
    /// connected watch and starts its setup (NewWatchViewModel), Cancel leaves it unused.
    /// </summary>
    public class NewWatchFoundViewModel : BaseViewModel
    {
        private ObservableCollection<WatchSelectModelItem> watchesItemSource;
        private string subTitle;

        public NewWatchFoundViewModel()
        {
            Title = AppResources.New_watch_connection_found;
            SubTitle = AppResources.new_watch_found_subtitle;
            try
            {
                var deviceManager = Mvx.Resolve<IDeviceManagerService>();
                var connected = deviceManager.GetWatchConnected();
                // Only watches with no database record are listed. The third value is true for the
                // watch equal to the connected one.
                WatchesItemSource = WatchSelectModelItem.List(deviceManager.getWatchPluggedInList().Where(w => DBManager.GetWatchByWatchID(w.WatchUniquID) == null).Select(w => (w.WatchName, w.WatchUniquID, w == connected)));
            }
            catch (Exception ex)
            {
                // If listing fails, the source stays null and Connect then behaves as Cancel.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public ObservableCollection<WatchSelectModelItem> WatchesItemSource
        {
            get { return watchesItemSource; }
            set { SetProperty(ref watchesItemSource, value); }
        }

        public string SubTitle
        {
            get { return subTitle; }
            set { SetProperty(ref subTitle, value); }
        }

        public ICommand ConnectCommand
        {
            // A new command object is created on each read.
            get { return new MvxCommand(Connect); }
        }

        public ICommand CancelCommand
        {
            get { return new MvxCommand(Cancel); }
        }

        private void Connect()
        {
            // Takes the first marked item, so with several marked the earlier one wins.
            var item = WatchesItemSource?.FirstOrDefault(w => w.IsSelected);
            // SelectWatch runs only when an item is marked; its false result is treated like no
            // selection.
            if (item == null || !Mvx.Resolve<IDeviceManagerService>().SelectWatch(item.WatchUniqueId))
            {
                Cancel();
                return;
            }
            ShowViewModel<NewWatchViewModel>();
        }

        private void Cancel()
        {
            // Reopens this view model with a DismissPopup parameter instead of moving to another
            // page.
            ShowViewModel<NewWatchFoundViewModel>(new { DismissPopup = "true" });
        }
    }
}
