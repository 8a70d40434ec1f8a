using Foundation;

namespace CynoVex.Mac
{
	partial class WorkoutsCompareWindowController
	{
		[Outlet]
		AppKit.NSButton btnBikeToBike { get; set; }

		[Outlet]
		AppKit.NSButton btnOtherToOther { get; set; }

		[Outlet]
		AppKit.NSButton btnRunToRun { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton compareButton { get; set; }

		[Outlet]
		AppKit.NSTableView leftTableView { get; set; }

		[Outlet]
		AppKit.NSView radioButtonsBackgroundview { get; set; }

		[Outlet]
		AppKit.NSTableView rightTableView { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }

		[Outlet]
		AppKit.NSTextField titleLable { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (cancelButton != null) {
				cancelButton.Dispose();
				cancelButton = null;
			}

			if (compareButton != null) {
				compareButton.Dispose();
				compareButton = null;
			}

			if (leftTableView != null) {
				leftTableView.Dispose();
				leftTableView = null;
			}

			if (btnRunToRun != null) {
				btnRunToRun.Dispose();
				btnRunToRun = null;
			}

			if (btnBikeToBike != null) {
				btnBikeToBike.Dispose();
				btnBikeToBike = null;
			}

			if (btnOtherToOther != null) {
				btnOtherToOther.Dispose();
				btnOtherToOther = null;
			}

			if (radioButtonsBackgroundview != null) {
				radioButtonsBackgroundview.Dispose();
				radioButtonsBackgroundview = null;
			}

			if (rightTableView != null) {
				rightTableView.Dispose();
				rightTableView = null;
			}

			if (separatorView != null) {
				separatorView.Dispose();
				separatorView = null;
			}

			if (titleLable != null) {
				titleLable.Dispose();
				titleLable = null;
			}
		}
	}
}
