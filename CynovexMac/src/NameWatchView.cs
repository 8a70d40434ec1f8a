/*
 * NSView subclass registered as NameWatchView for nib loading; both native constructors call
 * Initialize, which is empty.
 */
using System;
using AppKit;
using Foundation;

namespace CynoVex.Mac
{
    [Register("NameWatchView")]
    public class NameWatchView : NSView
    {
        public NameWatchView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public NameWatchView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            
        }
    }
}
