/*
 * NSWindow subclass for nib loading; both constructors and AwakeFromNib simply pass to the
 * NSWindow base class.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	[Register("RemoveWatchWindow")]
	public class RemoveWatchWindow : NSWindow
	{

		public RemoveWatchWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RemoveWatchWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
