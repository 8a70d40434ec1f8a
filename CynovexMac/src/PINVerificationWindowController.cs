/*
 * Runs a PIN entry window. It builds a PINVerificationViewModel from an email and an int flow
 * flag, fills titles from it, styles the views, and binds the verify button's Enabled state to
 * ActivateButtonEnabled and the PIN field to Otp. Verify and cancel clicks copy the field text
 * into Otp before running VerifyCommand or CancelCommand, while activating the PIN field runs
 * VerifyCommand directly. Setup exceptions are logged, not thrown.
 */
using System;

using Foundation;
using AppKit;
using MvvmCross.Platform;
using Cynovex.Code.ViewModels;
using MvvmCross.Binding.BindingContext;
using Cynovex;

namespace CynoVex.Mac
{
    public partial class PINVerificationWindowController : BaseWindowController
    {
        private PINVerificationViewModel currentViewModel;
        private string email;
        /// <summary>
        /// An int, not a bool, passed unchanged to the view model constructor.
        /// </summary>
        private int isForgotPassword;

        #region Constructors

        // Called when created from unmanaged code
        public PINVerificationWindowController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public PINVerificationWindowController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public PINVerificationWindowController(string emailID, int isForgotPasswordFlow) : base("PINVerificationWindow")
        {
            // Stored before Initialize, which builds the view model from both values; the IntPtr
            // and NSCoder constructors leave email null and this flag at 0.
            isForgotPassword = isForgotPasswordFlow;
            email = emailID;
            Initialize();
        }

        #endregion


        // LifeCycle
        #region Lifecycle

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        //strongly typed window accessor
        public new PINVerificationWindow Window
        {
            get
            {
                return (PINVerificationWindow)base.Window;
            }
        }

        #endregion

        #region Private Methods
        //shared initialization code
        void Initialize()
        {
            try
            {
                currentViewModel = new PINVerificationViewModel(email, isForgotPassword);
                baseViewModel = currentViewModel;

                // Reading Window loads the nib when needed, connecting the outlets used below.
                Window.ContentView.WantsLayer = true;

                seperatorView.WantsLayer = true;
                seperatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;


                titleLabel.StringValue = currentViewModel.Title;
                subTitleLabel.StringValue = currentViewModel.SubTitle;
               btnCancel.Title =currentViewModel.CancelButtonTitle;
                btnVerify.Title = currentViewModel.VerifyButtonTitle;

                btnCancel.Activated += BtnCancel_Activated;
                btnVerify.Activated += BtnVerify_Activated;


                titleLabel.TextColor = NSColor.Black;


                pinBGView.WantsLayer = true;
                pinBGView.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                pinBGView.Layer.BorderWidth = 1;
                Mac_Utility.SetButtonTitleColor(btnCancel, Mac_Utility.GetColorFromHex("#484848"));
                Mac_Utility.SetButtonTitleColor(btnVerify, NSColor.White);
               btnVerify.WantsLayer = true;
                btnVerify.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e1151b").CGColor;

                pinText.Activated += PinText_Activated;

                // The bindings come last, after the view model exists. If an earlier step throws,
                // they are never set up, and the verify button keeps the enabled state from the
                // nib.
                this.CreateBinding(btnVerify).For("Enabled").To<PINVerificationViewModel>(vm => vm.ActivateButtonEnabled).Apply();
                this.CreateBinding(pinText).To<PINVerificationViewModel>(vm => vm.Otp).Apply();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        #endregion

        private void PinText_Activated(object sender, EventArgs e)
        {
            // No text is copied here, so this relies on the pinText binding having already put the
            // field's content into Otp.
            currentViewModel.VerifyCommand.Execute(this);
        }

        private void BtnCancel_Activated(object sender, EventArgs e)
        {
            // Copies the text by hand as well as through the binding, so the command sees the
            // field's current content.
            currentViewModel.Otp = pinText.StringValue;
            currentViewModel.CancelCommand.Execute(this);
        }

        private void BtnVerify_Activated(object sender, EventArgs e)
        {
            currentViewModel.Otp = pinText.StringValue;
            currentViewModel.VerifyCommand.Execute(this);
        }
    }
}
