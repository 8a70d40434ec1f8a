// Stand-in for Xamarin.Mac AppKit: cells, colours, images, fonts and paragraph styles (values only, nothing drawn).
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using nfloat = System.Runtime.InteropServices.NFloat;

namespace AppKit
{
    public class NSCell : NSObject
    {
        public NSCell() { }
        protected internal NSCell(IntPtr handle) : base(handle) { }
        public NSView ControlView { get; set; }
        public bool Enabled { get; set; } = true;
        public NSFont Font { get; set; }
        public NSImage Image { get; set; }
        public string PlaceholderString { get; set; }
        public virtual void DrawInteriorWithFrame(CGRect cellFrame, NSView inView) { }
        public virtual void EditWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, NSEvent theEvent) { }
        public virtual void SelectWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, nint selStart, nint selLength) { }
    }

    public class NSTextFieldCell : NSCell
    {
        public NSTextFieldCell() { }
        protected internal NSTextFieldCell(IntPtr handle) : base(handle) { }
    }

    public class NSSecureTextFieldCell : NSTextFieldCell
    {
        public NSSecureTextFieldCell() { }
        protected internal NSSecureTextFieldCell(IntPtr handle) : base(handle) { }
    }

    public enum NSImageScale : ulong { ProportionallyDown = 0, ProportionallyUpOrDown = 3 }

    public class NSButtonCell : NSCell
    {
        public NSButtonCell() { }
        protected internal NSButtonCell(IntPtr handle) : base(handle) { }
        public NSAttributedString AttributedTitle
        {
            get => (ControlView as NSButton)?.AttributedTitle ?? new NSAttributedString(string.Empty);
            set { if (ControlView is NSButton b) b.AttributedTitle = value; }
        }
        public NSImageScale ImageScale { get; set; }
        public virtual void DrawImage(NSImage image, CGRect frame, NSView controlView) { }
        public virtual CGRect DrawTitle(NSAttributedString title, CGRect frame, NSView controlView) => frame;
        public virtual void Highlight(bool flag, CGRect withFrame, NSView inView) { }
    }

    public class NSColor : NSObject
    {
        /// <summary>
        /// Every colour here is a new, empty NSColor. The RGBA components are dropped, and the
        /// named colours are neither distinct nor shared, unlike AppKit, whose colours hold their
        /// components.
        /// </summary>
        public static NSColor FromDeviceRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor();
        public static NSColor White => new NSColor();
        public static NSColor Black => new NSColor();
        public static NSColor Gray => new NSColor();
        public static NSColor LightGray => new NSColor();
        public static NSColor Blue => new NSColor();
        public static NSColor Red => new NSColor();
        public static NSColor Clear => new NSColor();
        public static NSColor ControlHighlight => new NSColor();
        public CGColor CGColor => new CGColor();
    }

    public enum NSBitmapImageFileType : ulong { Png = 4 }

    public class NSBitmapImageRep : NSObject
    {
        /// <summary>
        /// Returns empty data for any image, whereas AppKit encodes the bitmap in the requested
        /// format.
        /// </summary>
        public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType storageType, NSDictionary properties) => NSData.FromArray(Array.Empty<byte>());
    }

    public class NSImage : NSObject
    {
        public NSImage() { }
        public NSImage(NSData data) { }
        public string Name { get; set; }
        /// <summary>
        /// This is never null here, because any name gives a new image carrying that name, while
        /// AppKit gives null for a name with no image.
        /// </summary>
        public static NSImage ImageNamed(string name) => new NSImage { Name = name };
        public override string ToString() => Name ?? "image";
    }

    public class NSFont : NSObject
    {
        public nfloat PointSize { get; private set; }
        public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont { PointSize = fontSize };
        public static NSFont BoldSystemFontOfSize(nfloat fontSize) => new NSFont { PointSize = fontSize };
        public CGRect BoundingRectForFont => new CGRect(0, 0, PointSize, PointSize * 1.2f);
    }

    public class NSMutableParagraphStyle : NSObject
    {
        public NSTextAlignment Alignment { get; set; }
    }

    public static class NSStringAttributeKey
    {
        public static NSString Font { get; } = new NSString("NSFont");
        public static NSString ForegroundColor { get; } = new NSString("NSColor");
        public static NSString ParagraphStyle { get; } = new NSString("NSParagraphStyle");
    }
}

namespace Foundation
{
    public struct NSRange
    {
        public NSRange(nint start, nint len) { }
    }

    public class NSAttributedString : NSObject
    {
        public NSAttributedString(string str) { Value = str ?? string.Empty; }
        public string Value { get; protected set; }
        public nint Length => Value.Length;
        /// <summary>
        /// The width is a fixed 7 per character and the height is 17, rather than measured from
        /// fonts and attributes as in AppKit.
        /// </summary>
        public CoreGraphics.CGSize Size => new CoreGraphics.CGSize(Value.Length * 7, 17);
        public override string ToString() => Value;
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString(string str) : base(str) { }
        public NSMutableAttributedString(NSAttributedString other) : base(other?.Value) { }
        /// <summary>
        /// Attributes are ignored here, so only the plain text is kept, while AppKit stores them
        /// over the range.
        /// </summary>
        public void AddAttribute(NSString attributeName, NSObject value, NSRange range) { }
        public void Append(NSAttributedString attrString) { Value += attrString?.Value; }
        public void SetAlignment(AppKit.NSTextAlignment alignment, NSRange range) { }
    }
}
