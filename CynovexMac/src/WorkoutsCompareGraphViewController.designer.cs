using Foundation;

namespace CynoVex.Mac
{
	[Register ("WorkoutsCompareGraphViewController")]
	partial class WorkoutsCompareGraphViewController
	{
		[Outlet]
		AppKit.NSButton _btnXaxisDropDown { get; set; }

		[Outlet]
		AppKit.NSButton _btnYaxisDropDown { get; set; }

		[Outlet]
		AppKit.NSTableView _tbleXaxisDropDown { get; set; }

		[Outlet]
		AppKit.NSTableView _tbleYaxisDropDown { get; set; }

		[Outlet]
		AppKit.NSButton backButton { get; set; }

		[Outlet]
		AppKit.NSView caloriesSeparator { get; set; }

		[Outlet]
		AppKit.NSView caloriesSeparator1 { get; set; }

		[Outlet]
		AppKit.NSTextField caloriesTitleLabel { get; set; }

		[Outlet]
		AppKit.NSView customTitleView { get; set; }

		[Outlet]
		AppKit.NSView distanceSeparator { get; set; }

		[Outlet]
		AppKit.NSView distanceSeparator1 { get; set; }

		[Outlet]
		AppKit.NSTextField distanceTitleLabel { get; set; }

		[Outlet]
		AppKit.NSView durationSeparator { get; set; }

		[Outlet]
		AppKit.NSView durationSeparator1 { get; set; }

		[Outlet]
		AppKit.NSTextField durationTitleLabel { get; set; }

		[Outlet]
		AppKit.NSView graphsView { get; set; }

		[Outlet]
		AppKit.NSTextField noGraphDataLabel { get; set; }

		[Outlet]
		AppKit.NSTextField workout1CaloriesTitleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField workout1CaloriesValue { get; set; }

		[Outlet]
		AppKit.NSTextField workout1DateValue { get; set; }

		[Outlet]
		AppKit.NSTextField workout1DistanceValue { get; set; }

		[Outlet]
		AppKit.NSTextField workout1DurationTitleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField workout1DurationValue { get; set; }

		[Outlet]
		AppKit.NSImageView workout1ImageView { get; set; }

		[Outlet]
		AppKit.NSTextField workout1TimeLabel { get; set; }

		[Outlet]
		AppKit.NSView workout1TimeSeparator { get; set; }

		[Outlet]
		AppKit.NSView workout1TimeSeparator1 { get; set; }

		[Outlet]
		AppKit.NSTextField workout1TimeValue { get; set; }

		[Outlet]
		AppKit.NSTextField workout1TitleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField workout2CaloriesTitleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField workout2CaloriesValue { get; set; }

		[Outlet]
		AppKit.NSTextField workout2DateValue { get; set; }

		[Outlet]
		AppKit.NSTextField workout2DistanceValue { get; set; }

		[Outlet]
		AppKit.NSTextField workout2DurationTitleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField workout2DurationValue { get; set; }

		[Outlet]
		AppKit.NSImageView workout2IMageView { get; set; }

		[Outlet]
		AppKit.NSView workout2Separator { get; set; }

		[Outlet]
		AppKit.NSView workout2Separator1 { get; set; }

		[Outlet]
		AppKit.NSTextField workout2TimeLabel { get; set; }

		[Outlet]
		AppKit.NSTextField workout2TimeValue { get; set; }

		[Outlet]
		AppKit.NSTextField workout2TitleLabel { get; set; }

		[Action ("btnXaxisDropDownClicked:")]
		partial void btnXaxisDropDownClicked (Foundation.NSObject sender);

