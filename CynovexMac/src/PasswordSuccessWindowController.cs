/*
 * Window controller for the password result window. Every constructor calls Initialize, which
 * builds a PasswordSuccessViewModel from an optional title and fills the title label and OK button
 * text. It shows a failure icon when the view model is not a success, and any error is logged.
 * Pressing OK runs the view model's OkCommand.
 */
using Foundation;
using System;
using System.CodeDom.Compiler;
using AppKit;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;
using Cynovex;

namespace CynoVex.Mac
{
    public partial class PasswordSuccessWindowController : NSWindowController
	{
        /// <summary>
        /// Created in Initialize; the OK handler depends on it.
        /// </summary>
        private PasswordSuccessViewModel currentViewModel;
        /// <summary>
        /// Set only by the title constructor, before it calls Initialize, so the other constructors
        /// pass null to the view model.
        /// </summary>
        private string _title;

        #region Constructors

        // Called when created from unmanaged code
        public PasswordSuccessWindowController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public PasswordSuccessWindowController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public PasswordSuccessWindowController() : base("PasswordSuccessWindow")
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public PasswordSuccessWindowController(string viewTitle) : base("PasswordSuccessWindow")
        {
            _title = viewTitle;
            Initialize();
        }

        #endregion

        //strongly typed window accessor
        public new PasswordSuccessWindow Window
        {
            get
            {
                // Casts base.Window, so the nib's window must be a PasswordSuccessWindow.
                return (PasswordSuccessWindow)base.Window;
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
                // Built from _title, which is why the string constructor assigns _title before
                // calling Initialize.
                currentViewModel = new PasswordSuccessViewModel(_title);

                Window.ContentView.WantsLayer = true;
                titleLabel.StringValue = currentViewModel.Title;
                okButton.Title = currentViewModel.ButtonTitle;
                // Mac_Utility gives the OK button white title text.
                Mac_Utility.SetButtonTitleColor(okButton, NSColor.White);

                okButton.Activated += OkButton_Activated;

                // A success keeps the nib's image; otherwise the "failedIcon" image replaces it.
                if(!currentViewModel.IsSuccessWindow)
                {
                    statusImageView.Image = NSImage.ImageNamed("failedIcon");
                }
			}
			catch (Exception ex)
			{
                // Any setup failure is logged, and the steps after it are not run.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
			}
        }

        private void OkButton_Activated(object sender, EventArgs e)
        {
			// Handing control to OkCommand is the controller's only response to OK.
			currentViewModel.OkCommand.Execute(this);
        }
	}
}
