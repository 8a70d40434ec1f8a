// Stand-in for Xamarin.Mac AppKit: responder, view tree and the controls; they keep their state and raise the events the program listens to. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using nfloat = System.Runtime.InteropServices.NFloat;

namespace AppKit
{
    public class NSEvent : NSObject { }

    public class NSResponder : NSObject
    {
        public NSResponder() { }
        protected internal NSResponder(IntPtr handle) : base(handle) { }
        public NSResponder(NSCoder coder) : base(coder) { }
        public virtual NSResponder NextResponder { get; set; }
        public virtual void MouseDown(NSEvent theEvent) { }
        public virtual void MouseEntered(NSEvent theEvent) { }
        public virtual void MouseExited(NSEvent theEvent) { }
        public virtual void ScrollWheel(NSEvent theEvent) { NextResponder?.ScrollWheel(theEvent); }
    }

    public class NSView : NSResponder
    {
        readonly List<NSView> subviews = new List<NSView>();
        CALayer layer;
        internal NSViewController ViewController;
        internal NSWindow OwnerWindow;

        public NSView() { }
        public NSView(CGRect frameRect) { Frame = frameRect; }
        protected internal NSView(IntPtr handle) : base(handle) { }
        public NSView(NSCoder coder) : base(coder) { }

        public virtual CGRect Frame { get; set; }
        /// <summary>
        /// Bounds always follows Frame from origin 0,0, whereas AppKit lets the bounds be set apart
        /// from the frame.
        /// </summary>
        public CGRect Bounds => new CGRect(0, 0, Frame.Width, Frame.Height);
        public virtual bool Hidden { get; set; }
        public nfloat AlphaValue { get; set; } = 1;
        public bool WantsLayer { get; set; }
        /// <summary>
        /// A layer is made on first read even when WantsLayer is false, while AppKit gives null for
        /// a view that is not layer-backed.
        /// </summary>
        public CALayer Layer { get => layer ??= new CALayer(); set => layer = value; }
        public virtual nint Tag { get; set; }
        public string ToolTip { get; set; }
        public NSView Superview { get; private set; }
        public NSView[] Subviews => subviews.ToArray();
        public override NSResponder NextResponder { get => base.NextResponder ?? Superview; set => base.NextResponder = value; }

        public NSWindow Window
        {
            get
            {
                for (var v = this; v != null; v = v.Superview)
                    if (v.OwnerWindow != null)
                        return v.OwnerWindow;
                return null;
            }
        }

        public NSScrollView EnclosingScrollView
        {
            get
            {
                for (var v = Superview; v != null; v = v.Superview)
                    if (v is NSScrollView s)
                        return s;
                return null;
            }
        }

        public void AddSubview(NSView aView)
        {
            aView.RemoveFromSuperview();
            subviews.Add(aView);
            aView.Superview = this;
            if (Window?.IsVisible == true)
                NibLoader.Appearance(aView, true);
        }

        public void RemoveFromSuperview()
        {
            if (Superview == null)
                return;
            if (Window?.IsVisible == true)
                NibLoader.Appearance(this, false);
            Superview.subviews.Remove(this);
            Superview = null;
        }

        public NSObject ViewWithTag(nint aTag)
        {
            if (Tag == aTag)
                return this;
            foreach (var v in subviews)
                if (v.ViewWithTag(aTag) is NSObject found)
                    return found;
            return null;
        }

        public virtual void Layout() { }
        public virtual void DrawRect(CGRect dirtyRect) { }
        /// <summary>
        /// Tracking areas are not kept, so the pointer never raises MouseEntered or MouseExited
        /// here, unlike AppKit.
        /// </summary>
        public void AddTrackingArea(NSTrackingArea trackingArea) { }
        public void RemoveTrackingArea(NSTrackingArea trackingArea) { }
        public NSBitmapImageRep BitmapImageRepForCachingDisplayInRect(CGRect rect) => new NSBitmapImageRep();
        /// <summary>
        /// Nothing is rendered into the bitmap here, while AppKit draws the view into it.
        /// </summary>
        public void CacheDisplay(CGRect rect, NSBitmapImageRep bitmapImageRep) { }

        /// <summary>One layout pass over the tree (a display cycle).</summary>
        internal void LayoutTree()
        {
            Layout();
            (this as NSTableView)?.RealizeRows();
            foreach (var v in Subviews)
                v.LayoutTree();
            ViewController?.ViewDidLayout();
        }

