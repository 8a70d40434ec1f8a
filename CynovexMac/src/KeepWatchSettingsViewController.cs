/*
 * Controller for the keep-or-new watch settings screen. ViewDidLoad colours the backgrounds, takes
 * its texts from the view model and AppResources, and binds Next and Back to commands. It hands
 * the view model to the title view and hooks two buttons that act as a radio pair. Those two
 * buttons write the view model's KeepWatchSettings and NewWatchSettings flags as opposites. They
 * also swap the on/off images and the highlight colour so the UI matches the chosen flag.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;
using Cynovex;
using MvvmCross.Binding.Mac.Views;
using MvvmCross.Core.ViewModels;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;
using System.Drawing;
using MvvmCross.Binding.BindingContext;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(KeepWatchSettingsViewModel))]
    [Register ("KeepWatchSettingsViewController")]
	public class KeepWatchSettingsViewController : BaseViewController
    {
        /// <summary>
        /// Holds the ViewModel cast to KeepWatchSettingsViewModel. ViewDidLoad and both click
        /// handlers read and write through it.
        /// </summary>
        KeepWatchSettingsViewModel currentViewModel;

		#region Constructors

		public KeepWatchSettingsViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public KeepWatchSettingsViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public KeepWatchSettingsViewController () : base ("KeepWatchSettingsView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
        }

        #endregion

		//strongly typed view accessor
		public new KeepWatchSettingsView View {
			get {
				return (KeepWatchSettingsView)base.View; 
			}
		}

        public override void ViewDidLoad ()
		{
            base.ViewDidLoad ();
            View.WantsLayer = true;
            View.Layer.BackgroundColor = NSColor.White.CGColor;
            // The cast must succeed. The title, subtitle and button reads below, and both
            // handlers, dereference currentViewModel.
            currentViewModel = ViewModel as KeepWatchSettingsViewModel;

			progressIndicator.WantsLayer = true;
			progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ( "#25b45a").CGColor;

			bgView.WantsLayer=true;
			bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#e2e2e2").CGColor;

			titileLabel.StringValue = currentViewModel.Title;
			subTitleLabel.StringValue = currentViewModel.SubTitle;
			subTitleLabel1.StringValue = AppResources.keep_watch_settings_subtitle1;

			keepSettingsButton.Title = currentViewModel.KeepSettingsTitle;
			newSettingsButton.Title = currentViewModel.NewSettingsTitle;

            nextButton.Title = AppResources.Next;
	        backButton.Title = AppResources.Back;

            // A binding set collects both bindings, and the single Apply call below attaches them
            // together.
            var set = this.CreateBindingSet<KeepWatchSettingsViewController, KeepWatchSettingsViewModel>();
            set.Bind(this.nextButton).To( vm => vm.GoCommand);
            set.Bind(this.backButton).To (vm => vm.BackCommand);
			set.Apply();

			// Passing false leaves logout enabled. CreateView only marks the title view so that
			// its next Layout pass loads its nib content.
			this.logoBgView.CreateView (ViewModel, false);
			// Each handler is added once per ViewDidLoad.
			this.keepSettingsButton.Activated += KeepSettingsButton_Activated;
            this.newSettingsButton.Activated += NewSettingsButton_Activated;

			Mac_Utility.SetButtonTitleColor (nextButton, NSColor.White);


			// Only the button that matches the current flag gets the "on" image and the accent
			// colour. The other button keeps whatever image and colour the nib gave it until one
			// of the handlers runs.
			if (currentViewModel.KeepWatchSettings)
			{
				keepSettingsButton.Image = NSImage.ImageNamed ("radioButton_On");
				Mac_Utility.SetButtonTitleColor (keepSettingsButton, Mac_Utility.GetColorFromHex ("#0ba0c9"));
			}
			else
			{
				newSettingsButton.Image = NSImage.ImageNamed ("radioButton_On");
				Mac_Utility.SetButtonTitleColor (newSettingsButton, Mac_Utility.GetColorFromHex ("#0ba0c9"));
			}
		}

        /// <summary>
        /// Makes the new-settings choice the active one. The view model flags become true/false,
        /// and the images and title colours switch so only the new-settings button looks selected.
        /// </summary>
        private void NewSettingsButton_Activated(object sender, EventArgs e)
        {
            currentViewModel.NewWatchSettings = true;
            currentViewModel.KeepWatchSettings = false;

            keepSettingsButton.Image = NSImage.ImageNamed ("radioButton_Off");
            newSettingsButton.Image = NSImage.ImageNamed ("radioButton_On");
            Mac_Utility.SetButtonTitleColor (newSettingsButton, Mac_Utility.GetColorFromHex ("#0ba0c9"));
            Mac_Utility.SetButtonTitleColor (keepSettingsButton,NSColor.Black);
        }

        /// <summary>
        /// Mirrors the new-settings handler: it sets KeepWatchSettings true and NewWatchSettings
        /// false, and highlights only the keep-settings button.
        /// </summary>
        private void KeepSettingsButton_Activated(object sender, EventArgs e)
        {
            currentViewModel.NewWatchSettings = false;
			currentViewModel.KeepWatchSettings = true;

			keepSettingsButton.Image = NSImage.ImageNamed ("radioButton_On");           
			newSettingsButton.Image = NSImage.ImageNamed ("radioButton_Off");
			Mac_Utility.SetButtonTitleColor (keepSettingsButton, Mac_Utility.GetColorFromHex ("#0ba0c9"));
			Mac_Utility.SetButtonTitleColor (newSettingsButton, NSColor.Black);
        }

        [Outlet]
		CustomBackButton backButton { get; set; }

		[Outlet]
		NSView bgView { get; set; }

		[Outlet]
		NSButton keepSettingsButton { get; set; }

		[Outlet]
		LaunchSetupTitleView logoBgView { get; set; }

		[Outlet]
		NSButton newSettingsButton { get; set; }

		[Outlet]
		NSButton nextButton { get; set; }

		[Outlet]
		NSView progressIndicator { get; set; }

		[Outlet]
		NSTextField subTitleLabel { get; set; }

		[Outlet]
		NSTextField subTitleLabel1 { get; set; }

		[Outlet]
		CustomLaunchSetupTitle titileLabel { get; set; }

		/// <summary>
		/// Disposes of each outlet that is not null and clears it, so calling it again does nothing
		/// further.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (this.subTitleLabel1 != null) {
				this.subTitleLabel1.Dispose ();
				this.subTitleLabel1 = null;
			}

			if (this.backButton != null) {
				this.backButton.Dispose ();
				this.backButton = null;
			}

			if (this.bgView != null) {
				this.bgView.Dispose ();
				this.bgView = null;
			}

			if (this.keepSettingsButton != null) {
				this.keepSettingsButton.Dispose ();
				this.keepSettingsButton = null;
			}

			if (this.logoBgView != null) {
				this.logoBgView.Dispose ();
				this.logoBgView = null;
			}

			if (this.newSettingsButton != null) {
				this.newSettingsButton.Dispose ();
				this.newSettingsButton = null;
			}

			if (this.nextButton != null) {
				this.nextButton.Dispose ();
				this.nextButton = null;
			}

			if (this.progressIndicator != null) {
				this.progressIndicator.Dispose ();
				this.progressIndicator = null;
			}

			if (this.subTitleLabel != null) {
				this.subTitleLabel.Dispose ();
				this.subTitleLabel = null;
			}

			if (this.titileLabel != null) {
				this.titileLabel.Dispose ();
				this.titileLabel = null;
			}
		}
	}
}
