/*
 * Drives a one-field password-reset window. On construction it builds a ForgotPasswordViewModel
 * through the MvvmCross container, hands it to the base controller, styles the nib outlets and
 * fills their text from the view model and app resources. Pressing Return in the email field or
 * clicking the reset button copies the field's text into the view model's EmailID and runs
 * ResetPasswordCommand. Cancel runs CancelCommand instead.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Platform;
using Cynovex;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
	[Register("ForgotPasswordWindowController")]
	public class ForgotPasswordWindowController : BaseWindowController
	{
		#region Constructors
		/// <summary>
		/// Set in Initialize and used by all three event handlers below.
		/// </summary>
		ForgotPasswordViewModel currentViewModel;
		public ForgotPasswordWindowController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ForgotPasswordWindowController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Names the nib the window comes from. Initialize then reads Window and the outlets that
		/// nib supplies.
		/// </summary>
		public ForgotPasswordWindowController() : base("ForgotPasswordWindow")
		{
			Initialize();
		}
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

		/// <summary>
		/// Hides the base Window with a typed one. The cast throws InvalidCastException if the
		/// nib's window is of another class.
		/// </summary>
		new public ForgotPasswordWindow Window{
			get { return (ForgotPasswordWindow)base.Window; }
		}

		void Initialize()
		{
			try
			{
				// The same instance goes into both fields: currentViewModel gives typed access
				// here, and baseViewModel serves the base controller.
				currentViewModel = Mvx.IocConstruct<ForgotPasswordViewModel>();
				this.baseViewModel = currentViewModel;
				// AppKit gives a view no layer until WantsLayer is set, so each styled view below
				// is made layer-backed before its Layer properties are written.
				Window.ContentView.WantsLayer = true;

				titleBgView.WantsLayer = true;
				titleBgView.Layer.BackgroundColor = "#575757".GetColorFromHex ().CGColor;
				titleLabel.WantsLayer = true;
				titleLabel.Layer.BackgroundColor = NSColor.White.CGColor;
				titleLabel.StringValue = currentViewModel.Title;
				emailTextField.Cell.PlaceholderString = currentViewModel.TextFieldPlaceHolder;
				resetButton.Title = currentViewModel.ButtonTitle;
				cancelButton.Title = AppResources.Cancel;
				resetButton.Activated += ResetButton_Activated;
				cancelButton.Activated += CancelButton_Activated;

				emailBgView.WantsLayer = true;
				emailBgView.Layer.BorderColor = "#747474".GetColorFromHex ().CGColor;
				emailBgView.Layer.BorderWidth = 1;

				cancelButton.SetButtonTitleColor ("#484848".GetColorFromHex ());
                resetButton.SetButtonTitleColor (NSColor.White);
				resetButton.WantsLayer = true;
                resetButton.Layer.BackgroundColor = "#e1151b".GetColorFromHex ().CGColor;
				// Return in the email field takes the same reset path as the button.
				emailTextField.Activated += EmailTextField_Activated;

			}
			catch (Exception ex)
			{
				// A failure at any step stops the remaining styling and event wiring, and is only
				// logged as type name, stack trace and exception text.
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name+ex.StackTrace +ex.ToString());
			}

		}

		void EmailTextField_Activated (object sender, EventArgs e)
		{
			// The text is read when the action fires, so the command sees the field's current
			// value with no binding involved.
			currentViewModel.EmailID = emailTextField.StringValue;
			currentViewModel.ResetPasswordCommand.Execute (this);
		}

		void ResetButton_Activated (object sender, EventArgs e)
		{
			currentViewModel.EmailID = emailTextField.StringValue;
			currentViewModel.ResetPasswordCommand.Execute (this);
		}

		void CancelButton_Activated (object sender, EventArgs e)
		{
			currentViewModel.CancelCommand.Execute (this);
		}
		#endregion

		[Outlet]
		NSButton cancelButton { get; set; }

		[Outlet]
		NSView emailBgView { get; set; }

		[Outlet]
		NSTextField emailTextField { get; set; }

		[Outlet]
		NSButton resetButton { get; set; }

		[Outlet]
		NSView titleBgView { get; set; }

		[Outlet]
		NSTextField titleLabel { get; set; }

		/// <summary>
		/// Disposes each outlet's managed wrapper and clears the reference; the null checks let a
		/// repeated call skip outlets already released.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (emailBgView != null) {
				emailBgView.Dispose ();
				emailBgView = null;
			}

			if (emailTextField != null) {
				emailTextField.Dispose ();
				emailTextField = null;
			}

			if (resetButton != null) {
				resetButton.Dispose ();
				resetButton = null;
			}

			if (titleBgView != null) {
				titleBgView.Dispose ();
				titleBgView = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}
		}
	}
}