        /// <summary>Hidden itself or through an ancestor.</summary>
        internal bool EffectivelyHidden
        {
            get
            {
                for (var v = this; v != null; v = v.Superview)
                    if (v.Hidden)
                        return true;
                return false;
            }
        }
    }

    public class NSText : NSView { }

    public class NSScrollView : NSView
    {
        public NSScrollView() { }
        protected internal NSScrollView(IntPtr handle) : base(handle) { }
        public NSEdgeInsets ContentInsets { get; set; }
    }

    public struct NSEdgeInsets
    {
        /// <summary>
        /// Only the bottom inset is kept and top, left and right are dropped, whereas AppKit's
        /// insets hold all four.
        /// </summary>
        public NSEdgeInsets(nfloat top, nfloat left, nfloat bottom, nfloat right) { Bottom = bottom; }
        public nfloat Bottom;
    }

    public class NSControl : NSView
    {
        string stringValue = string.Empty;

        public NSControl() { }
        protected internal NSControl(IntPtr handle) : base(handle) { }

        public virtual bool Enabled { get; set; } = true;
        public virtual string StringValue { get => stringValue; set => stringValue = value ?? string.Empty; }
        /// <summary>
        /// Only the text survives, so attributes set through this property are lost, while AppKit
        /// keeps them.
        /// </summary>
        public NSAttributedString AttributedStringValue { get => new NSAttributedString(StringValue); set => StringValue = value?.Value; }
        public NSTextAlignment Alignment { get; set; }
        public NSNumberFormatter Formatter { get; set; }
        public event EventHandler Activated;

        /// <summary>Raises Activated as a click or Return would.</summary>
        public void PerformClick(NSObject sender) => Activated?.Invoke(this, EventArgs.Empty);
    }

    public class NSTextField : NSControl
    {
        NSTextFieldCell cell;
        public NSTextField() { }
        protected internal NSTextField(IntPtr handle) : base(handle) { }

        public NSTextFieldCell Cell { get => cell ??= new NSTextFieldCell(); set => cell = value; }
        public bool Editable { get; set; } = true;
        public NSColor TextColor { get; set; }
        public NSColor BackgroundColor { get; set; }
        public event EventHandler Changed;
        public event EventHandler EditingEnded;

        /// <summary>What typing does: new text (in a combo box, the item it names or none selected), Changed, then EditingEnded.</summary>
        internal void Type(string text)
        {
            StringValue = text;
            if (this is NSComboBox combo)
                combo.SelectItem(combo.Items.FindIndex(i => i?.ToString() == text));
            Changed?.Invoke(this, EventArgs.Empty);
            EditingEnded?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum NSCellStateValue : long { Off = 0, On = 1 }

    public enum NSCellImagePosition : ulong { ImageAbove = 5 }

    public class NSButton : NSControl
    {
        NSButtonCell cell;
        public NSButton() { }
        protected internal NSButton(IntPtr handle) : base(handle) { }

        public NSButtonCell Cell { get => cell ??= new NSButtonCell { ControlView = this }; set => cell = value; }
        public virtual string Title { get; set; } = string.Empty;
        public NSCellStateValue State { get; set; }
        public NSImage Image { get; set; }
        public NSImage AlternateImage { get; set; }
        /// <summary>
        /// As with AttributedStringValue, only the text is kept, and fonts, colours and alignment
        /// of the title are dropped, unlike AppKit.
        /// </summary>
        public NSAttributedString AttributedTitle { get => new NSAttributedString(Title); set => Title = value?.Value; }
        public NSCellImagePosition ImagePosition { get; set; }
    }

    public class NSImageView : NSControl
    {
        protected internal NSImageView(IntPtr handle) : base(handle) { }
        public NSImage Image { get; set; }
    }

    public class NSLayoutConstraint : NSObject
    {
        /// <summary>
        /// Constant is only stored, because nothing here solves constraints or moves frames.
        /// </summary>
        public nfloat Constant { get; set; }
    }

    public class NSTrackingArea : NSObject
    {
        public NSTrackingArea(CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo) { }
    }

    [Flags]
    public enum NSTrackingAreaOptions : ulong { MouseEnteredAndExited = 1, ActiveInKeyWindow = 32 }

    public enum NSTextAlignment : ulong { Center = 2 }
}
