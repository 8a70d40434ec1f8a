/*
 * Registers a native view class for nib or storyboard use; both constructors route through an
 * empty Initialize hook.
 */
using Foundation;
using System;
using System.Web;
using AppKit;

namespace CynoVex.Mac
{
	[Register("WatchSettingsIntervals")]
	public class WatchSettingsIntervals : NSView
	{
		public WatchSettingsIntervals (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public WatchSettingsIntervals (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}
	}
}
