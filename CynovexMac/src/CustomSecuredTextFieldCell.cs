/*
 * Keeps the text of a secure (masked) text field vertically centred. A helper shrinks the given
 * frame to the font's height, and the draw, edit and select overrides each pass that smaller frame
 * to the base cell, so typed and drawn text line up.
 */
using System;
using System.Drawing;

using AppKit;
using Foundation;
using CoreGraphics;

namespace CynoVex.Mac
{
	[Register("CustomSecuredTextFieldCell")]
	public sealed class CustomSecuredTextFieldCell : NSSecureTextFieldCell
	{
		public CustomSecuredTextFieldCell() { }
		public CustomSecuredTextFieldCell(IntPtr h) : base(h) { }

		private CGRect adjustedFrameToVerticallyCenterText(CGRect rect)
		{
			var preferredHeight = this.Font.BoundingRectForFont.Size.Height;
			// The space the font leaves is floored, then halved for each side. A 22-point frame
			// with a 16.6-point font rounds to 17, leaves 5 and insets 2.5 top and bottom. A font
			// taller than the frame gives a negative offset, which grows the rect.
			nfloat yOffset = (nfloat)(Math.Floor(rect.Height - Math.Round(preferredHeight)) / 2.0);
			return rect.Inset(0, yOffset);
		}

		public override void EditWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, NSEvent theEvent)
		{
			base.EditWithFrame(adjustedFrameToVerticallyCenterText(aRect), inView, editor, delegateObject, theEvent);
		}

		public override void SelectWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, nint selStart, nint selLength)
		{
			base.SelectWithFrame(adjustedFrameToVerticallyCenterText(aRect), inView, editor, delegateObject, selStart, selLength);
		}

		public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
		{
			base.DrawInteriorWithFrame(adjustedFrameToVerticallyCenterText(cellFrame), inView);
		}
	}
}
