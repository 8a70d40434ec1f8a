/*
 * Native window class registered with the Objective-C runtime for the restore-watch window; it
 * adds nothing beyond NSWindow.
 */
using Foundation;
using AppKit;
using System;

namespace CynoVex.Mac
{
	[Register("RestoreWatchWindow")]
	public class RestoreWatchWindow : NSWindow
	{
		public RestoreWatchWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RestoreWatchWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
