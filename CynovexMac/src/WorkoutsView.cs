/*
 * Native view registered as WorkoutsView; it can be created from a handle or from a coder, and
 * both paths run the empty Initialize.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using CynoVex.Mac;

namespace CynoVex.Mac
{
    [Register("WorkoutsView")]
    public class WorkoutsView : NSView
    {
        public WorkoutsView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WorkoutsView(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
    }
}
