/*
 * Native window class registered with the Objective-C runtime for the delete-workouts window; it
 * adds nothing beyond NSWindow.
 */
using Foundation;
using AppKit;
using System;

namespace CynoVex.Mac
{
	[Register("WorkoutsDeleteWindow")]
	public class WorkoutsDeleteWindow : NSWindow
	{
		public WorkoutsDeleteWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public WorkoutsDeleteWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
