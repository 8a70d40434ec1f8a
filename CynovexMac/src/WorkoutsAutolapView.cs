/*
 * A view holding two label outlets, for auto-lap and lap completion goal, with no setup of its
 * own; both constructors call an empty Initialize.
 */
using System;

using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	[Register ("WorkoutsAutolapView")]
	public partial class WorkoutsAutolapView : NSView
    {
        [Outlet]
        NSTextField autoLapLabel { get; set; }

        [Outlet]
        NSTextField lapCompletionGoalLabel { get; set; }

        #region Constructors

        public WorkoutsAutolapView (IntPtr handle) : base (handle)
		{
            Initialize();
        }

		[Export ("initWithCoder:")]
		public WorkoutsAutolapView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize()
		{
        }

		#endregion

        /// <summary>
        /// Disposes and clears each of the two label outlets that is still set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (autoLapLabel != null)
            {
                autoLapLabel.Dispose();
                autoLapLabel = null;
            }

            if (lapCompletionGoalLabel != null)
            {
                lapCompletionGoalLabel.Dispose();
                lapCompletionGoalLabel = null;
            }
        }
	}
}
