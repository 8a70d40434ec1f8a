/*
 * A native-registered view for the watch settings screen; both constructors call an empty
 * Initialize hook.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
    [Register("WatchSettingsDynamicView")]
    public class WatchSettingsDynamicView : NSView
    {
        public WatchSettingsDynamicView(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public WatchSettingsDynamicView(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        private void Initialize()
        {
        }
    }
}
