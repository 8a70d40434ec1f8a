using System.Windows.Input;
using MvvmCross.Core.ViewModels;

namespace Cynovex
{
    /// <summary>
    /// A fitness site row of the third-party sites screen: its connection and auto-upload state
    /// and the commands of its two buttons (both run with the row itself).
    /// </summary>
    public class FitnessModelItem : MvxNotifyPropertyChanged
    {
        private string title;
        private bool isConnected;
        private bool isAutoUploadOn;
        private string connectButtonTitle;
        private string autoUploadTitle;

        /// <summary>
        /// DBFitApplications.AppName of the site.
        /// </summary>
        public string AppName { get; set; }
        public string ImageName { get; set; }
        public bool IsSocialSites { get; set; }
        public ICommand SelectionCommand { get; set; }
        public ICommand AutoUploadSelectionCommand { get; set; }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set { SetProperty(ref isConnected, value); }
        }

        public bool IsAutoUploadOn
        {
            get { return isAutoUploadOn; }
            set { SetProperty(ref isAutoUploadOn, value); }
        }

        public string ConnectButtonTitle
        {
            get { return connectButtonTitle; }
            set { SetProperty(ref connectButtonTitle, value); }
        }

        public string AutoUploadTitle
        {
            get { return autoUploadTitle; }
            set { SetProperty(ref autoUploadTitle, value); }
        }
    }
}
