using System.Collections.Generic;
using Cynovex.Code.Models;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// A row of a settings table: a header, an arrow to a page, a text, or a picker. Picker rows
    /// hand the chosen index to SetValue and run SelectionCommand with the row itself; birth-date
    /// rows run it with the chosen date.
    /// </summary>
    public class SettingsModelItem : MvxNotifyPropertyChanged
    {
        private string title;
        private string subTitle;
        private bool isSelected;
        private bool isInVisible;

        public int HeaderType { get; set; }
        public SettingsCellType CellType { get; set; }
        public ViewTypeName ViewName { get; set; }
        public IMvxCommand SelectionCommand { get; set; }
        public IEnumerable<string> PickerData { get; set; }
        public IEnumerable<string> SecondPickerData { get; set; }
        public IEnumerable<string> ThirdPickerData { get; set; }
        public IEnumerable<PickerComboItem> PickerCombo { get; set; }
        public string SubTitle1 { get; set; }
        public string SubTitle2 { get; set; }
        public int SelectedIndex { get; set; }
        public int PickerSelectionIndex { get; set; }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public string SubTitle
        {
            get { return subTitle; }
            set { SetProperty(ref subTitle, value); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }

        public bool IsInVisible
        {
            get { return isInVisible; }
            set { SetProperty(ref isInVisible, value); }
        }

        /// <summary>
        /// The picker's chosen index, as text.
        /// </summary>
        public void SetValue(string value)
        {
            int index;
            if (int.TryParse(value, out index))
            {
                SelectedIndex = index;
            }
        }
    }
}
