/*
 * Makes a button cell that switches between a normal and a pressed look. On press, Highlight fills
 * the control view's layer with a fixed hex colour, whitens the title and swaps in an image whose
 * name has "1" appended. On release, it restores a black title, a clear fill and the original
 * image. DrawTitle reapplies the title colour on every draw from IsHighlighted and Enabled, and
 * DrawImage can move the image inside its frame.
 */
using System;
using CoreGraphics;
using AppKit;
using Foundation;
using Cynovex;
using MvvmCross.Platform;

namespace CynoVex.Mac
{
    [Register("CustomWorkoutButtonCell")]
	public class CustomWorkoutButtonCell : NSButtonCell
	{
		public CustomWorkoutButtonCell()
		{
		}

		public CustomWorkoutButtonCell(IntPtr h)
			: base(h)
		{
			try
			{
				SetTitleColor(NSColor.Black);
				ControlView.WantsLayer = true;
				// The normal image name is read once, at construction; if the image has no name,
				// both names stay null and Highlight never swaps images.
				normalImage = this.Image?.Name;
				if (normalImage?.Length > 0)
				{
					// For example, an image named "run" gets a highlight image named "run1".
					highlightImage = normalImage + "1";
				}

			}
			catch (Exception ex)
			{
				// Any failure is logged through the resolved ILoggerService and swallowed, so the
				// cell is still created with whatever state was set before the error.
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
			}
		}

		/// <summary>
		/// Highlight sets this flag and DrawTitle reads it, so redraws keep the white title while
		/// the button is pressed.
		/// </summary>
		public bool IsHighlighted;
		string normalImage;
		string highlightImage;

		public bool ChangeImagePosition = true;

		public override void DrawImage(NSImage image, CGRect frame, NSView controlView)
		{
			var rect = frame;
			if (ChangeImagePosition)
			{
				// For example, a frame of (10, 20, 40, 40) is drawn at (10, 3, 37, 37); Y becomes
				// 3 whatever the frame's origin is.
				rect.Y = 3f;
				rect.Width = rect.Width - 3f; //Reduce width/height by 3 will set correct image position. 
				rect.Height = rect.Height - 3f;
			}
			base.DrawImage(image, rect, controlView);
		}

		public override CGRect DrawTitle(NSAttributedString title, CGRect frame, NSView controlView)
		{
			if (IsHighlighted)
			{
				SetTitleColor(NSColor.White);
			}
			else if (!this.Enabled)
			{
				SetTitleColor(NSColor.Gray);
			}
			else
			{
				SetTitleColor(NSColor.Black);
			}
			// AttributedTitle is drawn instead of the passed title, so the colour just set takes
			// effect.
			return base.DrawTitle(AttributedTitle, frame, controlView);
		}
		public override void Highlight(bool highlight, CGRect withFrame, NSView inView)
		{
			try
			{
				if (highlight)
				{
					SetTitleColor(NSColor.White);
					IsHighlighted = true;
					ControlView.WantsLayer = true;
					ControlView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e1151b").CGColor;
					if (highlightImage?.Length > 0)
					{
						this.Image = NSImage.ImageNamed(highlightImage);
					}
				}
				else
				{
					SetTitleColor(NSColor.Black);
					IsHighlighted = false;
					ControlView.WantsLayer = true;
					ControlView.Layer.BackgroundColor = NSColor.Clear.CGColor;
					if (normalImage?.Length > 0)
					{
						this.Image = NSImage.ImageNamed(normalImage);
					}
				}

			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
			}
		}

		/// <summary>
		/// Copies the current attributed title and recolours its whole length, keeping its other
		/// attributes; an empty title gives an empty range.
		/// </summary>
		void SetTitleColor(NSColor color)
		{
			var attString = new NSMutableAttributedString(AttributedTitle);
			NSRange range = new NSRange(0, attString.Length);
			attString.AddAttribute(NSStringAttributeKey.ForegroundColor, color, range);
			AttributedTitle = attString;
		}

	}
}
