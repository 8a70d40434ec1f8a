/*
 * Gives a text field a dark grey layer background with white text. The styling is applied only
 * when the field is built from a native handle.
 */
using System;
using Cynovex;
using MvvmCross.Platform;
using AppKit;
using Foundation;

namespace CynoVex.Mac
{
    [Register("CustomLaunchSetupTitle")]
	public class CustomLaunchSetupTitle : NSTextField
	{
		public CustomLaunchSetupTitle()
		{
		}

		public CustomLaunchSetupTitle(IntPtr h)
			: base(h)
		{
			// Turns on layer backing so that Layer exists before its background colour is set.
			WantsLayer = true;
			Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#575757").CGColor;
			TextColor = NSColor.White;
		}
	}
}
