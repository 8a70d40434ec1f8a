/*
 * A Cocoa view type registered with the Objective-C runtime under its own name, so nib or
 * storyboard archives can create it.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using MvvmCross.Binding.Mac.Views;

namespace CynoVex.Mac
{
    [Register("BirthdateView")]
    public class BirthdateView : MvxView
    {
        /// <summary>
        /// Used when the runtime wraps an existing native view instance.
        /// </summary>
        public BirthdateView(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        /// <summary>
        /// Used when the view is loaded from an archive; both constructors call Initialize.
        /// </summary>
        [Export("initWithCoder:")]
        public BirthdateView(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        void Initialize()
        {
        }
    }
}
