/*
 * MvxView subclass registered natively as DateView, built either from an existing native handle or
 * by nib unarchiving.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.Mac.Views;

namespace CynoVex.Mac
{
    [Register("DateView")]
    public class DateView : MvxView
    {
        public DateView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Called when the view is unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public DateView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

    }
}
