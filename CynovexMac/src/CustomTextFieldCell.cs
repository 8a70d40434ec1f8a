/*
 * Vertically centres a plain text field cell's text the same way as the secure cell. Each draw,
 * edit and select override hands the base cell a frame inset above and below by half the space the
 * font does not fill.
 */
using System;
using System.Drawing;

using Foundation;
using AppKit;
using CoreGraphics;

namespace CynoVex.Mac
{
	[Register("CustomTextFieldCell")]
	public sealed class CustomTextFieldCell : NSTextFieldCell
	{
		public CustomTextFieldCell() { }
		public CustomTextFieldCell(IntPtr h) : base(h) { }

		public override void AwakeFromNib()
		{
		}

		private CGRect adjustedFrameToVerticallyCenterText(CGRect rect)
		{
			var preferredHeight = this.Font.BoundingRectForFont.Size.Height;
			// For example, a 30-point frame with a 14.3-point font rounds to 14, leaves 16 and
			// insets 8 on each side, leaving a rect 14 points high.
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
