/*
 * Drives the account flows end to end through the app's own view models and sheet window
 * controllers by clicking named buttons and filling outlets, then checks the result in the local
 * database, the web service's token and the sheets left open on the window. Each test makes its
 * own address with NewEmail, so accounts from different tests never collide, and reads the PIN
 * that was mailed from TestEnvironment.LastPin. Server refusals are compared with the server's
 * literal text and app-side validation with AppResources strings, so the assertions show which
 * side refused. The xUnit Program collection keeps these tests from running at the same time as
 * other tests in that collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using AppKit;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.ViewModels;
using CynoVex.Mac;
using MvvmCross.Platform;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// Signing up, in and out and the password jobs from the login screen on, against the server
    /// stand-in: the screens' own view models and the sheets' window controllers, clicked as a user
    /// does.
    /// </summary>
    [Collection("Program")]
    public class AccountTests : ProgramTest
    {
        /// <summary>
        /// Runs the whole sign-up from the login screen through the agreement, the form and the PIN
        /// sheet, and ends on the first setup screen.
        /// </summary>
        [Fact]
        public void SignUpWithTheMailedPinCreatesTheAccountSignsInAndStartsSetup()
        {
            string email = NewEmail();
            ToLogin();
            Click("signupButton");
            Screen<AgreementViewModel>();
            Click("acceptButton");
            var signUp = Screen<SignUpViewModel>();
            Assert.True(signUp.EnablePasswordPolicy);
            signUp.Username = "Ann Runner";
            signUp.Email = email;
            signUp.Password = Password;
            signUp.ConfirmPassword = Password;
            Click("signUpButton");

            var pinSheet = Sheet<PINVerificationWindowController>();
            // Verify starts disabled while no PIN is set, and setting Otp on the sheet's view
            // model is enough to enable it.
            Assert.False(Outlet<NSButton>(pinSheet, "btnVerify").Enabled);
            ((PINVerificationViewModel)pinSheet.baseViewModel).Otp = TestEnvironment.LastPin(email);
            Assert.True(Outlet<NSButton>(pinSheet, "btnVerify").Enabled);
            Click(pinSheet, "btnVerify");

            // After a successful verify the app shows the language screen and stores a local user
            // with setup not done and the same token the web service holds;
            // TIConstants.isFTSInProgress must be set and no sheet may stay open.
            Screen<LanguageViewModel>();
            var user = DB.GetCurrentUser();
            Assert.Equal(email, user.Email);
            Assert.Equal("Ann Runner", user.UserName);
            Assert.False(user.IsSetupDone);
            Assert.Equal(CynovexWebService.AuthToken, user.AuthToken);
            Assert.True(TIConstants.isFTSInProgress);
            Assert.Empty(Window.Sheets);
        }

        /// <summary>
        /// Where a login lands depends on the profile's IsSetupDone flag: false goes to the
        /// language screen, true goes to home, and the flag is copied into the local user.
        /// </summary>
        [Fact]
        public void LogInGoesToSetupUntilItIsDoneAndThenHome()
        {
            string email = NewEmail();
            SignUp(email);

            var login = ToLogin();
            login.Email = email;
            login.Password = Password;
            Click("loginButton");
            Screen<LanguageViewModel>();

            // Marks setup done through the web client instead of the setup screens, so only the
            // routing of the second login is under test.
            Assert.True(Web.SaveProfileAsync(new WebUserProfile { IsSetupDone = true }).Result.Success);
            login = ToLogin();
            login.Email = email;
            login.Password = Password;
            Click("loginButton");
            Screen<HomeViewModel>();
            Assert.True(DB.GetCurrentUser().IsSetupDone);
        }

        [Fact]
        public void ForgotPasswordShowsTheServersErrorForAnUnknownAddressCancelsAndResetsAKnownOneWithTheMailedPin()
        {
            string email = NewEmail();
            SignUp(email);
            ToLogin();
            Click("forgotPwdButton");

            var forgot = Sheet<ForgotPasswordWindowController>();
            var address = Outlet<NSTextField>(forgot, "emailTextField");
            address.StringValue = NewEmail();
            // Toast runs the click and gives back the message shown on that view model: an unknown
            // address gets the server's text, and an empty one is refused by the app with
            // enter_email.
            Assert.Equal("No account has this e-mail address.", Toast(forgot.baseViewModel, () => Click(forgot, "resetButton")));
            address.StringValue = "";
            Assert.Equal(AppResources.enter_email, Toast(forgot.baseViewModel, () => Click(forgot, "resetButton")));
            // Cancel must close the sheet, and the flow is then started again on a fresh sheet.
            Click(forgot, "cancelButton");
            Assert.Empty(Window.Sheets);
            Click("forgotPwdButton");
            forgot = Sheet<ForgotPasswordWindowController>();
            Outlet<NSTextField>(forgot, "emailTextField").StringValue = email;
            Click(forgot, "resetButton");
            var pinSheet = Sheet<PINVerificationWindowController>();
            // Here the PIN is typed into the text field, unlike in the sign-up test, which sets
            // the view model's Otp.
            Outlet<NSTextField>(pinSheet, "pinText").StringValue = TestEnvironment.LastPin(email);
            Click(pinSheet, "btnVerify");

            var create = Sheet<CreatePasswordWindowController>();
            // IsSignUpFlow is false on this create-password sheet, which marks it as the reset
            // path rather than sign-up.
            Assert.False(((CreatePasswordViewModel)create.baseViewModel).IsSignUpFlow);
            // The sheet shows the secure fields; Show password shows the plain ones with what was typed.
            Assert.True(Outlet<NSTextField>(create, "password1Field").Hidden);
            Assert.False(Outlet<NSTextField>(create, "password1TextField").Hidden);
            Outlet<NSTextField>(create, "password1TextField").StringValue = "NewSecret456";
            Outlet<NSTextField>(create, "password2TextField").StringValue = "NewSecret456";
            // After the toggle the secure password2Field must be visible, and the later login with
            // NewSecret456 shows that submit still sent what was typed into the plain fields.
            var show = Outlet<NSButton>(create, "showPwdButton");
            show.State = NSCellStateValue.On;
            show.PerformClick(null);
            Assert.False(Outlet<NSTextField>(create, "password2Field").Hidden);
            Click(create, "submitButton");

            // The success sheet's title must read password_changed, and closing it leaves no local
            // user, so a reset ends signed out.
            var result = Sheet<PasswordSuccessWindowController>();
            Assert.Equal(AppResources.password_changed, Outlet<NSTextField>(result, "titleLabel").StringValue);
            Click(result, "okButton");
            Assert.Empty(Window.Sheets);
            Assert.Null(DB.GetCurrentUser());

            // The old password is now refused with the server's message and the new one signs in,
            // which shows the reset reached the server.
            var login = Screen<LoginViewModel>();
            login.Email = email;
            login.Password = Password;
            Assert.Equal("The password is not correct.", Toast(login, () => Click("loginButton")));
            login.Password = "NewSecret456";
            Click("loginButton");
            Screen<LanguageViewModel>();
        }

        [Fact]
        public void AgreementLinksOpenTheServersLegalPagesAndBackAndCancelReturnToLogin()
        {
            ToLogin();
            Click("signupButton");
            var agreement = Screen<AgreementViewModel>();
            // Printed captures what the two clicks write out, and each link writes "[open] "
            // followed by its URL, so the test can see which page each button targets.
            string printed = Printed(() =>
            {
                Click("privacyPolicyButton");
                Click("licenseButton");
            });
            Assert.Contains("[open] " + TestEnvironment.ServerUrl + "/legal/privacy", printed);
            Assert.Contains("[open] " + TestEnvironment.ServerUrl + "/legal/eula", printed);
            // The same URLs are fetched to check that the server really serves pages with those
            // titles.
            using (var client = new HttpClient())
            {
                Assert.Contains("Privacy Policy", client.GetStringAsync(AgreementViewModel.PrivacyURL).Result);
                Assert.Contains("License Agreement", client.GetStringAsync(AgreementViewModel.LicenseURL).Result);
            }

            // Back on the agreement screen and Cancel on the sign-up form both return to login.
            Click("backButton");
            Screen<LoginViewModel>();
            Click("signupButton");
            Screen<AgreementViewModel>();
            Click("acceptButton");
            Screen<SignUpViewModel>();
            Click("cancelButton");
            Screen<LoginViewModel>();
        }

        [Fact]
        public void SignUpShowsTheMessageOfEachBrokenRuleAndTheServersErrorForAnAddressThatHasAnAccountAndSendsNothing()
        {
            string email = NewEmail(), taken = NewEmail();
            // The taken address is registered and verified through the web client, so the form's
            // last attempt meets an account that already exists on the server.
            Assert.True(Web.SignUpAsync("Ann", taken, Password).Result.Success);
            Assert.True(Web.VerifyAccountAsync(taken, TestEnvironment.LastPin(taken)).Result.Success);
            ToLogin();
            Click("signupButton");
            Click("acceptButton");
            var signUp = Screen<SignUpViewModel>();
            // Each attempt fills all four fields, clicks sign up and gives back the toast; every
            // case below breaks exactly one rule.
            Func<string, string, string, string, string> attempt = (name, mail, password, confirm) =>
            {
                signUp.Username = name;
                signUp.Email = mail;
                signUp.Password = password;
                signUp.ConfirmPassword = confirm;
                return Toast(signUp, () => Click("signUpButton"));
            };

            // A name made only of a space gets enter_username, so whitespace counts as missing.
            Assert.Equal(AppResources.enter_username, attempt(" ", email, Password, Password));
            Assert.Equal(AppResources.enter_email, attempt("Ann", "", Password, Password));
            // An address with no @ and one with no dot after the @ are both refused with
            // invalid_email.
            Assert.Equal(AppResources.invalid_email, attempt("Ann", "ann.example.com", Password, Password));
            Assert.Equal(AppResources.invalid_email, attempt("Ann", "ann@example", Password, Password));
            Assert.Equal(AppResources.password_empty, attempt("Ann", email, "", ""));
            // Each of these three passwords breaks one rule: Short1 is too short, the next has no
            // capital and the last has no digit, yet all three give the same password_policy
            // message.
            Assert.Equal(AppResources.password_policy, attempt("Ann", email, "Short1", "Short1"));
            Assert.Equal(AppResources.password_policy, attempt("Ann", email, "alllowercase1", "alllowercase1"));
            Assert.Equal(AppResources.password_policy, attempt("Ann", email, "NoDigitsHere", "NoDigitsHere"));
            // The mismatch message comes only once the password itself passes the policy.
            Assert.Equal(AppResources.password_mismatch, attempt("Ann", email, Password, Password + "x"));
            Assert.Equal("An account with this e-mail address already exists.", attempt("Ann", taken, Password, Password));
            // No failed attempt mails a PIN to the fresh address, and none opens the PIN sheet.
            Assert.Null(TestEnvironment.LastPin(email));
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

            // A PIN containing a letter is refused by the app with invalid_pin, and
            // ActivateButtonEnabled must be false afterwards.
            pinText.StringValue = "12a45";
            Assert.Equal(AppResources.invalid_pin, Toast(pin, () => Click(pinSheet, "btnVerify")));
            Assert.False(pin.ActivateButtonEnabled);

            // Picks a well-formed PIN that is sure to differ from the mailed one: if the mailed
            // PIN is 000000 the test uses 111111, otherwise it uses 000000.
            string mailed = TestEnvironment.LastPin(email);
            pinText.StringValue = mailed == "000000" ? "111111" : "000000";
            Assert.Equal("The PIN is not correct.", Toast(pin, () => Click(pinSheet, "btnVerify")));
            // A wrong PIN keeps the very same sheet open instead of opening a new one, and signs
            // no one in.
            Assert.Same(pinSheet, Sheet<PINVerificationWindowController>());
            Assert.Null(DB.GetCurrentUser());
        }

        [Fact]
        public void LogInShowsTheServersErrorAndAsksAnUnverifiedAccountForItsPin()
        {
            string email = NewEmail();
            // Cancelling the PIN sheet leaves the account created but unverified.
            StartSignUp(email);
            Click(Sheet<PINVerificationWindowController>(), "btnCancel");
            Assert.Empty(Window.Sheets);

            var login = ToLogin();
            login.Email = NewEmail();
            login.Password = Password;
            // An unknown address and a wrong password get the server's texts, while a malformed
            // address is refused by the app with invalid_email.
            Assert.Equal("No account has this e-mail address.", Toast(login, () => Click("loginButton")));
            login.Email = email;
            login.Password = "Wrong1234";
            Assert.Equal("The password is not correct.", Toast(login, () => Click("loginButton")));
            login.Email = "ann@";
            Assert.Equal(AppResources.invalid_email, Toast(login, () => Click("loginButton")));

            // With the right password, an unverified account gets the PIN sheet instead of being
            // signed in, and the mailed PIN then finishes the login into setup.
            login.Email = email;
            login.Password = Password;
            Click("loginButton");
            var pinSheet = Sheet<PINVerificationWindowController>();
            Outlet<NSTextField>(pinSheet, "pinText").StringValue = TestEnvironment.LastPin(email);
            Click(pinSheet, "btnVerify");
            Screen<LanguageViewModel>();
        }
    }
}
