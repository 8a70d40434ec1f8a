/*
 * A native-registered view whose constructors, by handle and from a coder, both call an Initialize
 * hook that does nothing.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
    [Register("TrainingPageView")]
    public class TrainingPageView : NSView
    {
        public TrainingPageView(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public TrainingPageView(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        private void Initialize()
        {
        }
    }
}
