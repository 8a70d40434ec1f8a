using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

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

        private async void ResetPassword()
        {
            string message = SignUpViewModel.CheckEmail(EmailID);
            if (message != null)
            {
                ToastMessage = message;
                return;
            }
            if (IsBusy)
            {
                return;
            }
            try
            {
                IsBusy = true;
                var result = await WebService.ForgotPasswordAsync(EmailID.Trim());
                IsBusy = false;
                if (result.Success)
                {
                    ShowViewModel<PINVerificationViewModel>(new { popup = "PINVerificationView", Email = EmailID.Trim(), isForgotPassword = 1 });
                }
                else
                {
                    ToastMessage = result.StatusCode == 0 ? AppResources.No_internet : result.Message;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
