/*
 * Builds a pickable list of the user's stored watches, marks the currently selected one, and sends
 * the chosen watch's unique id to RemoveWatchViewModel in the RemoveWatchView sheet. The only
 * selection state is each item's IsSelected flag, which SelectItem keeps on at most one item and
 * Remove reads back.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels.HomeModels.WatchSettings
{
    /// <summary>
    /// Lists the user's watches to pick the one to remove; Remove asks for confirmation in the
    /// RemoveWatchView sheet.
    /// </summary>
    public class RemoveWatchListViewModel : BaseViewModel
    {
        private ObservableCollection<WatchSelectModelItem> watchesItemSource;

        public RemoveWatchListViewModel()
        {
            Title = AppResources.remove_watch;
            try
            {
                // Each tuple is name, unique id and whether it matches CurrentSelectedWatch, so
                // the current watch starts checked and Remove works without a tap.
                WatchesItemSource = WatchSelectModelItem.List(DBManager.GetWatches().Select(w => (w.WatchName, w.WatchUniqueId, w.WatchUniqueId == CurrentSelectedWatch?.WatchUniqueId)));
            }
            catch (Exception ex)
            {
                // Any failure while reading the watches is only logged, and the list is not
                // assigned.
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
            get { return AppResources.remove_watch_list_subtitle; }
        }

        public string CancelButtonTitle
        {
            get { return AppResources.Cancel; }
        }

        public string RemoveButtonTitle
        {
            get { return AppResources.Remove; }
        }

        public ICommand TableSelectionCommand
        {
            get { return new MvxCommand<WatchSelectModelItem>(SelectItem); }
        }

        public ICommand RemoveCommand
        {
            get { return new MvxCommand(Remove); }
        }

        public ICommand CancelCommand
        {
            get { return new MvxCommand(Cancel); }
        }

        private void SelectItem(WatchSelectModelItem item)
        {
            foreach (var watch in WatchesItemSource)
            {
                // Items are compared by reference, so exactly the tapped item is checked and all
                // others are cleared; an item not in the list clears every row.
                watch.IsSelected = watch == item;
            }
        }

        private void Remove()
        {
            // The first checked item is used; with none checked, or no list, nothing is shown.
            var item = WatchesItemSource?.FirstOrDefault(w => w.IsSelected);
            if (item != null)
            {
                // The watch's unique id travels in the parameter called Name.
                ShowViewModel<RemoveWatchViewModel>(new { popup = "RemoveWatchView", Name = item.WatchUniqueId });
            }
        }

        private void Cancel()
        {
            ShowViewModel<RemoveWatchListViewModel>(new { DismissPopup = "true" });
        }
    }
}
