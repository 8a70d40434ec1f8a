/*
 * A plain NSView subclass registered for nib creation; both constructors call an empty Initialize.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	[Register ("KeepWatchSettingsView")]
	public class KeepWatchSettingsView : NSView
	{
		public KeepWatchSettingsView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public KeepWatchSettingsView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize () {
		}
	}
}
