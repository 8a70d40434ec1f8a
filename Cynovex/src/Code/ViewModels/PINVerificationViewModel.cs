/*
 * Checks the PIN the user typed and sends it with the e-mail address to the server; which verify
 * call is used depends on the flag given at construction. Otp drives both the enable state of
 * Verify and the value sent, and both use the same well-formed test.
 */
using System.Linq;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The sheet for the PIN the server e-mailed: for a new account it activates the account and
    /// signs the user in; for a forgotten password (isForgotPassword 1) it leads to the new
    /// password sheet.
    /// </summary>
    public class PINVerificationViewModel : BaseViewModel
    {
        private readonly string email;
        private readonly bool isForgotPassword;
        private string otp;

        public PINVerificationViewModel(string email, int isForgotPassword)
        {
            this.email = email;
            // Only the value 1 selects the password-reset path; 0, 2 or any other number verifies
            // the account.
            this.isForgotPassword = isForgotPassword == 1;
            Title = AppResources.pin_title;
        }

        public string SubTitle
        {
            get { return string.Format(AppResources.pin_subtitle, email); }
        }

        public string CancelButtonTitle
        {
            get { return AppResources.Cancel; }
        }

        public string VerifyButtonTitle
        {
            get { return AppResources.verify; }
        }

        public string Otp
        {
            get { return otp; }
            set
            {
                // SetProperty reports whether the value changed, so the dependent enable state is
                // raised only on a real edit.
                if (SetProperty(ref otp, value))
                {
                    RaisePropertyChanged(nameof(ActivateButtonEnabled));
                }
            }
        }

        /// <summary>Verify is offered once the field holds a PIN of six digits.</summary>
        public bool ActivateButtonEnabled
        {
            get { return IsWellFormedPin(Otp); }
        }

        public IMvxCommand VerifyCommand
        {
            get { return new MvxCommand(Verify); }
        }

        public IMvxCommand CancelCommand
        {
            get { return new MvxCommand(() => ShowViewModel<PINVerificationViewModel>(new { DismissPopup = "true" })); }
        }

        public static bool IsWellFormedPin(string pin)
        {
            // Surrounding spaces are dropped before counting, so " 123456 " passes while "12345"
            // and "12345a" fail; null is rejected rather than throwing.
            pin = pin?.Trim();
            return pin != null && pin.Length == 6 && pin.All(char.IsDigit);
        }

        private void Verify()
        {
            // A malformed PIN is not stopped here: its error text goes to CallWebService as the
            // message, and null goes when the PIN is well formed.
            string message = IsWellFormedPin(Otp) ? null : AppResources.invalid_pin;
            // The trimmed PIN is the one sent, matching what IsWellFormedPin checked.
            string pin = Otp?.Trim();
            if (isForgotPassword)
            {
                // Once a reset PIN is accepted, the e-mail and PIN travel on to the new-password
                // sheet.
                CallWebService(message, () => WebService.VerifyPasswordPinAsync(email, pin), data => ShowViewModel<CreatePasswordViewModel>(new { popup = "CreatePasswordView", Email = email, OTP = pin }));
            }
            else
            {
                // The returned profile is stored through LoginViewModel.SaveSignedInUser, and the
                // view model it returns is shown next.
                CallWebService(message, () => WebService.VerifyAccountAsync(email, pin), profile => ShowViewModel(LoginViewModel.SaveSignedInUser(DBManager, profile)));
            }
        }
    }
}
