/*
 * Shows one fitness-site row in a Mac table, with a logo, a title, a connect button and an
 * auto-upload toggle, all bound through MvvmCross to a FitnessModelItem. Both constructors call
 * Initialize, which defers the binding setup until the cell's data context is first set. The
 * binding set pushes the item's IsConnected into this cell's IsConnected property. That property's
 * setter then shows or hides the auto-upload button and restyles the connect button. The button
 * clicks run commands on currentItem, and ReleaseDesignerOutlets disposes the outlets and clears
 * them.
 */
using System;
using Foundation;
using AppKit;
using MvvmCross.Binding.Mac.Views;
using Cynovex;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using CoreGraphics;

namespace CynoVex.Mac
{
	[Register ("FitnessSiteCellView")]
    public class FitnessSiteCellView : BaseTableCellView
    {
        #region Constructors
        /// <summary>
        /// Nib and Key both use the registered class name, so the nib file, the Register attribute
        /// and any lookup by Key must keep the same string.
        /// </summary>
        public static readonly NSNib Nib = new NSNib ("FitnessSiteCellView", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("FitnessSiteCellView");

        public FitnessSiteCellView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public FitnessSiteCellView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public void Initialize()
        {
            // wantslayer = true gives the cell its own layer, thus optimizing all its drawing operations
            this.WantsLayer = true;

			// The logo line and the click handlers below read currentItem, so it must already be
			// assigned when this body runs.
			this.DelayBind(() =>
			{
                var set = this.CreateBindingSet<FitnessSiteCellView, FitnessModelItem>();

                // Binding to the cell's own property makes the IsConnected setter run with each
                // new value, and that setter is where visibility and colours change.
                set.Bind(this).For(x => x.IsConnected).To(x => x.IsConnected);

                set.Bind(this.lblTitle).To(vm => vm.Title);
                // The commands receive currentItem as it is at the click, so a reused cell acts
                // for the site row it shows now.
                connectButton.Activated += (sender, e) => currentItem.SelectionCommand.Execute(currentItem);
                autoUploadButton.Activated += (sender, e) => currentItem.AutoUploadSelectionCommand.Execute(currentItem);
                set.Bind(this.connectButton).For(x => x.Title).To(x => x.ConnectButtonTitle);
                set.Bind(this.autoUploadButton).For(x => x.Title).To(x => x.AutoUploadTitle);
                // This binding names State by string, so a renamed property on either side is not
                // caught at compile time.
                set.Bind(this.autoUploadButton).For("State").To(x => x.IsAutoUploadOn);

                // None of the bindings above take effect until Apply runs.
                set.Apply();

                // The logo is assigned here, not bound, so it shows the image of the item that is
                // current when this body runs.
                logoImage.Image = NSImage.ImageNamed(currentItem.ImageName);
                cellSeparator.WantsLayer = true;
				cellSeparator.Layer.BackgroundColor = NSColor.LightGray.CGColor;
			});
        }
        #endregion

        //strongly typed view accessors
        new public FitnessModelItem currentItem;

		bool _isConnected;
        public bool IsConnected
        {
			get { return _isConnected; }
			// The order matters here: connection state sets visibility first, then social sites
			// force the button hidden, then colours follow. For example, a connected social site
			// is shown and then hidden again.
			set
			{
				_isConnected = value;
				if (IsConnected == true)
				{
                    // if connected, show the auto upload button
					autoUploadButton.Hidden = false;
				}
				else
				{
					autoUploadButton.Hidden = true;
				}

                // for the social sites, we don't show the auto upload button at all
                if (currentItem.IsSocialSites == true)
                {
                    autoUploadButton.Hidden = true;
                }

                // if connected, tweak the button colors a bit; they follow each change of the site
				if (IsConnected)
				{
					// Layer is only usable once WantsLayer is true, so each branch sets it before
					// touching Layer.
					this.connectButton.WantsLayer = true;
					this.connectButton.Layer.BorderWidth = 0;
					this.connectButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e1151b").CGColor;
					connectButton.SetButtonTitleColor(NSColor.White);
				}
				else
				{
					this.connectButton.WantsLayer = true;
					// Only this branch sets a border colour; the connected branch hides the border
					// by setting its width to 0.
					this.connectButton.Layer.BorderWidth = 1;
					this.connectButton.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
					this.connectButton.Layer.BackgroundColor = NSColor.White.CGColor;
					connectButton.SetButtonTitleColor(NSColor.Black);
				}
			}
        }

        [Outlet]
        NSButton autoUploadButton { get; set; }

        [Outlet]
        NSView cellSeparator { get; set; }

        [Outlet]
        NSButton connectButton { get; set; }

        [Outlet]
        public NSTextField lblTitle { get; private set; }

        [Outlet]
        NSImageView logoImage { get; set; }

        /// <summary>
        /// Each outlet is disposed and then set to null, so a repeated call skips outlets that are
        /// already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cellSeparator != null)
            {
                cellSeparator.Dispose();
                cellSeparator = null;
            }

            if (autoUploadButton != null)
            {
                autoUploadButton.Dispose();
                autoUploadButton = null;
            }

            if (connectButton != null)
            {
                connectButton.Dispose();
                connectButton = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (logoImage != null)
            {
                logoImage.Dispose();
                logoImage = null;
            }
        }
    }
}
