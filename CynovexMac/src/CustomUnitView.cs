/*
 * MvxView subclass registered with the Objective-C runtime as CustomUnitView; its two constructors
 * wrap an existing native handle or unarchive from a nib.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.Mac.Views;

namespace CynoVex.Mac
{
    [Register("CustomUnitView")]
    public class CustomUnitView : MvxView
    {
        public CustomUnitView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CustomUnitView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

    }
}
