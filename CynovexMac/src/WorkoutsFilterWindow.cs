/*
 * NSWindow subclass registered for nib loading, passing its native-handle and coder constructors
 * and AwakeFromNib straight to NSWindow.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
    [Register("WorkoutsFilterWindow")]
	public partial class WorkoutsFilterWindow : NSWindow
    {
		public WorkoutsFilterWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public WorkoutsFilterWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

	}
}
