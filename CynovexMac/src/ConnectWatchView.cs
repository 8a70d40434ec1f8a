/*
 * Registered NSView with no behavior of its own; both native construction paths call an empty
 * Initialize.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	[Register ("ConnectWatchView")]
	public class ConnectWatchView : NSView
	{
		public ConnectWatchView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ConnectWatchView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		void Initialize()
		{
		}
	}
}
