/*
 * Declares a window class that Interface Builder files can create by its registered name; both
 * constructors and AwakeFromNib only pass through to NSWindow, adding no behaviour of their own.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Cynovex.Code.ViewModels;
using Cynovex;

namespace CynoVex.Mac
{
    [Register("CloudDrivesPopUpWindow")]
    public class CloudDrivesPopUpWindow : NSWindow
    {
        #region CTORS
        public CloudDrivesPopUpWindow(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public CloudDrivesPopUpWindow (NSCoder coder) : base(coder)
        {
        }
        #endregion


        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }


    }
}
