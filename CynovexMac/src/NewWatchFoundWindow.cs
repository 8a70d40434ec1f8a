/*
 * Window subclass that the NewWatchFoundWindow nib instantiates; it adds no behaviour and passes
 * its constructors and AwakeFromNib to NSWindow.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	[Register("NewWatchFoundWindow")]
	public class NewWatchFoundWindow : NSWindow
	{

		public NewWatchFoundWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NewWatchFoundWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
