using System.CodeDom.Compiler;
using Foundation;

namespace CynoVex.Mac
{
	partial class GenderViewController
	{
		[Outlet]
		AppKit.NSView _bgView { get; set; }

		[Outlet]
		AppKit.NSButton _btnFemale { get; set; }

		[Outlet]
		AppKit.NSButton _btnMale { get; set; }

		[Outlet]
		AppKit.NSButton btnBack { get; set; }

		[Outlet]
		AppKit.NSButton btnNext { get; set; }

		[Outlet]
		AppKit.NSButton infoButton { get; set; }

		[Outlet]
		LaunchSetupTitleView launchSetupTitleView { get; set; }

		[Outlet]
		AppKit.NSTextField lblHeading { get; set; }

		[Outlet]
		AppKit.NSImageView logoBgView { get; set; }

		[Outlet]
		AppKit.NSView progressIndicator { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (launchSetupTitleView != null) {
				launchSetupTitleView.Dispose ();
				launchSetupTitleView = null;
			}
						
			if (_bgView != null) {
				_bgView.Dispose ();
				_bgView = null;
			}

			if (_btnFemale != null) {
				_btnFemale.Dispose ();
				_btnFemale = null;
			}

			if (_btnMale != null) {
				_btnMale.Dispose ();
				_btnMale = null;
			}

			if (btnBack != null) {
				btnBack.Dispose ();
				btnBack = null;
			}

			if (btnNext != null) {
				btnNext.Dispose ();
				btnNext = null;
			}

			if (infoButton != null) {
				infoButton.Dispose ();
				infoButton = null;
			}

			if (lblHeading != null) {
				lblHeading.Dispose ();
				lblHeading = null;
			}

			if (logoBgView != null) {
				logoBgView.Dispose ();
				logoBgView = null;
			}

			if (progressIndicator != null) {
				progressIndicator.Dispose ();
				progressIndicator = null;
			}
		}
	}
}
