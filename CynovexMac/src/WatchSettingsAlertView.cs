/*
 * An AppKit view registered with the Objective-C runtime, whose handle and coder constructors both
 * run one setup method.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;


namespace CynoVex.Mac
{
	[Register ("WatchSettingsAlertView")]
	public class WatchSettingsAlertView : NSView
	{
		public WatchSettingsAlertView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public WatchSettingsAlertView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Both constructors call this, and its body is empty.
		/// </summary>
		void Initialize ()
		{
		}

	}
}
