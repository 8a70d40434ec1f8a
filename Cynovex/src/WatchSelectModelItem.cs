using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MvvmCross.Core.ViewModels;

namespace Cynovex
{
    /// <summary>
    /// A watch in the watch pickers: its title (the watch name) and its unique id.
    /// </summary>
    public class WatchSelectModelItem : MvxNotifyPropertyChanged
    {
        private bool isSelected;

        public string Title { get; set; }
        public string WatchUniqueId { get; set; }
        public int CellIndex { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }

        /// <summary>
        /// A picker's rows in the order given; the first is selected when none of the given ones is.
        /// </summary>
        public static ObservableCollection<WatchSelectModelItem> List(IEnumerable<(string Title, string WatchUniqueId, bool IsSelected)> watches)
        {
            var items = new ObservableCollection<WatchSelectModelItem>();
            foreach (var watch in watches)
            {
                items.Add(new WatchSelectModelItem { Title = watch.Title, WatchUniqueId = watch.WatchUniqueId, CellIndex = items.Count, IsSelected = watch.IsSelected });
            }
            if (items.Count > 0 && !items.Any(i => i.IsSelected))
            {
                items[0].IsSelected = true;
            }
            return items;
        }
    }
}
