using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The privacy step before a new account's details: the privacy policy and the licence open in
    /// the browser; accepting leads to the sign-up form, back returns to login.
    /// </summary>
    public class AgreementViewModel : BaseViewModel
    {
        public static string PrivacyURL
        {
            get { return TIConstants.ServerURL.TrimEnd('/') + "/legal/privacy"; }
        }

        public static string LicenseURL
        {
            get { return TIConstants.ServerURL.TrimEnd('/') + "/legal/eula"; }
        }

        public IMvxCommand BackCommand
        {
            get { return new MvxCommand(() => ShowViewModel<LoginViewModel>()); }
        }

        public IMvxCommand AcceptCommand
        {
            get { return new MvxCommand(() => ShowViewModel<SignUpViewModel>()); }
        }

        public IMvxCommand PrivacyCommand
        {
            get { return new MvxCommand(() => Mvx.Resolve<ICynovexHelpService>().OpenURL(PrivacyURL)); }
        }

        public IMvxCommand LicenseAgreementCommand
        {
            get { return new MvxCommand(() => Mvx.Resolve<ICynovexHelpService>().OpenURL(LicenseURL)); }
        }
    }
}
