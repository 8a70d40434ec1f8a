/*
 * Window class that the PIN verification nib instantiates; both constructors only forward to
 * NSWindow for native-handle or coder creation.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
    public partial class PINVerificationWindow : NSWindow
    {
        public PINVerificationWindow(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PINVerificationWindow(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
