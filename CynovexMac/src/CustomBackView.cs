/*
 * A back button and its cell that draw themselves in a fixed grey with a white title. When the nib
 * creates CustomBackView, it sets up its layer, icon, title and colours, then widens its frame to
 * fit the title. CustomBackViewCell overrides highlighting so that a pressed button keeps the same
 * grey and white look. It also shifts and shrinks the icon frame before drawing it.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Cynovex;
using System.Drawing;
using MvvmCross.Platform;

namespace CynoVex.Mac
{
    [Foundation.Register("CustomBackView")]
    public class CustomBackView : NSButton
    {
        public CustomBackView()
        {
        }

        /// <summary>
        /// The handle constructor is the one the nib uses, so all of the styling sits here. The
        /// parameterless constructor does no styling.
        /// </summary>
        public CustomBackView(IntPtr h) : base(h)
        {
            WantsLayer = true;
            Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            Image = NSImage.ImageNamed("backIcon");
            AlternateImage = NSImage.ImageNamed("backIcon");
            // Setting Title here fixes the text that AttributedTitle measures a few lines below.
            Title = AppResources.Back;
            ImagePosition = NSCellImagePosition.ImageAbove;
            Alignment = NSTextAlignment.Center;
            Cell.ImageScale = NSImageScale.ProportionallyDown;
            Mac_Utility.SetButtonTitleColor(this, NSColor.White);

            // The width becomes the title's width plus 10; for example, a title 42 points wide
            // gives a 52-point frame. The position and height are kept.
            CGSize size = AttributedTitle.Size;
            Frame = new CGRect(Frame.X, Frame.Y, size.Width + 10, Frame.Height);
        }
    }

    [Register("CustomBackViewCell")]
    public class CustomBackViewCell : NSButtonCell
    {
        public CustomBackViewCell()
        {
        }

        public CustomBackViewCell(IntPtr h) : base(h)
        {
        }

        /// <summary>
        /// The base method is not called. Instead, both the highlighted and the unhighlighted state
        /// reapply the white title and the grey layer, so pressing the button does not change its
        /// look.
        /// </summary>
        public override void Highlight(bool highlight, CGRect withFrame, NSView inView)
        {
            try
            {
                SetTitleColor(NSColor.White);
                ControlView.WantsLayer = true;
                ControlView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            }
            catch (Exception exc)
            {
                // A failure is only logged, through the ILoggerService resolved from Mvx.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + exc.StackTrace + exc);
            }
        }

        public override void DrawImage(NSImage image, CGRect frame, NSView controlView)
        {
            CGRect contentFrame = frame;
            // The image frame's Y is fixed at 5 whatever frame is passed in, and its width and
            // height each lose 3 points.
            contentFrame.Y = 5;
            contentFrame.Width = contentFrame.Width - 3;
            contentFrame.Height = contentFrame.Height - 3;
            base.DrawImage(image, contentFrame, controlView);
        }

        private void SetTitleColor(NSColor color)
        {
            // Copies the current attributed title and sets the foreground colour over its full
            // length, from 0 to Length. Other attributes, such as the font, are kept.
            var attrTitle = new NSMutableAttributedString(AttributedTitle);
            var extent = new NSRange(0, attrTitle.Length);
            attrTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, color, extent);
            AttributedTitle = attrTitle;
        }
    }
}
