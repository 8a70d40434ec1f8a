/*
 * A nib-backed window class with the handle and coder constructors AppKit needs; it adds no
 * behaviour, and WatchSelectWindowController uses it to type its Window.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Cynovex;
using Cynovex.Code.ViewModels;
using Cynovex.Utility.Messages;

namespace CynoVex.Mac
{
    [Register("WatchSelectWindow")]
    public class WatchSelectWindow : NSWindow
    {
        public WatchSelectWindow (IntPtr handle) : base (handle)
        {

        }

        [Export("initWithCoder:")]
        public WatchSelectWindow (Foundation.NSCoder coder) : base(coder)
        {

        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
    }
}
