/*
 * Styles a button with a one-point grey border, white layer background and black title. Only the
 * handle constructor applies this styling; the parameterless one leaves the default look.
 */
using System;
using Cynovex;
using MvvmCross.Platform;
using AppKit;
using Foundation;
using CoreGraphics;

namespace CynoVex.Mac
{
    [Register("CustomBackButton")]
	public class CustomBackButton : NSButton
	{
		public CustomBackButton()
		{
		}

		public CustomBackButton(IntPtr h)
			: base(h)
		{
			// The view must be layer-backed before Layer is used, because a view that is not
			// layer-backed has no layer to style.
			WantsLayer = true;
			Layer.BorderWidth = 1f;
			Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			Layer.BackgroundColor = NSColor.White.CGColor;
			this.SetButtonTitleColor(NSColor.Black);
		}
	}
}
