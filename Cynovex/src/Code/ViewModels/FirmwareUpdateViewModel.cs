using System;
using Cynovex.Code.Messages;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Compares the watch's firmware with the server's latest; an older watch is updated through
    /// the updates sheet, and Next waits for its result.
    /// </summary>
    public class FirmwareUpdateViewModel : SetupStepViewModel
    {
        private MvxSubscriptionToken updateToken;
        private string subTitle;
        private bool isFirmwareUpdate;
        private bool isNextButtonEnable;
        private bool isUpdateSuccess = true;

        public string SubTitle
        {
            get { return subTitle; }
            set { SetProperty(ref subTitle, value); }
        }

        /// <summary>
        /// True once the watch's firmware is settled (up to date, updated, or the update failed).
        /// </summary>
        public bool IsFirmwareUpdate
        {
            get { return isFirmwareUpdate; }
            set { SetProperty(ref isFirmwareUpdate, value); }
        }

        public bool IsNextButtonEnable
        {
            get { return isNextButtonEnable; }
            set { SetProperty(ref isNextButtonEnable, value); }
        }

        public bool IsUpdateSuccess
        {
            get { return isUpdateSuccess; }
            set { SetProperty(ref isUpdateSuccess, value); }
        }

        public async void CheckFirmwareUpdates()
        {
            if (updateToken != null)
            {
                return;
            }
            IsNextButtonEnable = false;
            IsFirmwareUpdate = false;
            Title = AppResources.firmware_checking;
            SubTitle = AppResources.firmware_keep_connected;
            try
            {
                var result = await WebService.GetLatestFirmwareAsync(WatchModel);
                string version = WatchFirmwareVersion();
                if (result.Success && result.Data != null && TXUtilities.CompareVersions(version, result.Data.Version) < 0)
                {
                    Title = AppResources.firmware_updating;
                    updateToken = Mvx.Resolve<IMvxMessenger>().Subscribe<FirmwareUpdateStatusMessage>(OnUpdateStatus);
                    ShowViewModel<UpdatesViewModel>(new { popup = "UpdatesView", IsFromOnBoarding = "true" });
                    return;
                }
                Done(true, result.Success ? AppResources.firmware_up_to_date : AppResources.firmware_not_checked);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                Done(true, AppResources.firmware_not_checked);
            }
        }

        private void OnUpdateStatus(FirmwareUpdateStatusMessage message)
        {
            updateToken = null;
            Done(message.IsSuccess, message.IsSuccess ? AppResources.firmware_updated : AppResources.firmware_update_failed);
        }

        private void Done(bool success, string title)
        {
            Title = title;
            IsUpdateSuccess = success;
            IsFirmwareUpdate = true;
            IsNextButtonEnable = true;
        }

        public void ClearCurrentView()
        {
            updateToken = null;
        }

        protected override void Go()
        {
            if (IsNextButtonEnable)
            {
                Next<ReadyViewModel>();
            }
        }
    }
}
