/*
 * Sign-up screen controller paired with SignUpViewModel by MvvmCross. It loads the SignUpView nib.
 * In ViewDidLoad it styles the backgrounds, borders and buttons, sets placeholders and titles from
 * AppResources, then binds the fields and buttons to the view model. The sign-up button and Return
 * in the confirm field both run SignUpCommand, and cancel runs CancelCommand. Its last step turns
 * on the view model's EnablePasswordPolicy.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Core.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Cynovex;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
	/// <summary>
	/// MvxViewFor lets MvvmCross pair this controller with SignUpViewModel, which the typed
	/// bindings and the ViewModel cast in ViewDidLoad depend on.
	/// </summary>
	[MvxViewFor(typeof(SignUpViewModel))]
	[Register("SignUpViewController")]
	public class SignUpViewController : BaseViewController
	{
		#region Constructors
		public SignUpViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public SignUpViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Loads the SignUpView nib from the main bundle; the outlets below are filled from it.
		/// </summary>
		public SignUpViewController() : base("SignUpView", NSBundle.MainBundle)
		{
			Initialize();
		}

		/// <summary>
		/// Empty; all setup happens in ViewDidLoad, once the outlets are loaded.
		/// </summary>
		void Initialize()
		{
		}
		#endregion

		//strongly typed view accessor
		public new SignUpView View {
			// The cast throws InvalidCastException if the nib's root view is not a SignUpView.
			get {
				return (SignUpView)base.View;
			}
		}

		public override void ViewDidLoad ()
		{	
			try
			{
				// The base call sits inside the try, so a failure there is logged like the rest
				// and skips all styling and binding.
				base.ViewDidLoad ();
				// AppKit gives a view no layer until WantsLayer is set, so each view is made
				// layer-backed before its Layer colours or borders are written.
				View.WantsLayer = true;
				View.Layer.BackgroundColor = NSColor.White.CGColor;

				titleBgView.WantsLayer = true;
				titleBgView.Layer.BackgroundColor = "#575757".GetColorFromHex ().CGColor;
				signInBgView.WantsLayer = true;
				signInBgView.Layer.BorderColor = "#575757".GetColorFromHex ().CGColor;
				signInBgView.Layer.BorderWidth = 1;
				logoBgView.WantsLayer = true;
				logoBgView.Layer.BackgroundColor = "#e7e7e7".GetColorFromHex ().CGColor;
				userNameField.Cell.PlaceholderString = AppResources.username_displayname;
				emailField.Cell.PlaceholderString = AppResources.email_id;
				passwordField.Cell.PlaceholderString = AppResources.enter_password;
				confirmPasswordField.Cell.PlaceholderString = AppResources.confirm_password;
				signUpButton.Title = AppResources.SignUp;
				cancelButton.Title = AppResources.Cancel;
				usernameBgView.WantsLayer = true;
				// The four input backgrounds share the same one-point #747474 border.
				usernameBgView.Layer.BorderColor = "#747474".GetColorFromHex ().CGColor;
				usernameBgView.Layer.BorderWidth = 1;
				emailIdBgView.WantsLayer = true;
				emailIdBgView.Layer.BorderColor = "#747474".GetColorFromHex ().CGColor;
				emailIdBgView.Layer.BorderWidth = 1;
				pswdBgView.WantsLayer = true;
				pswdBgView.Layer.BorderColor = "#747474".GetColorFromHex ().CGColor;
				pswdBgView.Layer.BorderWidth = 1;
				confrmpswdInBgView.WantsLayer = true;
				confrmpswdInBgView.Layer.BorderColor = "#747474".GetColorFromHex ().CGColor;
				confrmpswdInBgView.Layer.BorderWidth = 1;
				lblSignupTitle.TextColor =  "#ffffff".GetColorFromHex ();
				cancelButton.SetButtonTitleColor ("#484848".GetColorFromHex ());
				cancelButton.WantsLayer = true;
				cancelButton.Layer.BackgroundColor = NSColor.White.CGColor;
				signUpButton.SetButtonTitleColor (NSColor.White);
				signUpButton.WantsLayer = true;
				signUpButton.Layer.BackgroundColor = "#e1151b".GetColorFromHex ().CGColor;

				// Bindings without For use the default target property MvvmCross registers for
				// that control type; Apply makes each one live.
				this.CreateBinding (lblSignupTitle).To<SignUpViewModel> (vm => vm.SubTitle).Apply ();
				this.CreateBinding (signUpButton).To<SignUpViewModel> (vm => vm.SignUpCommand).Apply ();
				this.CreateBinding (cancelButton).To<SignUpViewModel> (vm => vm.CancelCommand).Apply ();
				this.CreateBinding (emailField).To<SignUpViewModel> (vm => vm.Email).Apply ();
				this.CreateBinding (passwordField).To<SignUpViewModel> (vm => vm.Password).Apply ();
				this.CreateBinding (userNameField).To<SignUpViewModel> (vm => vm.Username).Apply ();
				this.CreateBinding (confirmPasswordField).To<SignUpViewModel> (vm => vm.ConfirmPassword).Apply ();
				// A second binding on the same field targets its Activated event, so pressing
				// Return there submits just like the sign-up button.
				this.CreateBinding (confirmPasswordField).For("Activated").To<SignUpViewModel> (vm => vm.SignUpCommand).Apply ();

				((SignUpViewModel)ViewModel).EnablePasswordPolicy = true;
						
			}
			catch (Exception ex)
			{
				// Any exception, including a failed ViewModel cast, aborts the remaining steps, so
				// later bindings or the password policy flag stay unset and only a debug log
				// records it.
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name+ex.StackTrace +ex.ToString());
			}
		}

		/// <summary>
		/// Outlets are filled by nib loading and are null until the view is loaded, which is why
		/// every access to them sits in ViewDidLoad.
		/// </summary>
		[Outlet]
		NSButton cancelButton { get; set; }

		[Outlet]
		NSTextField confirmPasswordField { get; set; }

		[Outlet]
		NSView confrmpswdInBgView { get; set; }

		[Outlet]
		NSTextField emailField { get; set; }

		[Outlet]
		NSView emailIdBgView { get; set; }

		[Outlet]
		NSTextField lblSignupTitle { get; set; }

		[Outlet]
		NSView logoBgView { get; set; }

		[Outlet]
		NSTextField passwordField { get; set; }

		[Outlet]
		NSView pswdBgView { get; set; }

		[Outlet]
		NSView signInBgView { get; set; }

		[Outlet]
		NSButton signUpButton { get; set; }

		[Outlet]
		NSView titleBgView { get; set; }

		[Outlet]
		NSView usernameBgView { get; set; }

		[Outlet]
		NSTextField userNameField { get; set; }

		/// <summary>
		/// Disposes the managed wrapper of each of the 14 outlets and nulls it; the null checks
		/// make a repeated call skip outlets already released.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (confirmPasswordField != null) {
				confirmPasswordField.Dispose ();
				confirmPasswordField = null;
			}

			if (confrmpswdInBgView != null) {
				confrmpswdInBgView.Dispose ();
				confrmpswdInBgView = null;
			}

			if (emailField != null) {
				emailField.Dispose ();
				emailField = null;
			}

			if (emailIdBgView != null) {
				emailIdBgView.Dispose ();
				emailIdBgView = null;
			}

			if (lblSignupTitle != null) {
				lblSignupTitle.Dispose ();
				lblSignupTitle = null;
			}

			if (logoBgView != null) {
				logoBgView.Dispose ();
				logoBgView = null;
			}

			if (passwordField != null) {
				passwordField.Dispose ();
				passwordField = null;
			}

			if (pswdBgView != null) {
				pswdBgView.Dispose ();
				pswdBgView = null;
			}

			if (signInBgView != null) {
				signInBgView.Dispose ();
				signInBgView = null;
			}

			if (signUpButton != null) {
				signUpButton.Dispose ();
				signUpButton = null;
			}

			if (titleBgView != null) {
				titleBgView.Dispose ();
				titleBgView = null;
			}

			if (usernameBgView != null) {
				usernameBgView.Dispose ();
				usernameBgView = null;
			}

			if (userNameField != null) {
				userNameField.Dispose ();
				userNameField = null;
			}
		}
	}
}
