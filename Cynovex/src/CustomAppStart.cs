using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.ViewModels;
using Cynovex.DataAccessLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex
{
    /// <summary>
    /// First screen: login when nobody is signed in, the setup chain when the signed-in user has
    /// not finished it, else home.
    /// </summary>
    public class CustomAppStart : MvxNavigatingObject, IMvxAppStart
    {
        /// <summary>
        /// Set while the watch selection sheet is up; the presenter clears it on every request.
        /// </summary>
        public static bool IsWatchSelectionViewShow { get; set; }

        public void Start(object hint = null)
        {
            var user = Mvx.Resolve<IDBManagerService>().GetCurrentUser();
            if (user == null)
            {
                ShowViewModel<LoginViewModel>();
                return;
            }
            CynovexWebService.AuthToken = user.AuthToken;
            if (!user.IsSetupDone)
            {
                ShowViewModel<WelcomeViewModel>();
            }
            else
            {
                ShowViewModel<HomeViewModel>();
            }
        }
    }
}
