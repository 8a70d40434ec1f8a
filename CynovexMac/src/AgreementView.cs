/*
 * A plain NSView subclass registered under its own name so that a nib can create it; both
 * constructors call an empty Initialize.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace CynoVex.Mac
{
	[Register ("AgreementView")]
	public class AgreementView : NSView
	{
		public AgreementView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public AgreementView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize () {
		}
	}
}
