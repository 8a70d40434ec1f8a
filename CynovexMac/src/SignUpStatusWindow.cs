/*
 * Window class that the sign-up status nib instantiates; both constructors only forward to
 * NSWindow for native-handle or coder creation.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
    public partial class SignUpStatusWindow : NSWindow
    {
        public SignUpStatusWindow(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SignUpStatusWindow(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