		[Action ("btnYaxisDropDownClicked:")]
		partial void btnYaxisDropDownClicked (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (_btnXaxisDropDown != null) {
				_btnXaxisDropDown.Dispose ();
				_btnXaxisDropDown = null;
			}

			if (_btnYaxisDropDown != null) {
				_btnYaxisDropDown.Dispose ();
				_btnYaxisDropDown = null;
			}

			if (_tbleXaxisDropDown != null) {
				_tbleXaxisDropDown.Dispose ();
				_tbleXaxisDropDown = null;
			}

			if (_tbleYaxisDropDown != null) {
				_tbleYaxisDropDown.Dispose ();
				_tbleYaxisDropDown = null;
			}

			if (backButton != null) {
				backButton.Dispose ();
				backButton = null;
			}

			if (caloriesSeparator != null) {
				caloriesSeparator.Dispose ();
				caloriesSeparator = null;
			}

			if (caloriesSeparator1 != null) {
				caloriesSeparator1.Dispose ();
				caloriesSeparator1 = null;
			}

			if (caloriesTitleLabel != null) {
				caloriesTitleLabel.Dispose ();
				caloriesTitleLabel = null;
			}

			if (customTitleView != null) {
				customTitleView.Dispose ();
				customTitleView = null;
			}

			if (distanceSeparator != null) {
				distanceSeparator.Dispose ();
				distanceSeparator = null;
			}

			if (distanceSeparator1 != null) {
				distanceSeparator1.Dispose ();
				distanceSeparator1 = null;
			}

			if (distanceTitleLabel != null) {
				distanceTitleLabel.Dispose ();
				distanceTitleLabel = null;
			}

			if (durationSeparator != null) {
				durationSeparator.Dispose ();
				durationSeparator = null;
			}

			if (durationSeparator1 != null) {
				durationSeparator1.Dispose ();
				durationSeparator1 = null;
			}

			if (durationTitleLabel != null) {
				durationTitleLabel.Dispose ();
				durationTitleLabel = null;
			}

			if (graphsView != null) {
				graphsView.Dispose ();
				graphsView = null;
			}

			if (noGraphDataLabel != null) {
				noGraphDataLabel.Dispose ();
				noGraphDataLabel = null;
			}

			if (workout1CaloriesTitleLabel != null) {
				workout1CaloriesTitleLabel.Dispose ();
				workout1CaloriesTitleLabel = null;
			}

			if (workout1CaloriesValue != null) {
				workout1CaloriesValue.Dispose ();
				workout1CaloriesValue = null;
			}

			if (workout1DateValue != null) {
				workout1DateValue.Dispose ();
				workout1DateValue = null;
			}

			if (workout1DistanceValue != null) {
				workout1DistanceValue.Dispose ();
				workout1DistanceValue = null;
			}

			if (workout1DurationTitleLabel != null) {
				workout1DurationTitleLabel.Dispose ();
				workout1DurationTitleLabel = null;
			}

			if (workout1DurationValue != null) {
				workout1DurationValue.Dispose ();
				workout1DurationValue = null;
			}

			if (workout1ImageView != null) {
				workout1ImageView.Dispose ();
				workout1ImageView = null;
			}

			if (workout1TimeLabel != null) {
				workout1TimeLabel.Dispose ();
				workout1TimeLabel = null;
			}

			if (workout1TimeSeparator != null) {
				workout1TimeSeparator.Dispose ();
				workout1TimeSeparator = null;
			}

			if (workout1TimeSeparator1 != null) {
				workout1TimeSeparator1.Dispose ();
				workout1TimeSeparator1 = null;
			}

			if (workout1TimeValue != null) {
				workout1TimeValue.Dispose ();
				workout1TimeValue = null;
			}

			if (workout1TitleLabel != null) {
				workout1TitleLabel.Dispose ();
				workout1TitleLabel = null;
			}

			if (workout2CaloriesTitleLabel != null) {
				workout2CaloriesTitleLabel.Dispose ();
				workout2CaloriesTitleLabel = null;
			}

			if (workout2CaloriesValue != null) {
				workout2CaloriesValue.Dispose ();
				workout2CaloriesValue = null;
			}

			if (workout2DateValue != null) {
				workout2DateValue.Dispose ();
				workout2DateValue = null;
			}

			if (workout2DistanceValue != null) {
				workout2DistanceValue.Dispose ();
				workout2DistanceValue = null;
			}

			if (workout2DurationTitleLabel != null) {
				workout2DurationTitleLabel.Dispose ();
				workout2DurationTitleLabel = null;
			}

			if (workout2DurationValue != null) {
				workout2DurationValue.Dispose ();
				workout2DurationValue = null;
			}

			if (workout2IMageView != null) {
				workout2IMageView.Dispose ();
				workout2IMageView = null;
			}

			if (workout2Separator != null) {
				workout2Separator.Dispose ();
				workout2Separator = null;
			}

			if (workout2Separator1 != null) {
				workout2Separator1.Dispose ();
				workout2Separator1 = null;
			}

			if (workout2TimeLabel != null) {
				workout2TimeLabel.Dispose ();
				workout2TimeLabel = null;
			}

			if (workout2TimeValue != null) {
				workout2TimeValue.Dispose ();
				workout2TimeValue = null;
			}

			if (workout2TitleLabel != null) {
				workout2TitleLabel.Dispose ();
				workout2TitleLabel = null;
			}
		}
	}
}
