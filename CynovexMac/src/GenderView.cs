/*
 * Registers GenderView with the Objective-C runtime as an MvvmCross-bindable view; both native
 * constructors end in an empty Initialize.
 */
using System;
using Foundation;
using MvvmCross.Binding.Mac.Views;

namespace CynoVex.Mac
{
    [Register("GenderView")]
    public class GenderView : MvxView
    {
        public GenderView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public GenderView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
    }
}
