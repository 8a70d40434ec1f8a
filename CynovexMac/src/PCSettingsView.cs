using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
    /// <summary>
    /// View for the PC settings screen; it adds nothing to NSView.
    /// </summary>
    [Register ("PCSettingsView")]
    public class PCSettingsView : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public PCSettingsView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public PCSettingsView (NSCoder coder) : base (coder)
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
