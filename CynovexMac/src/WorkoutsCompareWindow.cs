/*
 * NSWindow subclass registered for nib loading; it only forwards the native-handle and coder
 * constructors and AwakeFromNib to NSWindow.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
    [Register("WorkoutsCompareWindow")]
	public partial class WorkoutsCompareWindow : NSWindow
    {
	    public WorkoutsCompareWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public WorkoutsCompareWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
