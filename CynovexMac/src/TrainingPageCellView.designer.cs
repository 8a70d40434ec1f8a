// WARNING
//
// This file has been generated automatically by Xamarin Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;

namespace CynoVex.Mac
{
	[Register ("TrainingPageCellView")]
	partial class TrainingPageCellView
	{
		[Outlet]
		public AppKit.NSTextField moduleTitle { get; private set; }

		void ReleaseDesignerOutlets ()
		{
			if (moduleTitle != null) {
				moduleTitle.Dispose ();
				moduleTitle = null;
			}
		}
	}
}
