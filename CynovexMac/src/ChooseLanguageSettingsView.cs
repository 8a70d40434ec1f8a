using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
    /// <summary>
    /// View for the language settings screen; it adds nothing to NSView.
    /// </summary>
    [Register ("ChooseLanguageSettingsView")]
    public class ChooseLanguageSettingsView : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public ChooseLanguageSettingsView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public ChooseLanguageSettingsView (NSCoder coder) : base (coder)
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
