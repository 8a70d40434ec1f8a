using System;
using Foundation;
using AppKit;
using MvvmCross.Binding.Mac.Views;

namespace CynoVex.Mac
{
    /// <summary>
    /// View registered for firmware updates; it only calls Initialize, which is empty, and defines
    /// no behaviour of its own.
    /// </summary>
    [Register ("FirmwareUpdateView")]
    public class FirmwareUpdateView : MvxView
    {
        #region Constructors

        // Called when created from unmanaged code
        public FirmwareUpdateView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public FirmwareUpdateView (NSCoder coder) : base (coder)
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
