using Foundation;

namespace CynoVex.Mac
{
	partial class HomeSplitViewController
	{
		[Outlet]
		AppKit.NSImageView batteryImageView { get; set; }

		[Outlet]
		AppKit.NSTextField batteryStatus { get; set; }

		[Outlet]
		AppKit.NSButton btnPlugImage { get; set; }

		[Outlet]
		AppKit.NSPopUpButton btnWatchesList { get; set; }

		[Outlet]
		AppKit.NSImageView imgWatch { get; set; }

		[Outlet]
		AppKit.NSTextField lblMemoryStatus { get; set; }

		[Outlet]
		AppKit.NSTextField lblUserName { get; set; }

		[Outlet]
		AppKit.NSView leftContainerView { get; set; }

		[Outlet]
		AppKit.NSImageView logoBGView { get; set; }

		[Outlet]
		AppKit.NSTableView masterTableView { get; set; }

		[Outlet]
		AppKit.NSView rightContainer { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }

		[Outlet]
		AppKit.NSButton updateFirmWareButton { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator updatesProgressIndicator { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (updatesProgressIndicator != null) {
				updatesProgressIndicator.Dispose ();
				updatesProgressIndicator = null;
			}

			if (btnPlugImage != null) {
				btnPlugImage.Dispose ();
				btnPlugImage = null;
			}

			if (batteryImageView != null) {
				batteryImageView.Dispose ();
				batteryImageView = null;
			}

			if (batteryStatus != null) {
				batteryStatus.Dispose ();
				batteryStatus = null;
			}

			if (btnWatchesList != null) {
				btnWatchesList.Dispose ();
				btnWatchesList = null;
			}

			if (imgWatch != null) {
				imgWatch.Dispose ();
				imgWatch = null;
			}

			if (lblMemoryStatus != null) {
				lblMemoryStatus.Dispose ();
				lblMemoryStatus = null;
			}

			if (lblUserName != null) {
				lblUserName.Dispose ();
				lblUserName = null;
			}

			if (leftContainerView != null) {
				leftContainerView.Dispose ();
				leftContainerView = null;
			}

			if (logoBGView != null) {
				logoBGView.Dispose ();
				logoBGView = null;
			}

			if (masterTableView != null) {
				masterTableView.Dispose ();
				masterTableView = null;
			}

			if (rightContainer != null) {
				rightContainer.Dispose ();
				rightContainer = null;
			}

			if (separatorView != null) {
				separatorView.Dispose ();
				separatorView = null;
			}

			if (updateFirmWareButton != null) {
				updateFirmWareButton.Dispose ();
				updateFirmWareButton = null;
			}
		}
	}
}
