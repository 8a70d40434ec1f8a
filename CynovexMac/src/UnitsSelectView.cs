/*
 * A bindable AppKit view whose two native constructors, one wrapping an existing handle and one
 * for nib unarchiving, both end in an empty Initialize hook.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.Mac.Views;
using Cynovex;

namespace CynoVex.Mac
{
    [Register("UnitsSelectView")]
    public class UnitsSelectView : MvxView
    {
        public UnitsSelectView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export("initWithCoder:")]
        public UnitsSelectView (NSCoder coder) : base(coder)
        {
            Initialize ();
        }
      
        void Initialize ()
        {
        }
    }
}
