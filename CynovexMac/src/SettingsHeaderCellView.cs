using System;

using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.ViewModels;
using ObjCRuntime;

namespace CynoVex.Mac
{
    /// <summary>
    /// Cell shown for group header rows; it binds the item's title and shows it in red.
    /// </summary>
    [Register ("SettingsHeaderCellView")]
    public class SettingsHeaderCellView : BaseTableCellView
    {
        #region Constructors

        // Called when created from unmanaged code
        public SettingsHeaderCellView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public SettingsHeaderCellView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Shared initialization code
        public void Initialize ()
        {
            this.WantsLayer = true;
            this.Layer.BackgroundColor = NSColor.White.CGColor;
            // Binding waits until a data context is set, because the outlet and item are not ready
            // when the cell is built.
            this.DelayBind(() => {
                var set = this.CreateBindingSet<SettingsHeaderCellView, SettingsModelItem>();
                set.Bind(titleLabel).To(item => item.Title);
                set.Apply();
                // The colour is set after the binding is applied, on each delayed bind.
                titleLabel.TextColor = NSColor.Red;
            });
        }

        #endregion

        #region Designer Code

        [Outlet]
        NSTextField titleLabel { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (titleLabel != null) {
                titleLabel.Dispose ();
                titleLabel = null;
            }
        }

        #endregion

        /// <summary>
        /// Gets the Nib.
        /// </summary>
        /// <value>The NIB.</value>
        public readonly static NSNib Nib = new NSNib ("SettingsHeaderCellView", NSBundle.MainBundle);

        /// <summary>
        /// Gets the key. It is used as the identifier to indentify the cell view when reusing it.
        /// </summary>
        /// <value>The key.</value>
        public readonly static NSString Key = new NSString ("SettingsHeaderCellView");
    }
}
