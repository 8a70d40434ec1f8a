using System.Windows.Input;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The share sheet of a map snapshot (its buttons are hidden in this version).
    /// </summary>
    public class ScreenshotViewModel : BaseViewModel
    {
        private string shareText;

        public ScreenshotViewModel()
        {
            Title = AppResources.share_workout;
            FacebookButtonTitle = AppResources.facebook;
            TwitterButtonTitle = AppResources.twitter;
            ButtonTitle = AppResources.Cancel;
        }

        public string ShareText
        {
            get { return shareText; }
            set { SetProperty(ref shareText, value); }
        }

        public string FacebookButtonTitle { get; set; }
        public string TwitterButtonTitle { get; set; }
        public string ButtonTitle { get; set; }
        /// <summary>The PNG of the map snapshot (the popup's BytesData).</summary>
        public byte[] ImageData { get; set; }
        public bool IsFacebookConnected { get; set; }
        public bool IsTwitterConnected { get; set; }

        public ICommand CancelCommand { get { return new MvxCommand(() => ShowViewModel<WorkoutsShareViewModel>(new { DismissPopup = "true" })); } }
    }
}
