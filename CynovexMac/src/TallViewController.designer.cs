// WARNING
//
// This file has been generated automatically by Xamarin Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;

namespace CynoVex.Mac
{
	partial class TallViewController
	{
		[Outlet]
		AppKit.NSView _bgView { get; set; }

		[Outlet]
		AppKit.NSButton _btnImperial { get; set; }

		[Outlet]
		AppKit.NSButton _btnMetric { get; set; }

		[Outlet]
		AppKit.NSButton btnBack { get; set; }

		[Outlet]
		AppKit.NSButton btnNext { get; set; }

		[Outlet]
		AppKit.NSButton infoButton { get; set; }

		[Outlet]
		CynoVex.Mac.LaunchSetupTitleView launchSetupTitleView { get; set; }

		[Outlet]
		AppKit.NSTextField lblFt { get; set; }

		[Outlet]
		AppKit.NSTextField lblHeading { get; set; }

		[Outlet]
		AppKit.NSTextField lblIn { get; set; }

		[Outlet]
		AppKit.NSView progressIndicator { get; set; }

		[Outlet]
		AppKit.NSTextField txtHeight { get; set; }

		[Outlet]
		AppKit.NSTextField txtHeightDecimal { get; set; }

		[Action ("btnImperialSelected:")]
		partial void btnImperialSelected (Foundation.NSObject sender);

		[Action ("btnMetricSelected:")]
		partial void btnMetricSelected (Foundation.NSObject sender);
		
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

			if (_btnImperial != null) {
				_btnImperial.Dispose ();
				_btnImperial = null;
			}

			if (_btnMetric != null) {
				_btnMetric.Dispose ();
				_btnMetric = null;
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

			if (lblFt != null) {
				lblFt.Dispose ();
				lblFt = null;
			}

			if (lblHeading != null) {
				lblHeading.Dispose ();
				lblHeading = null;
			}

			if (lblIn != null) {
				lblIn.Dispose ();
				lblIn = null;
			}

			if (progressIndicator != null) {
				progressIndicator.Dispose ();
				progressIndicator = null;
			}

			if (txtHeight != null) {
				txtHeight.Dispose ();
				txtHeight = null;
			}

			if (txtHeightDecimal != null) {
				txtHeightDecimal.Dispose ();
				txtHeightDecimal = null;
			}
		}
	}
}
