using Cynovex.Code.ViewModels;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.DataModels
{
    /// <summary>
    /// A training page or one of its lines in the training pages tables.
    /// </summary>
    public class TrainingPageModelItem : MvxNotifyPropertyChanged
    {
        private string title;
        private bool isSelected;

        public int HeaderType { get; set; }
        public SettingsCellType CellType { get; set; }
        public int Index { get; set; }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }
    }
}
