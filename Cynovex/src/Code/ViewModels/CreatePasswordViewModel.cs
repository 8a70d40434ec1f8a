using System.Threading.Tasks;
using Cynovex.Code.Model.ServiceAccessLayer;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The new password sheet. With the e-mailed PIN (otp) it resets a forgotten password, and the
    /// user then logs in with the new one; without a PIN the signed-in user changes the password
    /// and gives the current one (IsSignUpFlow shows that field).
    /// </summary>
    public class CreatePasswordViewModel : BaseViewModel
    {
        private readonly string email;
        private readonly string otp;

        public CreatePasswordViewModel(string email, string otp)
        {
            this.email = email;
            this.otp = otp;
            Title = AppResources.create_password_title;
        }

        public bool EnablePasswordPolicy { get; set; }

        public bool IsSignUpFlow
        {
            get { return string.IsNullOrEmpty(otp); }
        }

        public string CurrentPasswordHolder
        {
            get { return AppResources.current_password; }
        }

        public string Password1PlaceHolder
        {
            get { return AppResources.new_password; }
        }

        public string Password2PlaceHolder
        {
            get { return AppResources.confirm_password; }
        }

        public string SubmitButtonTitle
        {
            get { return AppResources.submit; }
        }

        public string CancelButtonTitle
        {
            get { return AppResources.Cancel; }
        }

        public string CurrentPasswordText { get; set; }
        public string Password1Text { get; set; }
        public string Password2Text { get; set; }

        public IMvxCommand SubmitCommand
        {
            get { return new MvxCommand(Submit); }
        }

        public IMvxCommand CancelCommand
        {
            get { return new MvxCommand(() => ShowViewModel<CreatePasswordViewModel>(new { DismissPopup = "true" })); }
        }

        private void Submit()
        {
            CallWebService<string>(IsSignUpFlow && string.IsNullOrEmpty(CurrentPasswordText) ? AppResources.password_empty : SignUpViewModel.CheckPassword(Password1Text, Password2Text, EnablePasswordPolicy), IsSignUpFlow ? () => WebService.ChangePasswordAsync(CurrentPasswordText, Password1Text) : ResetPasswordAsync, data => ShowViewModel<PasswordSuccessViewModel>(new { popup = "PasswordSuccess", ViewTitle = "password_changed" }));
        }

        private async Task<WebServiceResult<string>> ResetPasswordAsync()
        {
            var reset = await WebService.ResetPasswordAsync(email, otp, Password1Text);
            // The reset answers a session, but nobody is signed in here until the user logs in
            // with the new password.
            CynovexWebService.AuthToken = null;
            return new WebServiceResult<string> { Success = reset.Success, StatusCode = reset.StatusCode, Message = reset.Message };
        }
    }
}
