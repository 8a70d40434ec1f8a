using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using AppKit;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.ViewModels;
using Cynovex.DataAccessLayer;
using CynoVex.Mac;
using MvvmCross.Mac.Views;
using MvvmCross.Platform;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// The account jobs (A1-A13) from the login screen on, against the server stand-in: the
    /// screens' own view models and the sheets' window controllers, clicked as a user does.
    /// </summary>
    [Collection("Program")]
    public class AccountTests
    {
        private const string GoodPassword = "Secret123";

        private static NSWindow Window
        {
            get { return TestEnvironment.Delegate._window; }
        }

        [Fact]
        public void SignUpWithTheMailedPinCreatesTheAccountSignsInAndStartsSetup()
        {
            string email = NewEmail();
            ToLogin();
            Click(Window.ContentViewController, "signupButton");
            Screen<AgreementViewModel>();
            Click(Window.ContentViewController, "acceptButton");
            var signUp = Screen<SignUpViewModel>();
            Assert.True(signUp.EnablePasswordPolicy);
            signUp.Username = "Ann Runner";
            signUp.Email = email;
            signUp.Password = GoodPassword;
            signUp.ConfirmPassword = GoodPassword;
            Click(Window.ContentViewController, "signUpButton");

            var pinSheet = Sheet<PINVerificationWindowController>();
            Assert.False(Outlet<NSButton>(pinSheet, "btnVerify").Enabled);
            ((PINVerificationViewModel)pinSheet.baseViewModel).Otp = TestEnvironment.LastPin(email);
            Assert.True(Outlet<NSButton>(pinSheet, "btnVerify").Enabled);
            Click(pinSheet, "btnVerify");

            Screen<LanguageViewModel>();
            var user = Mvx.Resolve<IDBManagerService>().GetCurrentUser();
            Assert.Equal(email, user.Email);
            Assert.Equal("Ann Runner", user.UserName);
            Assert.False(user.IsSetupDone);
            Assert.Equal(CynovexWebService.AuthToken, user.AuthToken);
            Assert.True(TIConstants.isFTSInProgress);
            Assert.Empty(Window.Sheets);
        }

        [Fact]
        public void LogOutReturnsToLoginAndForgetsTheSession()
        {
            SignUp(NewEmail());
            ((BaseViewModel)ScreenViewModel).LogoutCommand.Execute();

            Screen<LoginViewModel>();
            Assert.Null(Mvx.Resolve<IDBManagerService>().GetCurrentUser());
            Assert.Null(CynovexWebService.AuthToken);
        }

        [Fact]
        public void LogInGoesToSetupUntilItIsDoneAndThenHome()
        {
            string email = NewEmail();
            SignUp(email);

            var login = ToLogin();
            login.Email = email;
            login.Password = GoodPassword;
            Click(Window.ContentViewController, "loginButton");
            Screen<LanguageViewModel>();

            Assert.True(Mvx.Resolve<CynovexWebService>().SaveProfileAsync(new WebUserProfile { IsSetupDone = true }).Result.Success);
            login = ToLogin();
            login.Email = email;
            login.Password = GoodPassword;
            Click(Window.ContentViewController, "loginButton");
            Screen<HomeViewModel>();
            Assert.True(Mvx.Resolve<IDBManagerService>().GetCurrentUser().IsSetupDone);
        }

        [Fact]
        public void ForgotPasswordResetsItWithTheMailedPinAndTheNewPasswordLogsIn()
        {
            string email = NewEmail();
            SignUp(email);
            ToLogin();
            Click(Window.ContentViewController, "forgotPwdButton");

            var forgot = Sheet<ForgotPasswordWindowController>();
            Outlet<NSTextField>(forgot, "emailTextField").StringValue = email;
            Click(forgot, "resetButton");
            var pinSheet = Sheet<PINVerificationWindowController>();
            Outlet<NSTextField>(pinSheet, "pinText").StringValue = TestEnvironment.LastPin(email);
            Click(pinSheet, "btnVerify");

            var create = Sheet<CreatePasswordWindowController>();
            Assert.False(((CreatePasswordViewModel)create.baseViewModel).IsSignUpFlow);
            Outlet<NSTextField>(create, "password1TextField").StringValue = "NewSecret456";
            Outlet<NSTextField>(create, "password2TextField").StringValue = "NewSecret456";
            Click(create, "submitButton");

            var result = Sheet<PasswordSuccessWindowController>();
            Assert.Equal(AppResources.password_changed, Outlet<NSTextField>(result, "titleLabel").StringValue);
            Click(result, "okButton");
            Assert.Empty(Window.Sheets);
            Assert.Null(Mvx.Resolve<IDBManagerService>().GetCurrentUser());

            var login = Screen<LoginViewModel>();
            login.Email = email;
            login.Password = GoodPassword;
            Assert.Equal("The password is not correct.", Toast(login, () => Click(Window.ContentViewController, "loginButton")));
            login.Password = "NewSecret456";
            Click(Window.ContentViewController, "loginButton");
            Screen<LanguageViewModel>();
        }

        [Fact]
        public void AgreementLinksOpenTheServersLegalPagesAndBackAndCancelReturnToLogin()
        {
            ToLogin();
            Click(Window.ContentViewController, "signupButton");
            var agreement = Screen<AgreementViewModel>();
            string printed = Printed(() =>
            {
                Click(Window.ContentViewController, "privacyPolicyButton");
                Click(Window.ContentViewController, "licenseButton");
            });
            Assert.Contains("[open] " + TestEnvironment.ServerUrl + "/legal/privacy", printed);
            Assert.Contains("[open] " + TestEnvironment.ServerUrl + "/legal/eula", printed);
            using (var client = new HttpClient())
            {
                Assert.Contains("Privacy Policy", client.GetStringAsync(AgreementViewModel.PrivacyURL).Result);
                Assert.Contains("License Agreement", client.GetStringAsync(AgreementViewModel.LicenseURL).Result);
            }

            Click(Window.ContentViewController, "backButton");
            Screen<LoginViewModel>();
            Click(Window.ContentViewController, "signupButton");
            Screen<AgreementViewModel>();
            Click(Window.ContentViewController, "acceptButton");
            Screen<SignUpViewModel>();
            Click(Window.ContentViewController, "cancelButton");
            Screen<LoginViewModel>();
        }

        [Fact]
        public void SignUpShowsTheMessageOfEachBrokenRuleAndSendsNothing()
        {
            string email = NewEmail();
            ToLogin();
            Click(Window.ContentViewController, "signupButton");
            Click(Window.ContentViewController, "acceptButton");
            var signUp = Screen<SignUpViewModel>();
            Func<string, string, string, string, string> attempt = (name, mail, password, confirm) =>
            {
                signUp.Username = name;
                signUp.Email = mail;
                signUp.Password = password;
                signUp.ConfirmPassword = confirm;
                return Toast(signUp, () => Click(Window.ContentViewController, "signUpButton"));
            };

            Assert.Equal(AppResources.enter_username, attempt(" ", email, GoodPassword, GoodPassword));
            Assert.Equal(AppResources.enter_email, attempt("Ann", "", GoodPassword, GoodPassword));
            Assert.Equal(AppResources.invalid_email, attempt("Ann", "ann.example.com", GoodPassword, GoodPassword));
            Assert.Equal(AppResources.invalid_email, attempt("Ann", "ann@example", GoodPassword, GoodPassword));
            Assert.Equal(AppResources.password_empty, attempt("Ann", email, "", ""));
            Assert.Equal(AppResources.password_policy, attempt("Ann", email, "Short1", "Short1"));
            Assert.Equal(AppResources.password_policy, attempt("Ann", email, "alllowercase1", "alllowercase1"));
            Assert.Equal(AppResources.password_policy, attempt("Ann", email, "NoDigitsHere", "NoDigitsHere"));
            Assert.Equal(AppResources.password_mismatch, attempt("Ann", email, GoodPassword, GoodPassword + "x"));
            Assert.Null(TestEnvironment.LastPin(email));
            Assert.Empty(Window.Sheets);
        }

        [Fact]
        public void SignUpWithAnAddressThatHasAnAccountShowsTheServersErrorWithoutASheet()
        {
            string email = NewEmail();
            SignUp(email);
            ToLogin();
            Click(Window.ContentViewController, "signupButton");
            Click(Window.ContentViewController, "acceptButton");
            var signUp = Screen<SignUpViewModel>();
            signUp.Username = "Ann";
            signUp.Email = email;
            signUp.Password = GoodPassword;
            signUp.ConfirmPassword = GoodPassword;

            Assert.Equal("An account with this e-mail address already exists.", Toast(signUp, () => Click(Window.ContentViewController, "signUpButton")));
            Assert.Empty(Window.Sheets);
        }

        [Fact]
        public void PinSheetRefusesABadlyFormedPinAndShowsTheServersAnswerToAWrongOne()
        {
            string email = NewEmail();
            StartSignUp(email);
            var pinSheet = Sheet<PINVerificationWindowController>();
            var pin = (PINVerificationViewModel)pinSheet.baseViewModel;
            var pinText = Outlet<NSTextField>(pinSheet, "pinText");

            pinText.StringValue = "12a45";
            Assert.Equal(AppResources.invalid_pin, Toast(pin, () => Click(pinSheet, "btnVerify")));
            Assert.False(pin.ActivateButtonEnabled);

            string mailed = TestEnvironment.LastPin(email);
            pinText.StringValue = mailed == "000000" ? "111111" : "000000";
            Assert.Equal("The PIN is not correct.", Toast(pin, () => Click(pinSheet, "btnVerify")));
            Assert.Same(pinSheet, Sheet<PINVerificationWindowController>());
            Assert.Null(Mvx.Resolve<IDBManagerService>().GetCurrentUser());
        }

        [Fact]
        public void LogInShowsTheServersErrorAndAsksAnUnverifiedAccountForItsPin()
        {
            string email = NewEmail();
            StartSignUp(email);
            Click(Sheet<PINVerificationWindowController>(), "btnCancel");
            Assert.Empty(Window.Sheets);

            var login = ToLogin();
            login.Email = NewEmail();
            login.Password = GoodPassword;
            Assert.Equal("No account has this e-mail address.", Toast(login, () => Click(Window.ContentViewController, "loginButton")));
            login.Email = email;
            login.Password = "Wrong1234";
            Assert.Equal("The password is not correct.", Toast(login, () => Click(Window.ContentViewController, "loginButton")));
            login.Email = "ann@";
            Assert.Equal(AppResources.invalid_email, Toast(login, () => Click(Window.ContentViewController, "loginButton")));

            login.Email = email;
            login.Password = GoodPassword;
            Click(Window.ContentViewController, "loginButton");
            var pinSheet = Sheet<PINVerificationWindowController>();
            Outlet<NSTextField>(pinSheet, "pinText").StringValue = TestEnvironment.LastPin(email);
            Click(pinSheet, "btnVerify");
            Screen<LanguageViewModel>();
        }

        [Fact]
        public void ForgotPasswordShowsTheServersErrorForAnUnknownAddress()
        {
            ToLogin();
            Click(Window.ContentViewController, "forgotPwdButton");
            var forgot = Sheet<ForgotPasswordWindowController>();
            Outlet<NSTextField>(forgot, "emailTextField").StringValue = NewEmail();
            Assert.Equal("No account has this e-mail address.", Toast(forgot.baseViewModel, () => Click(forgot, "resetButton")));
            Outlet<NSTextField>(forgot, "emailTextField").StringValue = "";
            Assert.Equal(AppResources.enter_email, Toast(forgot.baseViewModel, () => Click(forgot, "resetButton")));
            Click(forgot, "cancelButton");
            Assert.Empty(Window.Sheets);
        }

        // ---- the user's acts and what the window shows ----

        private static string NewEmail()
        {
            return "ann" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
        }

        private static void StartSignUp(string email)
        {
            ToLogin();
            Click(Window.ContentViewController, "signupButton");
            Click(Window.ContentViewController, "acceptButton");
            var signUp = Screen<SignUpViewModel>();
            signUp.Username = "Ann";
            signUp.Email = email;
            signUp.Password = GoodPassword;
            signUp.ConfirmPassword = GoodPassword;
            Click(Window.ContentViewController, "signUpButton");
        }

        private static void SignUp(string email)
        {
            StartSignUp(email);
            var pinSheet = Sheet<PINVerificationWindowController>();
            Outlet<NSTextField>(pinSheet, "pinText").StringValue = TestEnvironment.LastPin(email);
            Click(pinSheet, "btnVerify");
            Screen<LanguageViewModel>();
        }

        /// <summary>The login screen, logging out whoever is signed in.</summary>
        private static LoginViewModel ToLogin()
        {
            if (!(ScreenViewModel is LoginViewModel))
            {
                ((BaseViewModel)ScreenViewModel).LogoutCommand.Execute();
            }
            foreach (var sheet in Window.Sheets)
            {
                Window.EndSheet(sheet);
            }
            return Screen<LoginViewModel>();
        }

        private static object ScreenViewModel
        {
            get { return (Window.ContentViewController as IMvxMacView)?.ViewModel; }
        }

        private static T Screen<T>() where T : class
        {
            T found = null;
            Until(() => (found = ScreenViewModel as T) != null, typeof(T).Name);
            return found;
        }

        private static T Sheet<T>() where T : NSWindowController
        {
            T found = null;
            Until(() => (found = Window.Sheets.Select(s => s.WindowController).OfType<T>().FirstOrDefault()) != null, typeof(T).Name);
            return found;
        }

        private static void Until(Func<bool> condition, string what)
        {
            var end = DateTime.UtcNow.AddSeconds(20);
            while (true)
            {
                try
                {
                    if (condition())
                    {
                        return;
                    }
                }
                catch (InvalidOperationException)
                {
                }
                Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what + " on " + Window.ContentViewController?.GetType().Name + " with sheets " + string.Join(",", Window.Sheets.Select(s => s.WindowController?.GetType().Name)) + (TIConstants.IsUserUnAuthorized ? ", unauthorized" : ""));
                Thread.Sleep(20);
            }
        }

        private static T Outlet<T>(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return (T)property.GetValue(owner);
                }
            }
            throw new ArgumentException("no outlet " + name);
        }

        private static void Click(object owner, string button)
        {
            Outlet<NSButton>(owner, button).PerformClick(null);
        }

        /// <summary>The toast the view model shows for what act does.</summary>
        private static string Toast(BaseViewModel viewModel, Action act)
        {
            string message = null;
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (e.PropertyName == nameof(BaseViewModel.ToastMessage))
                {
                    message = viewModel.ToastMessage;
                }
            };
            viewModel.PropertyChanged += handler;
            try
            {
                act();
                Until(() => message != null, "a toast");
            }
            finally
            {
                viewModel.PropertyChanged -= handler;
            }
            return message;
        }

        /// <summary>What act prints on the console (the stand-in NSWorkspace prints the URLs it opens).</summary>
        private static string Printed(Action act)
        {
            var before = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(before);
            }
            return printed.ToString();
        }
    }
}
