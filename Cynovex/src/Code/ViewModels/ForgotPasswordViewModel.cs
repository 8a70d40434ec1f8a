/*
 * Collects an e-mail address, asks the server to send a reset PIN to it, and on success opens the
 * PIN verification sheet for that address. Cancel sends a dismiss request instead.
 */
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The forgot-password sheet: the server e-mails a PIN to the address, which the PIN sheet then
    /// asks for.
    /// </summary>
    public class ForgotPasswordViewModel : BaseViewModel
    {
        private string emailID;

        public ForgotPasswordViewModel()
        {
            Title = AppResources.forgot_password_title;
        }

        public string TextFieldPlaceHolder
        {
            get { return AppResources.email_id; }
        }

        public string ButtonTitle
        {
            get { return AppResources.send_pin; }
        }

        public string EmailID
        {
            get { return emailID; }
            set { SetProperty(ref emailID, value); }
        }

        public IMvxCommand ResetPasswordCommand
        {
            get { return new MvxCommand(ResetPassword); }
        }

        public IMvxCommand CancelCommand
        {
            get { return new MvxCommand(() => ShowViewModel<ForgotPasswordViewModel>(new { DismissPopup = "true" })); }
        }

        /// <summary>
        /// CallWebService receives three things: the address check from SignUpViewModel.CheckEmail,
        /// the request to run and the success handler. The trimmed address goes to both the server
        /// and the PIN sheet, and isForgotPassword = 1 tells that sheet which flow it serves.
        /// </summary>
        private void ResetPassword()
        {
            CallWebService(SignUpViewModel.CheckEmail(EmailID), () => WebService.ForgotPasswordAsync(EmailID.Trim()), data => ShowViewModel<PINVerificationViewModel>(new { popup = "PINVerificationView", Email = EmailID.Trim(), isForgotPassword = 1 }));
        }
    }
}
