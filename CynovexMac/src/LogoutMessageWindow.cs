/*
 * A native window class that forwards its handle and coder constructors and AwakeFromNib to
 * NSWindow and adds no behavior of its own.
 */
using System;
using Foundation;
using AppKit;
using Cynovex;
using Cynovex.Code.ViewModels;
using CynoVex.Mac;
using MvvmCross.Platform;



namespace CynoVex.Mac
{
    public partial class LogoutMessageWindow : NSWindow
    {
        public LogoutMessageWindow(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// This export lets the window be created from the archived nib.
        /// </summary>
        [Export("initWithCoder:")]
        public LogoutMessageWindow(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
