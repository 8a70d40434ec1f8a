using Foundation;

namespace CynoVex.Mac
{
	[Register ("ThirdPartySitesViewController")]
	partial class ThirdPartySitesViewController
	{
		[Outlet]
		AppKit.NSButton backButton { get; set; }

		[Outlet]
		AppKit.NSTableView tableView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (tableView != null) {
				tableView.Dispose ();
				tableView = null;
			}

			if (backButton != null) {
				backButton.Dispose ();
				backButton = null;
			}
		}
	}
}
