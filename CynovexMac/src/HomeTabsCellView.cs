/*
 * Shows one tab in the home screen's table, with a title, an image and a selection indicator,
 * bound to a HomeTabsModelItem. Once the data context is set, Initialize binds the title and the
 * IsSelected flag. The IsSelected setter colours the cell red with white text when the tab is
 * selected, and white with black text otherwise. HomeTableView and currentItem are public fields
 * that the setter reads, so both must be set before the selection binding first fires.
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
	[Register ("HomeTabsCellView")]
    public class HomeTabsCellView : BaseTableCellView
    {
        /// <summary>
        /// The IsSelected setter calls DeselectRow on this table whenever it receives false.
        /// </summary>
        public NSTableView HomeTableView;

        #region Constructors
        public static readonly NSNib Nib = new NSNib("HomeTabsCellView", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("HomeTabsCellView");

        public HomeTabsCellView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public HomeTabsCellView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public void Initialize()
        {
			this.WantsLayer = true;
			this.DelayBind(() =>
			{
				var set = this.CreateBindingSet<HomeTabsCellView, HomeTabsModelItem>();
				set.Bind(this.moduleTitle).To(vm => vm.Title);

                // This binding sends each model change into the IsSelected setter below, which
                // restyles the cell.
                set.Bind(this).For(x => x.IsSelected).To(x => x.IsSelected);

				set.Apply();
			});
        }
        #endregion

        //strongly typed view accessors
        public HomeTabsModelItem currentItem;

		bool _isSelected;
		public bool IsSelected
		{
			get { return _isSelected; }
			// Both branches write the indicator and background layers, so a reused cell fully
			// replaces its previous colouring.
			set
			{
				_isSelected = value;
				if (IsSelected == true)
				{
                    moduleTitle.TextColor = NSColor.White;
                    // Both branches load the same MainImage, so only the colours show the
                    // difference between selected and unselected.
                    moduleImage.Image = NSImage.ImageNamed(currentItem.MainImage);
                    selectionIndicatorView.WantsLayer = true;
                    selectionIndicatorView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e1151b").CGColor;
                    this.WantsLayer = true;
                    this.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e1151b").CGColor;
				}
				else
				{
                    // This clears the table's selection of this item's row at
                    // currentItem.CellIndex, so the table's selection follows the model's false
                    // value.
                    HomeTableView.DeselectRow(currentItem.CellIndex);
					moduleTitle.TextColor = NSColor.Black;
                    selectionIndicatorView.WantsLayer = true;
                    selectionIndicatorView.Layer.BackgroundColor = NSColor.White.CGColor;
                    this.WantsLayer = true;
                    this.Layer.BackgroundColor = NSColor.White.CGColor;
                    moduleImage.Image = NSImage.ImageNamed(currentItem.MainImage);
				}
			}
        }

        [Outlet]
        NSImageView moduleImage { get; set; }

        [Outlet]
        NSTextField moduleTitle { get; set; }

        [Outlet]
        NSView selectionIndicatorView { get; set; }

        /// <summary>
        /// The null checks make repeated calls harmless, since each outlet is cleared after
        /// disposal.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (moduleTitle != null)
            {
                moduleTitle.Dispose();
                moduleTitle = null;
            }

            if (selectionIndicatorView != null)
            {
                selectionIndicatorView.Dispose();
                selectionIndicatorView = null;
            }

            if (moduleImage != null)
            {
                moduleImage.Dispose();
                moduleImage = null;
            }
        }
    }
}
