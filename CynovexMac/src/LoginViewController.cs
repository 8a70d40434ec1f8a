/*
 * The login screen controller, which MvxViewFor ties to LoginViewModel. When the view loads, it
 * resizes and restyles the main window and binds the title, buttons, placeholders and text fields
 * to view-model properties and commands. It then colours the background views and gives keyboard
 * focus to the email field. Any exception during setup is logged and not rethrown. Once the view
 * appears, the controller sets a static AppDelegate flag to false.
 */
using AppKit;
using Cynovex.Code.ViewModels;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using System;
using Cynovex;
using Cynovex.DataAccessLayer;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(LoginViewModel))]
    [Register ("LoginViewController")]
	public class LoginViewController : BaseViewController
	{
		/// <summary>
		/// The handle and coder constructors serve runtime and nib creation; the parameterless one
		/// loads the nib named LoginView from the main bundle.
		/// </summary>
		public LoginViewController (IntPtr handle) : base (handle)
		{
			Initialize();
		}

        [Export("initWithCoder:")]
		public LoginViewController (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		public LoginViewController () : base ("LoginView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		}

        /// <summary>
        /// Cast of the root view; it throws if the nib's root view is not a LoginView.
        /// </summary>
        public new LoginView View
        {
            get
            {
                return (LoginView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            try
            {
                // The window is set up before base.ViewDidLoad. Its style mask has no Closable
                // flag, so it gets a title bar, resizing and minimizing but no close button.
                NSWindow window = AppDelegate.appDelegate._window;
                window.StyleMask = NSWindowStyle.Resizable | NSWindowStyle.Miniaturizable | NSWindowStyle.Titled;
                window.SetFrame(Mac_Utility.getWindowResolution(0.65, false), true);
                window.UpdateConstraintsIfNeeded();


                // Every CreateBinding call below comes after this call, because the bindings
                // target the MvvmCross binding context.
                base.ViewDidLoad();

                this.CreateBinding(this.lblLoginTitle).To((LoginViewModel vm) => vm.SubTitle).Apply();

                // With no For clause, a button is bound through its default target, here the
                // command; the second binding sets its title.
                this.CreateBinding(this.signupButton).To((LoginViewModel vm) => vm.SignUpCommand).Apply();
                this.CreateBinding(this.signupButton).For(button => button.Title).To((LoginViewModel vm) => vm.NewUserTitle).Apply();

                this.CreateBinding(this.forgotPwdButton).To((LoginViewModel vm) => vm.ForgotPasswordCommand).Apply();
                this.CreateBinding(this.forgotPwdButton).For(button => button.Title).To((LoginViewModel vm) => vm.ForgotPwdTitle).Apply();
                
                this.CreateBinding(this.loginButton).To((LoginViewModel vm) => vm.LogInCommand).Apply();
                // The login button title uses the same SubTitle property as the heading label, so
                // both always show the same text.
                this.CreateBinding(this.loginButton).For(button => button.Title).To((LoginViewModel vm) => vm.SubTitle).Apply();

                this.CreateBinding(this.emailField).To((LoginViewModel vm) => vm.Email).Apply();
                this.CreateBinding(this.emailField).For(field => field.Cell.PlaceholderString).To((LoginViewModel vm) => vm.EmailPlaceholder).Apply();
                this.CreateBinding(this.passwordField).To((LoginViewModel vm) => vm.Password).Apply();
                this.CreateBinding(this.passwordField).For(field => field.Cell.PlaceholderString).To((LoginViewModel vm) => vm.PasswordPlaceholder).Apply();

                // Binds the password field's Activated event to the login command, so activating
                // the field starts the same login as the button.
                this.CreateBinding(this.passwordField).For("Activated").To((LoginViewModel vm) => vm.LogInCommand).Apply();

                // A layer exists only once WantsLayer is true, so each view sets that flag before
                // its Layer is used.
                this.View.WantsLayer = true;
                this.View.Layer.BackgroundColor = NSColor.White.CGColor;

                // Adding color to each View..
                titleBgView.WantsLayer = true;
                titleBgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#575757").CGColor;

                logoBgView.WantsLayer = true;
                logoBgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e7e7e7").CGColor;

                loginBgView.WantsLayer = true;
                loginBgView.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                loginBgView.Layer.BorderWidth = 1;

                _emailBgView.WantsLayer = true;
                _emailBgView.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                _emailBgView.Layer.BorderWidth = 1;

                _pswdBgView.WantsLayer = true;
                _pswdBgView.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                _pswdBgView.Layer.BorderWidth = 1;

                this.lblLoginTitle.TextColor = Mac_Utility.GetColorFromHex("#ffffff");

                Mac_Utility.SetButtonTitleColor(this.forgotPwdButton, Mac_Utility.GetColorFromHex("#484848"));
                Mac_Utility.SetButtonTitleColor(this.signupButton, Mac_Utility.GetColorFromHex("#484848"));
                Mac_Utility.SetButtonTitleColor(this.loginButton, NSColor.White);

                // Clear layer backgrounds let the bordered background views behind the text fields
                // show through.
                emailField.WantsLayer = true;
                emailField.Layer.BackgroundColor = NSColor.Clear.CGColor;

                passwordField.WantsLayer = true;
                passwordField.Layer.BackgroundColor = NSColor.Clear.CGColor;

                // Focus is set through a zero-delay PerformSelector, so it runs on a later
                // run-loop pass, after the view is in the window.
                AppDelegate.appDelegate._window.PerformSelector(new ObjCRuntime.Selector("makeFirstResponder:"), emailField, 0);
            }
            catch (System.Exception e)
            {
                // Logs the type name, stack trace and exception through the resolved logger
                // service and then returns, so a failure leaves the screen partly set up rather
                // than crashing.
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + e.StackTrace + e);
            }
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // Runs after the base call every time the login view appears.
            AppDelegate.IsPcSettingsAccesible = false;
        }

        [Outlet]
        NSView _emailBgView { get; set; }

        [Outlet]
        NSView _pswdBgView { get; set; }

        /// <summary>
        /// Exposed publicly, but only this class can set it.
        /// </summary>
        [Outlet]
        public NSTextField emailField { get; private set; }

        [Outlet]
        NSButton forgotPwdButton { get; set; }

        [Outlet]
        NSTextField lblLoginTitle { get; set; }

        [Outlet]
        NSView loginBgView { get; set; }

        [Outlet]
        NSButton loginButton { get; set; }

        [Outlet]
        NSView logoBgView { get; set; }

        [Outlet]
        NSTextField passwordField { get; set; }

        [Outlet]
        NSButton signupButton { get; set; }

        [Outlet]
        NSView titleBgView { get; set; }

        /// <summary>
        /// For each connected outlet, disposes the native wrapper and sets the property to null;
        /// outlets that are already null are skipped.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_emailBgView != null)
            {
                _emailBgView.Dispose();
                _emailBgView = null;
            }

            if (_pswdBgView != null)
            {
                _pswdBgView.Dispose();
                _pswdBgView = null;
            }

            if (emailField != null)
            {
                emailField.Dispose();
                emailField = null;
            }

            if (forgotPwdButton != null)
            {
                forgotPwdButton.Dispose();
                forgotPwdButton = null;
            }

            if (lblLoginTitle != null)
            {
                lblLoginTitle.Dispose();
                lblLoginTitle = null;
            }

            if (loginBgView != null)
            {
                loginBgView.Dispose();
                loginBgView = null;
            }

            if (loginButton != null)
            {
                loginButton.Dispose();
                loginButton = null;
            }

            if (logoBgView != null)
            {
                logoBgView.Dispose();
                logoBgView = null;
            }

            if (passwordField != null)
            {
                passwordField.Dispose();
                passwordField = null;
            }

            if (signupButton != null)
            {
                signupButton.Dispose();
                signupButton = null;
            }

            if (titleBgView != null)
            {
                titleBgView.Dispose();
                titleBgView = null;
            }
        }
    }
}
