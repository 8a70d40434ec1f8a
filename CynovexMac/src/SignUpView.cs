/*
 * An empty view class registered under the name SignUpView, so that a nib can create it by name;
 * both constructors call an empty Initialize.
 */
using System;

using Foundation;
using AppKit;
using System.Timers;
using Cynovex;
using Cynovex.DataAccessLayer;
using MvvmCross.Platform.Core;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
    [Register("SignUpView")]
    public class SignUpView : NSView
    {
        public SignUpView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public SignUpView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
    }
}
