/*
 * Window class registered with the Objective-C runtime under its own name; it adds no behaviour
 * beyond the constructors needed to wrap or unarchive it.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace CynoVex.Mac
{
	[Register("CreatePasswordWindow")]
	public class CreatePasswordWindow : NSWindow
	{
		#region Constructors
		public CreatePasswordWindow (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CreatePasswordWindow (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
		#endregion
	}
}
