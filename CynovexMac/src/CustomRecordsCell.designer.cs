using Foundation;

namespace CynoVex.Mac
{
	partial class CustomRecordsCell
	{
		[Outlet]
		AppKit.NSTextField dateLabel { get; set; }

		[Outlet]
		AppKit.NSTextField distanceLabel { get; set; }

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (distanceLabel != null) {
				distanceLabel.Dispose ();
				distanceLabel = null;
			}

			if (dateLabel != null) {
				dateLabel.Dispose ();
				dateLabel = null;
			}
		}
	}
}
