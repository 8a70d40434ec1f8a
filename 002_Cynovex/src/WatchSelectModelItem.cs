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
    }
}
