/*
 * NSWindow subclass registered with the Objective-C runtime so a nib can create it as this type;
 * it adds no behaviour of its own.
 */
using System;
using Foundation;
using AppKit;
using MvvmCross.Platform;

namespace CynoVex.Mac
{
	[Register("ScreenshotWindow")]
	public partial class ScreenshotWindow : NSWindow
	{
		public ScreenshotWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ScreenshotWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

		}
	}
}
