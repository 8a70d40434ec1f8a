/*
 * Drives a password-entry window. It builds a CreatePasswordViewModel from the email and OTP given
 * at construction, fills labels, placeholders and button titles from it, styles the views through
 * layers, and wires fields and buttons to handlers. Each password row has two text fields, and
 * showPwdButton decides which field of each pair is visible, with text copied across on every
 * toggle. Submitting copies the visible fields' text into the view model and runs SubmitCommand,
 * while cancelling runs CancelCommand. Exceptions in setup, submit and toggle are logged through
 * the resolved ILoggerService instead of propagating.
 */
using System;

using Foundation;
using AppKit;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;
using Cynovex;

namespace CynoVex.Mac
{
    public partial class CreatePasswordWindowController : BaseWindowController
    {
        /// <summary>
        /// Created once in Initialize and also stored in baseViewModel, so every handler reads and
        /// writes this same instance.
        /// </summary>
        private CreatePasswordViewModel currentViewModel;
        /// <summary>
        /// Set only by the (email, otp) constructor, before Initialize reads them; the IntPtr and
        /// NSCoder constructors leave both null when the view model is built.
        /// </summary>
        private string emailID;
        private string OTP;

        #region Constructors

        // Called when created from unmanaged code
        public CreatePasswordWindowController(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public CreatePasswordWindowController (NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public CreatePasswordWindowController(string email, string otp) : base("CreatePasswordWindow")
        {
            // Both values must be stored before Initialize runs, because Initialize passes them
            // straight into the view model constructor.
            emailID = email;
            OTP = otp;
            Initialize();
        }

        #endregion

        //strongly typed window accessor
        public new CreatePasswordWindow Window
        {
            get
            {
                // A direct cast, so it throws InvalidCastException if the nib's window is not a
                // CreatePasswordWindow.
                return (CreatePasswordWindow)base.Window;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        //shared initialization code
        void Initialize()
        {
			try
			{
                currentViewModel = new CreatePasswordViewModel(emailID, OTP);
                // Hands the same instance to the base class through its baseViewModel field.
                baseViewModel = currentViewModel;

                // Reading Window loads the window from the nib when needed, which connects the
                // outlets used in the steps below.
                Window.ContentView.WantsLayer = true;
                currentViewModel.EnablePasswordPolicy = true;

                separatorView.WantsLayer = true;
                separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
                titleBGView.WantsLayer = true;
                titleBGView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#575757").CGColor;
                titleLabel.StringValue = currentViewModel.Title;
                titleLabel.WantsLayer = true;
                titleLabel.Layer.BackgroundColor = NSColor.White.CGColor;

                // Both fields of each pair get the same placeholder, so the hint stays the same
                // when showPwdButton switches which one is visible.
                currentPasswordTextField.Cell.PlaceholderString = currentViewModel.CurrentPasswordHolder;
                password1TextField.Cell.PlaceholderString = currentViewModel.Password1PlaceHolder;
                password2TextField.Cell.PlaceholderString = currentViewModel.Password2PlaceHolder;
                currentPasswordField.Cell.PlaceholderString = currentViewModel.CurrentPasswordHolder;
                password1Field.Cell.PlaceholderString = currentViewModel.Password1PlaceHolder;
                password2Field.Cell.PlaceholderString = currentViewModel.Password2PlaceHolder;
                submitButton.Title = currentViewModel.SubmitButtonTitle;
                cancelButton.Title = currentViewModel.CancelButtonTitle;

                currentPswdBGView.WantsLayer = true;
                currentPswdBGView.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                currentPswdBGView.Layer.BorderWidth = 1;
                password1BGView.WantsLayer = true;
                password1BGView.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                password1BGView.Layer.BorderWidth = 1;
                password2BGView.WantsLayer = true;
                password2BGView.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                password2BGView.Layer.BorderWidth = 1;
                Mac_Utility.SetButtonTitleColor(submitButton, NSColor.White);
                submitButton.WantsLayer = true;
                submitButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e1151b").CGColor;
                Mac_Utility.SetButtonTitleColor(cancelButton, Mac_Utility.GetColorFromHex("#484848"));

                // Activating either second password field, for example by pressing Return in it,
                // submits the same way as the submit button; the current-password and first
                // password rows have no such hook.
                password2Field.Activated += Password2Field_Activated;
                password2TextField.Activated += Password2TextField_Activated;
                submitButton.Activated += SubmitButton_Activated;
                cancelButton.Activated += CancelButton_Activated;

                showPwdButton.Title = Cynovex.AppResources.show_password;
                showPwdButton.Activated += ShowPwdButton_Activated;

                // Outside the sign-up flow, the current-password row is collapsed by setting its
                // height constraint to 0. Its fields are still read on submit, so the view model
                // receives whatever they hold.
                if(!currentViewModel.IsSignUpFlow)
                {
                    currentPWDHeightConstraint.Constant = 0;
                }
			}
			catch (Exception ex)
			{
                // If any step above throws, the remaining steps are skipped, including the event
                // wiring, and only a debug log entry is left.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
			}
        }

        /// <summary>
        /// All three activation handlers lead to SubmitAction, so the copy-then-execute sequence
        /// exists in one place.
        /// </summary>
        private void Password2Field_Activated(object sender, EventArgs e)
        {
            SubmitAction();
        }

        private void Password2TextField_Activated(object sender, EventArgs e)
        {
            SubmitAction();
        }

        private void SubmitButton_Activated(object sender, EventArgs e)
        {
            SubmitAction();
        }

        void SubmitAction()
        {
            try
            {
                // Reads from whichever set is visible: the *Field set when showPwdButton is on,
                // otherwise the *TextField set. Toggling copies text between the sets, so the
                // visible set holds the latest entries.
                if (showPwdButton.State == NSCellStateValue.On)
                {
                    currentViewModel.CurrentPasswordText = currentPasswordField.StringValue;
                    currentViewModel.Password1Text = password1Field.StringValue;
                    currentViewModel.Password2Text = password2Field.StringValue;
                }
                else
                {
                    currentViewModel.CurrentPasswordText = currentPasswordTextField.StringValue;
                    currentViewModel.Password1Text = password1TextField.StringValue;
                    currentViewModel.Password2Text = password2TextField.StringValue;
                }

                // The controller itself is the command parameter, and all three password
                // properties must be set before this call.
                currentViewModel.SubmitCommand.Execute(this);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        private void ShowPwdButton_Activated(object sender, EventArgs e)
        {
			try
			{
                // On means the *Field set is being shown now and the *TextField set hidden; off
                // means the reverse.
                if (showPwdButton.State == NSCellStateValue.On)
                {
                    currentPasswordTextField.Hidden = password1TextField.Hidden = password2TextField.Hidden = true;
                    currentPasswordField.Hidden = password1Field.Hidden = password2Field.Hidden = false;
                    // Text is copied from the set being hidden into the set being shown, so
                    // entries survive the switch. For example, typing abc into password1TextField
                    // and then turning the toggle on leaves abc in password1Field.
                    password1Field.StringValue = password1TextField.StringValue;
                    password2Field.StringValue = password2TextField.StringValue;
                    currentPasswordField.StringValue = currentPasswordTextField.StringValue;
                }
                else
                {
                    currentPasswordField.Hidden = password1Field.Hidden = password2Field.Hidden = true;
                    currentPasswordTextField.Hidden = password1TextField.Hidden = password2TextField.Hidden = false;
                    password1TextField.StringValue = password1Field.StringValue;
                    password2TextField.StringValue = password2Field.StringValue;
                    currentPasswordTextField.StringValue = currentPasswordField.StringValue;
                }
			}
			catch (Exception ex)
			{
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
			}
        }

        private void CancelButton_Activated(object sender, EventArgs e)
        {
			// This handler has no try/catch, so an exception from CancelCommand is not logged here
			// the way the other handlers log theirs.
			currentViewModel.CancelCommand.Execute(this);
        }
	}
}
