namespace CynoVex.Mac
{
	using System.CodeDom.Compiler;
	using Foundation;

	partial class TimeViewController
	{
		[Outlet]
		AppKit.NSView _bgView { get; set; }

		[Outlet]
		AppKit.NSButton _btn12h { get; set; }

		[Outlet]
		AppKit.NSButton _btn24h { get; set; }

		[Outlet]
		AppKit.NSButton _btnHourDropDown { get; set; }

		[Outlet]
		AppKit.NSButton _btnMeridianDropDown { get; set; }

		[Outlet]
		AppKit.NSButton _btnMinDropDown { get; set; }

		[Outlet]
		AppKit.NSButton _btnSecDropDown { get; set; }

		[Outlet]
		AppKit.NSTableView _tbleHourDropDown { get; set; }

		[Outlet]
		AppKit.NSTableView _tbleMeridianDropDown { get; set; }

		[Outlet]
		AppKit.NSTableView _tbleMinDropDown { get; set; }

		[Outlet]
		AppKit.NSTableView _tbleSecDropDown { get; set; }

		[Outlet]
		AppKit.NSButton btnBack { get; set; }

		[Outlet]
		AppKit.NSButton btnNext { get; set; }

		[Outlet]
		LaunchSetupTitleView launchSetupTitleView { get; set; }

		[Outlet]
		AppKit.NSTextField lblHeading { get; set; }

		[Outlet]
		AppKit.NSView progressIndicator { get; set; }

		[Action ("btn12hSelected:")]
		partial void btn12hSelected (Foundation.NSObject sender);

		[Action ("btn24hSelected:")]
		partial void btn24hSelected (Foundation.NSObject sender);

		[Action ("btnHourDropDownClicked:")]
		partial void btnHourDropDownClicked (Foundation.NSObject sender);

		[Action ("btnMeridianDropDownClicked:")]
		partial void btnMeridianDropDownClicked (Foundation.NSObject sender);

		[Action ("btnMinuteDropDownClicked:")]
		partial void btnMinuteDropDownClicked (Foundation.NSObject sender);

		[Action ("btnSecondDropDownClicked:")]
		partial void btnSecondDropDownClicked (Foundation.NSObject sender);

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

			if (_btn12h != null) {
				_btn12h.Dispose ();
				_btn12h = null;
			}

			if (_btn24h != null) {
				_btn24h.Dispose ();
				_btn24h = null;
			}

			if (_btnHourDropDown != null) {
				_btnHourDropDown.Dispose ();
				_btnHourDropDown = null;
			}

			if (_btnMeridianDropDown != null) {
				_btnMeridianDropDown.Dispose ();
				_btnMeridianDropDown = null;
			}

			if (_btnMinDropDown != null) {
				_btnMinDropDown.Dispose ();
				_btnMinDropDown = null;
			}

			if (_btnSecDropDown != null) {
				_btnSecDropDown.Dispose ();
				_btnSecDropDown = null;
			}

			if (_tbleHourDropDown != null) {
				_tbleHourDropDown.Dispose ();
				_tbleHourDropDown = null;
			}

			if (_tbleMeridianDropDown != null) {
				_tbleMeridianDropDown.Dispose ();
				_tbleMeridianDropDown = null;
			}

			if (_tbleMinDropDown != null) {
				_tbleMinDropDown.Dispose ();
				_tbleMinDropDown = null;
			}

			if (_tbleSecDropDown != null) {
				_tbleSecDropDown.Dispose ();
				_tbleSecDropDown = null;
			}

			if (btnBack != null) {
				btnBack.Dispose ();
				btnBack = null;
			}

			if (btnNext != null) {
				btnNext.Dispose ();
				btnNext = null;
			}

			if (lblHeading != null) {
				lblHeading.Dispose ();
				lblHeading = null;
			}

			if (progressIndicator != null) {
				progressIndicator.Dispose ();
				progressIndicator = null;
			}
		}
	}
}
