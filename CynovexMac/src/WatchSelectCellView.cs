/*
 * A nib-loaded table cell that shows one watch entry: a name label and an image that switches
 * between two looks. Once the cell gets a data context, delayed MvvmCross bindings copy the item's
 * Title and IsSelected into it. The IsSelected setter then swaps the image and the name's text
 * colour. WatchSelectTableViewSource sets currentItem and the button's tag and click handler for
 * each cell it hands out.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Cynovex;

namespace CynoVex.Mac
{
    [Register("WatchSelectCellView")]
    public class WatchSelectCellView : BaseTableCellView
    {
        public static readonly NSNib Nib = new NSNib("WatchSelectCellView", NSBundle.MainBundle);
        /// <summary>
        /// Reuse identifier: the window controller registers Nib under it, and the table source
        /// passes it to MakeView.
        /// </summary>
        public static readonly NSString Key = new NSString("WatchSelectCellView");
        public WatchSelectModelItem currentItem;
        bool _isSelected;

        public bool IsSelected
        {
            get {
                return _isSelected;
            }
            // The value is stored first because the check below reads the property back; both
            // outlets must be connected when this runs.
            set {
                _isSelected = value;
                if (IsSelected)
                {
                    imgWatch.Image = NSImage.ImageNamed("watchConnection");
                    tfWatchName.TextColor = NSColor.Black;
                }
                else
                {
                    imgWatch.Image = NSImage.ImageNamed("update_unavailable");
                    tfWatchName.TextColor = NSColor.LightGray;
                }
            }
        }

        public WatchSelectCellView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WatchSelectCellView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            WantsLayer = true;
            Layer.BackgroundColor = NSColor.White.CGColor;
            // DelayBind holds BindItem back until DataContext is first set, which GetViewForItem
            // does right after MakeView.
            this.DelayBind(BindItem);

        }
         void BindItem()
         {
             var set = this.CreateBindingSet<WatchSelectCellView, WatchSelectModelItem>();
             // Binding the cell's own IsSelected lets a change on the item restyle the cell
             // through the setter above.
             set.Bind(this).For(a => a.IsSelected).To((viewModel) => viewModel.IsSelected);
             set.Bind(tfWatchName).To((viewModel) => viewModel.Title);
             set.Apply();
         }

        [Outlet]
        public NSButton btnClick { get; private set; }

        [Outlet]
        public NSImageView imgWatch { get; private set; }

        [Outlet]
        NSTextField tfWatchName { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is set, so a second call finds them null and does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnClick != null)
            {
                btnClick.Dispose();
                btnClick = null;
            }
            if (imgWatch != null)
            {
                imgWatch.Dispose();
                imgWatch = null;
            }
            if (tfWatchName != null)
            {
                tfWatchName.Dispose();
                tfWatchName = null;
            }
        }
    }
}
