/*
 * Controller for the agreement screen. ViewDidLoad gives the root and logo views solid layer
 * backgrounds and binds four buttons to AgreementViewModel commands. It then fills the labels and
 * button titles from AppResources and recolours three button titles. The outlet properties are
 * filled in from the AgreementView nib, and ReleaseDesignerOutlets disposes of them.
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
using MvvmCross.Binding.BindingContext;

namespace CynoVex.Mac
{
	[MvxViewFor(typeof(AgreementViewModel))]
	[Register ("AgreementViewController")]
	public class AgreementViewController : BaseViewController
	{
		/// <summary>
		/// Holds the bound ViewModel cast to AgreementViewModel. It is null if the cast fails, and
		/// ViewDidLoad sets it but never reads it.
		/// </summary>
		AgreementViewModel currentViewModel;
		
		#region Constructors

		public AgreementViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public AgreementViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the "AgreementView" nib from the main bundle, so the outlets below are connected
		/// by the time ViewDidLoad runs.
		/// </summary>
		public AgreementViewController () : base ("AgreementView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		#endregion

		//strongly typed view accessor
		public new AgreementView View {
			get {
				// The cast throws if the nib's root view is not an AgreementView.
				return (AgreementView)base.View; 
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// Every setup step sits in this one try block, and its catch discards the exception. A
			// failure at any step therefore skips all the steps after it without reporting
			// anything.
			try{
				currentViewModel = this.ViewModel as AgreementViewModel;
				// WantsLayer must be set before Layer is read on the next line, because a view
				// only gets a backing layer once WantsLayer is true.
				View.WantsLayer = true;
				View.Layer.BackgroundColor = NSColor.White.CGColor;
				logoBgView.WantsLayer = true;
				logoBgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e7e7e7").CGColor;	

				// Each binding targets the ViewModel's command by type, so clicking a button runs
				// that command in the view model rather than in code here.
				this.CreateBinding(this.backButton).To((AgreementViewModel vm) => vm.BackCommand).Apply();
				this.CreateBinding(this.acceptButton).To((AgreementViewModel vm) => vm.AcceptCommand).Apply();
				this.CreateBinding(this.privacyPolicyButton).To((AgreementViewModel vm) => vm.PrivacyCommand).Apply();
				this.CreateBinding(this.licenseButton).To((AgreementViewModel vm) => vm.LicenseAgreementCommand).Apply();

				acceptButton.Title = AppResources.Accept;
				backButton.Title = AppResources.Back;
				privacyLabel.StringValue = AppResources.privacy_title;
				privacyUrlsLabel.StringValue = AppResources.privacy_review;
				privacyPolicyButton.Title = AppResources.privacy_policy;
				andLabel.StringValue = AppResources.and;
				// Unlike the other titles, this one is lowercased and has a period appended before
				// it is shown.
				licenseButton.Title = AppResources.end_user_license.ToLower () + ".";
				firstDetailsLabel.StringValue = AppResources.First_some_details;

				// The title colours are applied after the titles above have been assigned.
				Mac_Utility.SetButtonTitleColor (privacyPolicyButton, NSColor.Blue);
				Mac_Utility.SetButtonTitleColor (licenseButton, NSColor.Blue);
				Mac_Utility.SetButtonTitleColor (acceptButton, NSColor.White);
			}catch(Exception){
			}
		}
        
		[Outlet]
		NSButton acceptButton { get; set; }

		[Outlet]
		NSTextField andLabel { get; set; }

		[Outlet]
		CustomBackButton backButton { get; set; }

		[Outlet]
		NSButton licenseButton { get; set; }

		[Outlet]
		NSView logoBgView { get; set; }

		[Outlet]
		NSView privacyBgView { get; set; }

		[Outlet]
		NSTextField privacyLabel { get; set; }

		[Outlet]
		NSButton privacyPolicyButton { get; set; }

		[Outlet]
		NSTextField privacyUrlsLabel { get; set; }

	    [Outlet]
	    NSTextField firstDetailsLabel { get; set; }

	    /// <summary>
	    /// Disposes of each outlet that is not null and then clears its property. Because of the
	    /// null check, a second call skips everything already released.
	    /// </summary>
	    private void ReleaseDesignerOutlets()
		{
			if (this.acceptButton != null) {
				this.acceptButton.Dispose ();
				this.acceptButton = null;
			}

			if (this.andLabel != null) {
				this.andLabel.Dispose ();
				this.andLabel = null;
			}

			if (this.backButton != null) {
				this.backButton.Dispose ();
				this.backButton = null;
			}

			if (this.licenseButton != null) {
				this.licenseButton.Dispose ();
				this.licenseButton = null;
			}

			if (this.logoBgView != null) {
				this.logoBgView.Dispose ();
				this.logoBgView = null;
			}

			if (this.privacyBgView != null) {
				this.privacyBgView.Dispose ();
				this.privacyBgView = null;
			}

			if (this.privacyLabel != null) {
				this.privacyLabel.Dispose ();
				this.privacyLabel = null;
			}

			if (this.privacyPolicyButton != null) {
				this.privacyPolicyButton.Dispose ();
				this.privacyPolicyButton = null;
			}

			if (this.privacyUrlsLabel != null) {
				this.privacyUrlsLabel.Dispose ();
				this.privacyUrlsLabel = null;
			}
		
		    if (this.firstDetailsLabel != null)
		    {
		        this.firstDetailsLabel.Dispose();
		        this.firstDetailsLabel = null;
		    }
        }
    }
}
