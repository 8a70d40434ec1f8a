/*
 * Window class for the updates window, with only the native-handle and coder constructors and a
 * pass-through AwakeFromNib.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace CynoVex.Mac
{
	[Register("UpdatesWindow")]
	public class UpdatesWindow : NSWindow
	{
		public UpdatesWindow(IntPtr handle) : base(handle) { }

		[Export("initWithCoder:")]
		public UpdatesWindow(NSCoder coder) : base(coder)	{ }

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
