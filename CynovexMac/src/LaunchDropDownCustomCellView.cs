/*
 * A table cell view loaded from a nib that shows a title label over a background view, whose layer
 * color switches between two hex colors to mark the selected row. Nib and Key expose the nib and a
 * matching identifier string. AwakeFromNib gives both the cell's own layer and _bgView the
 * unselected color. SelectBackground and UnselectBackground then recolor only _bgView, and
 * SetLanguageTitle fills the label.
 */
using System;
using System.Linq;
using MvvmCross.Mac.Views;
using Foundation;
using AppKit;
using CoreGraphics;
using Sparkle;


namespace CynoVex.Mac
{
	[Register ("LaunchDropDownCustomCellView")]
	public class LaunchDropDownCustomCellView : BaseTableCellView
	{
        /// <summary>
        /// The nib name and the Key string are the same as the name passed to Register.
        /// </summary>
        public static readonly NSNib Nib = new NSNib("LaunchDropDownCustomCellView", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("LaunchDropDownCustomCellView");
		public LaunchDropDownCustomCellView(IntPtr handle) : base(handle)
		{
            Initialize();
        }
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public LaunchDropDownCustomCellView(NSCoder coder) : base(coder)
		{
            Initialize();
        }

        /// <summary>
        /// Both constructors request a layer; AwakeFromNib sets it again before it touches Layer.
        /// </summary>
        void Initialize()
        {
            this.WantsLayer = true;
        }

        /// <summary>
        /// Outlets are connected only after the nib is unarchived, so styling happens here rather
        /// than in the constructors.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            _lblTitle.BackgroundColor = NSColor.Clear;
            _lblTitle.TextColor = NSColor.White;
            this.WantsLayer = true;
            this.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;
            _bgView.WantsLayer = true;
            _bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;
        }

        public void SetLanguageTitle(string title)
        {
            _lblTitle.StringValue = title;
        }

        public void UnselectBackground(){
            // WantsLayer is set on each call so _bgView has a layer before its color is assigned.
            _bgView.WantsLayer = true;
            _bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;
        }

        /// <summary>
        /// This uses a different hex value from the unselected state, and like UnselectBackground
        /// it leaves the cell's own layer unchanged.
        /// </summary>
        public void SelectBackground(){
            _bgView.WantsLayer = true;
            _bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
        }

        [Outlet]
        NSView _bgView { get; set; }

        [Outlet]
        NSTextField _lblTitle { get; set; }

        /// <summary>
        /// This disposes each connected outlet and clears it; the null checks let it run when an
        /// outlet was never connected or was already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_lblTitle != null) {
                _lblTitle.Dispose();
                _lblTitle = null;
            }

            if (_bgView != null) {
                _bgView.Dispose();
                _bgView = null;
            }
        }
	}
}
