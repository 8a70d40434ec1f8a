/*
 * A plain NSView subclass registered for nib creation; both constructors call an empty Initialize.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	[Register ("NewWatchView")]
	public class NewWatchView : NSView
	{
		public NewWatchView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public NewWatchView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize () {
		}
	}
}
