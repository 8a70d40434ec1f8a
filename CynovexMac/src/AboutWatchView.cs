/*
 * Registers an AppKit view for nib loading; both its handle and coder constructors run one shared
 * Initialize step.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	[Register ("AboutWatchView")]
	public class AboutWatchView : NSView
	{
		public AboutWatchView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public AboutWatchView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}
	}
}
