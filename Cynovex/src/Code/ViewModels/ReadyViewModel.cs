/*
 * Finishes the first-time setup. Start flags the current user's setup as done in the local
 * database and on the server, and only then lets Go leave for Home with the shared setup state
 * cleared.
 */
using System;
using Cynovex.Code.Model.ServiceAccessLayer;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The end of the setup: it is marked done for the user here and on the server, then Home.
    /// </summary>
    public class ReadyViewModel : SetupStepViewModel
    {
        private bool isNext;

        public ReadyViewModel()
        {
            Title = AppResources.You_are_ready;
        }

        public bool IsNext
        {
            get { return isNext; }
            set { SetProperty(ref isNext, value); }
        }

        public override async void Start()
        {
            try
            {
                var user = DBManager.GetCurrentUser();
                if (user != null)
                {
                    user.IsSetupDone = true;
                    DBManager.SaveUser(user);
                }
                var result = await WebService.SaveProfileAsync(new WebUserProfile { IsSetupDone = true });
                if (!result.Success)
                {
                    Mvx.Resolve<ILoggerService>().Debug(GetType().Name + " profile: " + result.Message);
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            // Next is enabled whatever happened above: a missing user, a server failure or an
            // exception is only logged.
            IsNext = true;
        }

        protected override void Go()
        {
            if (!IsNext)
            {
                return;
            }
            // Clearing the shared answers and history here means a later setup starts again from
            // the profile, and Back has nothing to return to.
            StartSetup();
            TIConstants.isFTSInProgress = false;
            ShowViewModel<HomeViewModel>();
        }
    }
}
