/*
 * Window class registered with the Objective-C runtime. The forgot-password controller loads it
 * from the nib of the same name and casts its Window to it, and it keeps no state of its own.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace CynoVex.Mac
{
	[Register("ForgotPasswordWindow")]
	public class ForgotPasswordWindow : NSWindow
	{
		#region Constructors
        public ForgotPasswordWindow (IntPtr handle) : base (handle)
		{
		}

        [Export ("initWithCoder:")]
        public ForgotPasswordWindow (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
		#endregion

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
