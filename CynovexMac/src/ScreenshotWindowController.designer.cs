using Foundation;

namespace CynoVex.Mac
{
	[Register ("ScreenshotWindowController")]
	partial class ScreenshotWindowController
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton facebookButton { get; set; }

		[Outlet]
		AppKit.NSButton InstagramButton { get; set; }

		[Outlet]
		AppKit.NSImageView screenshotImage { get; set; }

		[Outlet]
		AppKit.NSImageView screenShotImageView { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }

		[Outlet]
		AppKit.NSTextField shareText { get; set; }

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }

		[Outlet]
		AppKit.NSButton TwitterButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (facebookButton != null) {
				facebookButton.Dispose ();
				facebookButton = null;
			}

			if (InstagramButton != null) {
				InstagramButton.Dispose ();
				InstagramButton = null;
			}

			if (screenshotImage != null) {
				screenshotImage.Dispose ();
				screenshotImage = null;
			}

			if (screenShotImageView != null) {
				screenShotImageView.Dispose ();
				screenShotImageView = null;
			}

			if (separatorView != null) {
				separatorView.Dispose ();
				separatorView = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (TwitterButton != null) {
				TwitterButton.Dispose ();
				TwitterButton = null;
			}

			if (shareText != null) {
				shareText.Dispose ();
				shareText = null;
			}
		}
	}
}
