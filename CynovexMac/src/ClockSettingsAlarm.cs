/*
 * An AppKit view registered with Objective-C under its class name; both construction paths run an
 * empty Initialize.
 */
using Foundation;
using System;
using AppKit;
using Cynovex.Code;

namespace CynoVex.Mac
{
	[Register("ClockSettingsAlarm")]
	public class ClockSettingsAlarm : NSView
	{
		public ClockSettingsAlarm (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		[Export("initWithCoder:")]
		public ClockSettingsAlarm (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		void Initialize ()
		{
		}
	}
}
