/*
 * Shows a sign-up status window with a spinning loader and a please-wait message. Unlike the other
 * controllers, it derives from NSWindowController directly. It gets its SignUpStatusViewModel from
 * the MvvmCross container through IocConstruct, which lets the container supply constructor
 * dependencies. Initialize fills the title, message and button title from the view model, styles
 * the views, starts the loader and hides okButton, and logs any exception.
 */
using System;

using Foundation;
using AppKit;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;
using Cynovex;

namespace CynoVex.Mac
{
    public partial class SignUpStatusWindowController : NSWindowController
	{
        /// <summary>
        /// Built by the container in Initialize; here it is not handed to any base class.
        /// </summary>
        private SignUpStatusViewModel currentViewModel;

        #region Constructors

        // Called when created from unmanaged code
        public SignUpStatusWindowController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public SignUpStatusWindowController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public SignUpStatusWindowController() : base("SignUpStatusWindow")
        {
            Initialize();
        }

        #endregion
        #region Partial Class Methods
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        //strongly typed window accessor
        public new SignUpStatusWindow Window
        {
            get
            {
                return (SignUpStatusWindow)base.Window;
            }
        }

        //shared initialization code
        void Initialize()
        {
			try
			{
                currentViewModel = Mvx.IocConstruct<SignUpStatusViewModel>();

                Window.ContentView.WantsLayer = true;
                separatorView.WantsLayer = true;
                separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
                titleLabel.StringValue = currentViewModel.Title;
                // This label's text comes from the app resources, not from the view model.
                pleaseWaitLabel.StringValue = Cynovex.AppResources.please_wait;
                messageLabel.StringValue = currentViewModel.SubTitle;
                okButton.Title = currentViewModel.ButtonTitle;
                titleLabel.WantsLayer = true;
                titleLabel.Layer.BackgroundColor = NSColor.White.CGColor;
                titleLabel.TextColor = NSColor.Black;

                Mac_Utility.SetButtonTitleColor(okButton, Mac_Utility.GetColorFromHex("#ffffff"));
                okButton.WantsLayer = true;
                okButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;
                // The loader animates from construction on, and okButton stays hidden meanwhile.
                loader.StartAnimation(this);
                okButton.Hidden = true;
			}
			catch (Exception ex)
			{
                // A failure partway leaves the later steps undone; for example, the loader is then
                // never started.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
			}
        }
        #endregion
    }
}
