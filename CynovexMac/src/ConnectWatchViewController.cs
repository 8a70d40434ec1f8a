/*
 * Drives the Mac screen for connecting a watch, tying controls loaded from a nib to
 * ConnectWatchViewModel through MvvmCross bindings. ViewDidLoad binds the Next button's command
 * and enabled state, and the visibility of the status label and the connection image, to the view
 * model's IsWatchConnected flag. It then applies localized text and layer background colors.
 * AppKit fills the outlet properties from the nib before ViewDidLoad runs, and
 * ReleaseDesignerOutlets disposes them.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.WeakSubscription;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(ConnectWatchViewModel))]
    [Register("ConnectWatchViewController")]
    public class ConnectWatchViewController : BaseViewController
    {
        #region Constructors

        /// <summary>
        /// Used when the runtime wraps an existing native instance; like the other two constructors
        /// it ends in Initialize.
        /// </summary>
        public ConnectWatchViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Used when the controller is unarchived from a storyboard or nib.
        /// </summary>
        [Export("initWithCoder:")]
        public ConnectWatchViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the nib named ConnectWatchView from the main bundle.
        /// </summary>
        public ConnectWatchViewController() : base("ConnectWatchView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        #endregion

        /// <summary>
        /// Hides the base View with a typed version; the cast throws InvalidCastException if the
        /// nib's root view is not a ConnectWatchView.
        /// </summary>
        public new ConnectWatchView View
        {
            get
            {
                return (ConnectWatchView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The view is made layer-backed here so that View.Layer is non-null when its
            // background color is set further down.
            View.WantsLayer = true;

            // With no For(...), the binding targets the button's default click binding, so
            // pressing Next runs GoCommand.
            this.CreateBinding(btnNext).To((ConnectWatchViewModel vm) => vm.GoCommand).Apply();
            // Next stays disabled until IsWatchConnected becomes true.
            this.CreateBinding(btnNext).For(button => button.Enabled).To((ConnectWatchViewModel vm) => vm.IsWatchConnected).Apply();
            // The status label's Hidden value passes through the value converter registered as
            // Inverse, while the image view below binds Hidden to the raw flag.
            this.CreateBinding(statusLabel).For(button => button.Hidden).To((ConnectWatchViewModel vm) => vm.IsWatchConnected).WithConversion("Inverse").Apply();
            this.CreateBinding(connectWatchImageView).For(imageView => imageView.Hidden).To((ConnectWatchViewModel vm) => vm.IsWatchConnected).Apply();

            // Only the connected text is ever assigned, so the label's visibility binding alone
            // decides whether it appears.
            statusLabel.Title = Cynovex.AppResources.connected;

            progressIndicator.WantsLayer = true;
            // Setting WantsLayer first gives the view a backing layer; otherwise Layer would be
            // null here.
            progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;
            _bgView.WantsLayer = true;
			_bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#e2e2e2").CGColor;
            
            lblHeading.StringValue = Cynovex.AppResources.Connect_your_watch;
            btnNext.Title = Cynovex.AppResources.Next;
            View.Layer.BackgroundColor = NSColor.White.CGColor;
            // This screen passes only the view model, while the custom unit screen passes an extra
            // false.
            launchSetupTitleView.CreateView(ViewModel);
            Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);
        }

        [Outlet]
        NSView _bgView { get; set; }

        [Outlet]
        NSButton btnNext { get; set; }

        [Outlet]
        NSView connectWatchImageView { get; set; }

        [Outlet]
        LaunchSetupTitleView launchSetupTitleView { get; set; }

        [Outlet]
        NSTextField lblHeading { get; set; }

        [Outlet]
        NSView progressIndicator { get; set; }

        [Outlet]
        NSButton statusLabel { get; set; }

        /// <summary>
        /// Each outlet is null-checked because an unconnected outlet stays null, and each is set to
        /// null after Dispose so that a repeated call skips it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (launchSetupTitleView != null)
            {
                launchSetupTitleView.Dispose();
                launchSetupTitleView = null;
            }

            if (_bgView != null)
            {
                _bgView.Dispose();
                _bgView = null;
            }

            if (btnNext != null)
            {
                btnNext.Dispose();
                btnNext = null;
            }

            if (connectWatchImageView != null)
            {
                connectWatchImageView.Dispose();
                connectWatchImageView = null;
            }

            if (lblHeading != null)
            {
                lblHeading.Dispose();
                lblHeading = null;
            }

            if (progressIndicator != null)
            {
                progressIndicator.Dispose();
                progressIndicator = null;
            }

            if (statusLabel != null)
            {
                statusLabel.Dispose();
                statusLabel = null;
            }
        }
    }
}
