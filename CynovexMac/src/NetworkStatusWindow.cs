/*
 * NSWindow subclass registered for the nib; its constructors and AwakeFromNib only pass through to
 * the NSWindow base.
 */
using System;
using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	[Register("NetworkStatusWindow")]
	public class NetworkStatusWindow : NSWindow
	{
		public NetworkStatusWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NetworkStatusWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

		}
	}
}
