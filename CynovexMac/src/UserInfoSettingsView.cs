using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
    /// <summary>
    /// View for the user info settings screen; it adds nothing to NSView.
    /// </summary>
    [Register ("UserInfoSettingsView")]
    public class UserInfoSettingsView : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public UserInfoSettingsView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public UserInfoSettingsView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion
    }
}
