/*
 * A title-bar view whose content comes from its own nib, loaded on demand. CreateView stores the
 * view model and the logout setting, and sets isViewSet. The next Layout pass sees that flag,
 * clears it, loads the "LaunchSetupTitleView" nib with this view as owner, and adds the loaded
 * root view sized to fill this one. AwakeFromNib sets up the logout label, the user name and the
 * logout click handler. EnableLogoutView can enable or dim the logout controls at any later time.
 */
using System;
using Cynovex.Code.ViewModels;
using MvvmCross.Core.ViewModels;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using MvvmCross.Binding.Mac.Views;
using MvvmCross.Platform;
using Cynovex;

namespace CynoVex.Mac
{
    [Register("LaunchSetupTitleView")]
    public class LaunchSetupTitleView : MvxView
	{
        public LaunchSetupTitleView(IntPtr handle) : base(handle)
        {
            // This method is called after the actual view object instance has been constructed
            Initialize();
        }

        [Export("initWithCoder:")]
        public LaunchSetupTitleView(NSCoder coder) : base(coder)
        {
            // This method is also called after the actual view object instance has been constructed
            Initialize();
        }
             
		#region Private methods

	    private void Initialize()
	    {
	        // It starts false, so Layout adds nothing until CreateView has been called.
	        isViewSet = false;
            WantsLayer = true;
            Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e7e7e7").CGColor;
	    }

		#endregion

		#region Outlets

        [Outlet]
        NSImageView logoImageView { get; set; }

        [Outlet]
        NSButton logoutButton { get; set; }

        [Outlet]
        NSButton logoutImageButton { get; set; }

        [Outlet]
        NSTextField logoutLabel { get; set; }

        [Outlet]
        NSView logoutView { get; set; }

        [Outlet]
        NSTextField userNameLabel { get; set; }

        #endregion

        #region Overriden methods

        public override void Layout()
	    {
	        try
	        {
                //Always call super
                base.Layout();

                // isViewSet is cleared before the nib is loaded, so later layout passes do not
                // load and add the content a second time.
                if (this.isViewSet)
                {
                    this.isViewSet = false;

                    NSArray objs;
                    // Passing this as the owner lets the nib connect the outlets below to this
                    // instance.
                    NSBundle.MainBundle.LoadNibNamed("LaunchSetupTitleView", this, out objs);

                    var view = Runtime.GetNSObject(objs.ValueAt(0)) as NSView;
                    // If the first top-level object is not an NSView and exactly two objects were
                    // loaded, the second one is used instead.
                    if (view == null && objs.Count == 2)
                    {
                        view = Runtime.GetNSObject(objs.ValueAt(1)) as NSView;
                    }

                    // The frame is set once, from this view's size at this moment.
                    view.Frame = new CGRect(0, 0, Frame.Width, Frame.Height);
                    this.AddSubview(view);
                }
	        }
	        catch (Exception)
	        {
                // A failure ends the pass without content. Since isViewSet was already cleared,
                // later passes do not retry.
                return;
	        }
        }

	    #endregion

	    /// <summary>
	    /// Set by CreateView. AwakeFromNib and the logout click handler check it for null before
	    /// using it.
	    /// </summary>
	    public BaseViewModel ViewModel;
        public bool isViewSet;
	    public bool DisableLogOutButton;

	    /// <summary>
	    /// Only records state. The nib itself is loaded later, in Layout, which reads isViewSet.
	    /// </summary>
	    public void CreateView(IMvxViewModel viewModel, bool disableLogOutButton = false)
	    {
	        this.ViewModel = viewModel as BaseViewModel;
	        this.isViewSet = true;
	        this.DisableLogOutButton = disableLogOutButton;
	    }
		public void EnableLogoutView(bool isEnable)
		{
			// The flag is stored even when the outlets are still null, so AwakeFromNib can apply
			// it once they are connected.
			DisableLogOutButton = !isEnable;
			if (logoutButton != null && logoutLabel != null) {
				// A chained assignment gives the button and the label the same Enabled value.
				logoutButton.Enabled=this.logoutLabel.Enabled = isEnable ;
				if (!isEnable) {
					// Disabled controls are dimmed to 40% opacity; enabling them restores full
					// opacity.
					logoutButton.AlphaValue = 0.4f;
					logoutLabel.AlphaValue = 0.4f;
					logoutImageButton.AlphaValue = 0.4f;
				} else {
					logoutButton.AlphaValue = 1f;
					logoutLabel.AlphaValue = 1f;
					logoutImageButton.AlphaValue = 1f;
				}
			}
		}

	    public override void AwakeFromNib()
	    {
	        base.AwakeFromNib();

            if (logoutLabel != null)
	        {
	            logoutLabel.StringValue = AppResources.logout;
	        }

            // The name is shown only when a view model has already been set, which happens after
            // CreateView.
            if (this.userNameLabel != null && this.ViewModel != null && TXUtilities.Instance.GetCurrentUserName() != null)
            {
                this.userNameLabel.StringValue = TXUtilities.Instance.GetCurrentUserName ();
            }

	        if (logoutButton != null)
	        {
	            // The handler checks ViewModel at click time, so a view model set after
	            // AwakeFromNib is still used.
	            this.logoutButton.Activated += (sender, e) =>
	                {
	                    if (ViewModel != null)
	                    {
	                        this.ViewModel.LogoutCommand.Execute();
	                    }
	                };
	        }

	        // This only disables the controls. Dimming is done by EnableLogoutView.
	        if (DisableLogOutButton)
	        {
	            if (logoutButton != null && this.logoutLabel != null)
	            {
	                this.logoutButton.Enabled = this.logoutLabel.Enabled = false;
	            }
	        }
        }

		/// <summary>
		/// Sets the logout text again from AppResources, for example after the language resources
		/// change.
		/// </summary>
		public void LoadTitles()
		{
            if (logoutLabel != null)
            {
                logoutLabel.StringValue = AppResources.logout;
            }
		}

		/// <summary>
		/// Disposes of each outlet that is not null and clears it.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (this.logoImageView != null) {
				this.logoImageView.Dispose ();
				this.logoImageView = null;
			}

			if (this.logoutImageButton != null) {
				this.logoutImageButton.Dispose ();
				this.logoutImageButton = null;
			}

			if (this.logoutButton != null) {
				this.logoutButton.Dispose ();
				this.logoutButton = null;
			}

			if (this.logoutLabel != null) {
				this.logoutLabel.Dispose ();
				this.logoutLabel = null;
			}

			if (this.logoutView != null) {
				this.logoutView.Dispose ();
				this.logoutView = null;
			}

			if (this.userNameLabel != null) {
				this.userNameLabel.Dispose ();
				this.userNameLabel = null;
			}
		}
	}
}
