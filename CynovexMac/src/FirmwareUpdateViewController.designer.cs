using System.CodeDom.Compiler;
using Foundation;

namespace CynoVex.Mac
{
	partial class FirmwareUpdateViewController
	{
		[Outlet]
		AppKit.NSView bgView { get; set; }

		[Outlet]
		AppKit.NSButton btnNext { get; set; }


		[Outlet]
		AppKit.NSImageView FirmwareUpdateImg { get; set; }

		[Outlet]
		LaunchSetupTitleView launchSetupTitleView { get; set; }

		[Outlet]
		AppKit.NSTextField lblHeading { get; set; }

		[Outlet]
		AppKit.NSTextField lblTimeEstimation { get; set; }

		[Outlet]
		AppKit.NSView progressindicator { get; set; }

		[Outlet]
		AppKit.NSImageView successImage { get; set; }

		[Outlet]
		AppKit.NSView titleBgView { get; set; }

		[Outlet]
		AppKit.NSTextField unplug_watchLabel { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (bgView != null) {
				bgView.Dispose ();
				bgView = null;
			}

			if (btnNext != null) {
				btnNext.Dispose ();
				btnNext = null;
			}

			if (FirmwareUpdateImg != null) {
				FirmwareUpdateImg.Dispose ();
				FirmwareUpdateImg = null;
			}

			if (launchSetupTitleView != null) {
				launchSetupTitleView.Dispose ();
				launchSetupTitleView = null;
			}

			if (lblHeading != null) {
				lblHeading.Dispose ();
				lblHeading = null;
			}

			if (progressindicator != null) {
				progressindicator.Dispose ();
				progressindicator = null;
			}

			if (successImage != null) {
				successImage.Dispose ();
				successImage = null;
			}

			if (titleBgView != null) {
				titleBgView.Dispose ();
				titleBgView = null;
			}

			if (unplug_watchLabel != null) {
				unplug_watchLabel.Dispose ();
				unplug_watchLabel = null;
			}

			if (lblTimeEstimation != null) {
				lblTimeEstimation.Dispose ();
				lblTimeEstimation = null;
			}
		}
	}
}
