using System.Windows.Input;
using Cynovex.Code.Messages;
using Cynovex.Utility.Messages;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Asks to close the running cloud-sync apps before a firmware update writes to the watch.
    /// OK quits them (AppDelegate.LaunchOrQuitDrives) and goes back to the updates sheet; the
    /// update starts them again when it ends, or the updates sheet when it closes without one.
    /// </summary>
    public class CloudDrivesPopUpViewModel : BaseViewModel
    {
        private readonly bool isFromOnBoarding;

        public CloudDrivesPopUpViewModel(bool isFromOnBoarding)
        {
            this.isFromOnBoarding = isFromOnBoarding;
            Title = AppResources.cloud_drives_title;
        }

        /// <summary>
        /// Set while the cloud-sync apps are closed for an update.
        /// </summary>
        public static bool AreDrivesClosed { get; set; }

        public string msgLabel
        {
            get { return AppResources.cloud_drives_message; }
        }

        public string okButtonTitle
        {
            get { return AppResources.ok; }
        }

        public string cancelButtonTitle
        {
            get { return AppResources.Cancel; }
        }

        public ICommand OKCommand
        {
            get { return new MvxCommand(QuitDrives); }
        }

        public ICommand cancelCommand
        {
            get { return new MvxCommand(Cancel); }
        }

        /// <summary>
        /// Closes the sheet with no update; the setup's firmware page is told that none came.
        /// </summary>
        private void Cancel()
        {
            ShowViewModel<CloudDrivesPopUpViewModel>(new { DismissPopup = "true" });
            if (isFromOnBoarding)
            {
                Mvx.Resolve<IMvxMessenger>().Publish(new FirmwareUpdateStatusMessage(this, false, ""));
            }
        }

        private void QuitDrives()
        {
            AreDrivesClosed = true;
            Mvx.Resolve<IMvxMessenger>().Publish(new LaunchDrivesMessage(this, false));
            ShowUpdatesView(TXUtilities.Instance.IsAppUpdateAvailable);
        }

        /// <summary>
        /// Starts the apps closed for an update again.
        /// </summary>
        public static void RelaunchDrives(object sender)
        {
            if (AreDrivesClosed)
            {
                AreDrivesClosed = false;
                Mvx.Resolve<IMvxMessenger>().Publish(new LaunchDrivesMessage(sender, true));
            }
        }
    }
}
