using Foundation;

namespace CynoVex.Mac
{
	partial class FitnessConnectionWindowController
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator progressView { get; set; }

		[Outlet]
		AppKit.NSButton saveButton { get; set; }

		[Outlet]
		AppKit.NSLayoutConstraint saveButtonWidthConstraint { get; set; }

		[Outlet]
		WebKit.WebView webView { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (progressView != null) {
				progressView.Dispose();
				progressView = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose();
				cancelButton = null;
			}

			if (saveButton != null) {
				saveButton.Dispose();
				saveButton = null;
			}

			if (saveButtonWidthConstraint != null) {
				saveButtonWidthConstraint.Dispose();
				saveButtonWidthConstraint = null;
			}

			if (webView != null) {
				webView.Dispose();
				webView = null;
			}
		}
	}
}
