/*
 * Registers LanguageView with the Objective-C runtime as an MvvmCross-bindable view; both native
 * constructors end in an empty Initialize.
 */
using System;
using Foundation;
using MvvmCross.Binding.Mac.Views;

namespace CynoVex.Mac
{
    [Register("LanguageView")]
    public class LanguageView : MvxView
    {
        public LanguageView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public LanguageView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
    }
}
