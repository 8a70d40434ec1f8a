using System;
using MvvmCross.Core.ViewModels;

namespace Cynovex
{
    /// <summary>
    /// A section of the home screen's left list: its title, image, row and the screen it opens
    /// (none for Help and logout, which act instead of opening a screen).
    /// </summary>
    public class HomeTabsModelItem : MvxNotifyPropertyChanged
    {
        private bool isSelected;

        public string Title { get; set; }
        public string MainImage { get; set; }
        public int CellIndex { get; set; }
        public Type ViewModelType { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }
    }
}
