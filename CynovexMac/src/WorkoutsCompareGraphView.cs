using System;

using Foundation;
using AppKit;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Cynovex;


namespace CynoVex.Mac
{
    /// <summary>
    /// View registered for the comparison graph; as shown it adds nothing to NSView.
    /// </summary>
    [Register("WorkoutsCompareGraphView")]
    public class WorkoutsCompareGraphView : NSView
    {
		#region Constructors

		// Called when created from unmanaged code
		public WorkoutsCompareGraphView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public WorkoutsCompareGraphView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
        }

		#endregion


        private void ReleaseDesignerOutlets()
        {
            
        }
	}
}
