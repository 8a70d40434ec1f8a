/*
 * Window class for the password success nib. [Register] exposes it to Objective-C under its own
 * name, and both constructors only forward to NSWindow.
 */
using System;

using Foundation;
using AppKit;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;
using Cynovex;

namespace CynoVex.Mac
{
    [Register("PasswordSuccessWindow")]
    public class PasswordSuccessWindow : NSWindow
    {
        public PasswordSuccessWindow(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PasswordSuccessWindow(NSCoder coder) : base(coder)
        {
        }


        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
