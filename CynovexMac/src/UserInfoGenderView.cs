/*
 * A native-registered view for the gender screen; both constructors call an empty Initialize, and
 * it has no outlets to release.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
    [Register("UserInfoGenderView")]
    public class UserInfoGenderView : NSView
    {
        public UserInfoGenderView(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public UserInfoGenderView(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        private void Initialize()
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
