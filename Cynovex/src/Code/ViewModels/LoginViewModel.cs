using System;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.DataAccessLayer;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The login screen: signs the user in with e-mail and password and goes on to the setup chain
    /// or home; opens sign-up (through the agreement) and password recovery.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        private string email;
        private string password;

        public string SubTitle
        {
            get { return AppResources.login_title; }
        }

        public string NewUserTitle
        {
            get { return AppResources.new_user_signup; }
        }

        public string ForgotPwdTitle
        {
            get { return AppResources.forgot_password; }
        }

        public string EmailPlaceholder
        {
            get { return AppResources.email_id; }
        }

        public string PasswordPlaceholder
        {
            get { return AppResources.enter_password; }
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

        public IMvxCommand LogInCommand
        {
            get { return new MvxCommand(LogIn); }
        }

        public IMvxCommand SignUpCommand
        {
            get { return new MvxCommand(() => ShowViewModel<AgreementViewModel>()); }
        }

        public IMvxCommand ForgotPasswordCommand
        {
            get { return new MvxCommand(ForgotPassword); }
        }

        /// <summary>
        /// Nobody is signed in on the account screens, so a rejected session of the user who was
        /// (a watch-list refresh answered after log out) must not keep their sheets away.
        /// </summary>
        internal static void ClearUnauthorizedSession()
        {
            TIConstants.IsUserUnAuthorized = false;
        }

        private void ForgotPassword()
        {
            ClearUnauthorizedSession();
            ShowViewModel<ForgotPasswordViewModel>(new { popup = "ForgotPasswordView" });
        }

        private void LogIn()
        {
            CallWebService(SignUpViewModel.CheckEmail(Email) ?? (string.IsNullOrEmpty(Password) ? AppResources.password_empty : null), () => WebService.LogInAsync(Email.Trim(), Password), profile => ShowViewModel(SaveSignedInUser(DBManager, profile)), result =>
            {
                if (result.StatusCode != 403)
                {
                    return false;
                }
                // Signed up but the e-mailed PIN was never entered: it is asked for again.
                ClearUnauthorizedSession();
                ShowViewModel<PINVerificationViewModel>(new { popup = "PINVerificationView", Email = Email.Trim(), isForgotPassword = 0 });
                return true;
            });
        }

        /// <summary>
        /// Makes the signed-in account the current user of this computer, with the session token
        /// (CynovexWebService.AuthToken) and the profile the server keeps; answers the screen to go
        /// on to: home once the setup is done, else the setup chain.
        /// </summary>
        internal static Type SaveSignedInUser(IDBManagerService db, WebUserProfile profile)
        {
            var user = db.GetUserByID(profile.UserId) ?? new DBUsers { UserID = profile.UserId };
            user.UserName = profile.UserName;
            user.Email = profile.Email;
            user.AuthToken = CynovexWebService.AuthToken;
            user.Language = profile.Language ?? user.Language;
            user.Gender = profile.Gender ?? user.Gender;
            user.BirthDate = profile.BirthDate ?? user.BirthDate;
            user.Height = profile.Height ?? user.Height;
            user.Weight = profile.Weight ?? user.Weight;
            user.Units = profile.Units ?? user.Units;
            user.CustomSpeedUnit = profile.CustomSpeedUnit ?? user.CustomSpeedUnit;
            user.CustomElevationUnit = profile.CustomElevationUnit ?? user.CustomElevationUnit;
            user.TimeFormat = profile.TimeFormat ?? user.TimeFormat;
            user.IsSetupDone = profile.IsSetupDone ?? user.IsSetupDone;
            user.IsLoggedIn = true;
            db.SaveUser(user);
            ClearUnauthorizedSession();
            return user.IsSetupDone ? typeof(HomeViewModel) : typeof(WelcomeViewModel);
        }
    }
}
