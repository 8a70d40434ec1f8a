using System.Linq;
using System.Text.RegularExpressions;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The sign-up form: checks the name, e-mail and passwords, creates the account on the server
    /// (which e-mails a PIN) and asks for that PIN. The account rules live here.
    /// </summary>
    public class SignUpViewModel : BaseViewModel
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");
        private string username;
        private string email;
        private string password;
        private string confirmPassword;

        public string SubTitle
        {
            get { return AppResources.create_account_title; }
        }

        public string Username
        {
            get { return username; }
            set { SetProperty(ref username, value); }
        }

        public string Email
        {
            get { return email; }
            set { SetProperty(ref email, value); }
        }

        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }

        public string ConfirmPassword
        {
            get { return confirmPassword; }
            set { SetProperty(ref confirmPassword, value); }
        }

        /// <summary>Whether a new password must follow the password policy (see CheckPassword).</summary>
        public bool EnablePasswordPolicy { get; set; }

        public IMvxCommand SignUpCommand
        {
            get { return new MvxCommand(SignUp); }
        }

        public IMvxCommand CancelCommand
        {
            get { return new MvxCommand(() => ShowViewModel<LoginViewModel>()); }
        }

        /// <summary>The message for an empty or badly formed e-mail address, else null.</summary>
        public static string CheckEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return AppResources.enter_email;
            }
            return EmailPattern.IsMatch(email.Trim()) ? null : AppResources.invalid_email;
        }

        /// <summary>
        /// The message for a missing password, two passwords that differ, or (with the policy) a
        /// password that is not 8 to 32 characters with an upper-case letter, a lower-case letter
        /// and a digit; else null.
        /// </summary>
        public static string CheckPassword(string password, string confirmPassword, bool enablePasswordPolicy)
        {
            if (string.IsNullOrEmpty(password))
            {
                return AppResources.password_empty;
            }
            if (enablePasswordPolicy && (password.Length < 8 || password.Length > 32 || !password.Any(char.IsUpper) || !password.Any(char.IsLower) || !password.Any(char.IsDigit)))
            {
                return AppResources.password_policy;
            }
            return password == confirmPassword ? null : AppResources.password_mismatch;
        }

        private void SignUp()
        {
            CallWebService(string.IsNullOrWhiteSpace(Username) ? AppResources.enter_username : CheckEmail(Email) ?? CheckPassword(Password, ConfirmPassword, EnablePasswordPolicy), () =>
            {
                LoginViewModel.ClearUnauthorizedSession();
                ShowViewModel<SignUpStatusViewModel>(new { popup = "SignUpStatusView" });
                return WebService.SignUpAsync(Username.Trim(), Email.Trim(), Password);
            }, data => ShowViewModel<PINVerificationViewModel>(new { popup = "PINVerificationView", Email = Email.Trim(), isForgotPassword = 0 }), result =>
            {
                ShowViewModel<SignUpStatusViewModel>(new { DismissPopup = "true" });
                return false;
            });
        }
    }
}
