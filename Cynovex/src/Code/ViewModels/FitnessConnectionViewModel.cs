using System;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The sign-in sheet of one fitness site. The web view hands over the code of the site's
    /// callback URL (empty when the sign-in failed); the code is exchanged for the access token,
    /// which links the site to the user and starts the auto-upload.
    /// </summary>
    public class FitnessConnectionViewModel : BaseViewModel
    {
        private bool isConnecting;

        public FitnessConnectionViewModel(string fitnessName)
        {
            FitApplication = DBManager.GetFitnessByName(fitnessName);
            Title = FitApplication?.AppName;
        }

        public DBFitApplications FitApplication { get; private set; }

        public IMvxCommand FitnessConnectedCommand
        {
            get { return new MvxCommand<string>(FitnessConnected); }
        }

        public IMvxCommand CancelCommand
        {
            get { return new MvxCommand(() => ShowViewModel<ThirdPartyFitnessViewModel>(new { DismissPopup = "true" })); }
        }

        private async void FitnessConnected(string code)
        {
            if (isConnecting)
            {
                return;
            }
            isConnecting = true;
            string error = string.Format(AppResources.fitness_connection_failed, FitApplication?.AppName);
            string userID = DBManager.GetCurrentUser()?.UserID;
            try
            {
                if (!string.IsNullOrEmpty(code) && FitApplication != null)
                {
                    IsBusy = true;
                    var result = await WebService.GetFitnessAccessTokenAsync(FitApplication.TokenURL, FitApplication.ClientId, FitApplication.ClientSecret, code);
                    if (result.Success && !string.IsNullOrEmpty(result.Data) && DBManager.GetCurrentUser()?.UserID == userID)
                    {
                        DBManager.SaveUserApplication(new DBUserApplications
                        {
                            AppName = FitApplication.AppName,
                            AppAccessToken = result.Data,
                            IsConnected = true,
                            IsAutoUpload = true
                        });
                        error = null;
                        Mvx.Resolve<IThirdPartyUploadService>().DoJob();
                    }
                    else
                    {
                        Mvx.Resolve<ILoggerService>().Debug(GetType().Name + " token: " + result.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            IsBusy = false;
            if (userID == null || DBManager.GetCurrentUser()?.UserID != userID)
            {
                // The sign-in outlived its user's session (logged out meanwhile): nothing to show.
                return;
            }
            // Showing the sites screen again closes this sheet and shows the new state.
            ShowViewModel<ThirdPartyFitnessViewModel>();
            if (error != null)
            {
                InvokeOnMainThread(() => ShowAlert(error));
            }
        }
    }
}
