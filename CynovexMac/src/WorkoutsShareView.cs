/*
 * An NSView subclass registered for Objective-C. Its native-handle and coder constructors both
 * call one Initialize method, which has no body.
 */
using System;

using Foundation;
using AppKit;

namespace Cynovex.Mac
{
	[Register("WorkoutsShareView")]
	public class WorkoutsShareView : NSView
	{
		public WorkoutsShareView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public WorkoutsShareView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}


	}
}
