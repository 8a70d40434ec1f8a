using Foundation;
using System.CodeDom.Compiler;

namespace CynoVex.Mac
{
	[Register ("WorkoutsShareViewController")]
	partial class WorkoutsShareViewController
	{
		[Outlet]
		AppKit.NSImageView activityTypeImageview { get; set; }

		[Outlet]
		AppKit.NSButton backButton { get; set; }

		[Outlet]
		AppKit.NSButton btnReview { get; set; }

		[Outlet]
		AppKit.NSButton btnReviewWithoutGPS { get; set; }

		[Outlet]
		AppKit.NSButton btnShare { get; set; }

		[Outlet]
		AppKit.NSButton chartsAndgraphsButton { get; set; }

		[Outlet]
		AppKit.NSView chartsView { get; set; }

		[Outlet]
		AppKit.NSView cvStaticReview { get; set; }

		[Outlet]
		AppKit.NSView cvStaticReviewNoGps { get; set; }

		[Outlet]
		AppKit.NSView cvWithoutGPS { get; set; }

		[Outlet]
		AppKit.NSView cvWorkoutReview { get; set; }

		[Outlet]
		AppKit.NSTextField dateLabel { get; set; }

		[Outlet]
		AppKit.NSButton ElevaionOverTimeButton { get; set; }

		[Outlet]
		AppKit.NSButton ElevationOverDistanceButton { get; set; }

		[Outlet]
		AppKit.NSView GraphsView { get; set; }

		[Outlet]
		AppKit.NSTextField lblActiveTime { get; set; }

		[Outlet]
		AppKit.NSTextField lblActiveTimeNoGpsTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblActiveTimeNoGpsValue { get; set; }

		[Outlet]
		AppKit.NSTextField lblActiveTimeTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblAscentUnits { get; set; }

		[Outlet]
		AppKit.NSTextField lblAveragePace { get; set; }

		[Outlet]
		AppKit.NSTextField lblAveragePaceTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblAveragePaceUnits { get; set; }

		[Outlet]
		AppKit.NSTextField lblAverageSpeed { get; set; }

		[Outlet]
		AppKit.NSTextField lblAverageSpeedTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblAverageSpeedUnits { get; set; }

		[Outlet]
		AppKit.NSTextField lblBestLapTime { get; set; }

		[Outlet]
		AppKit.NSTextField lblBestLapTimeTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblBestPace { get; set; }

		[Outlet]
		AppKit.NSTextField lblBestPaceTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblBestPaceUnits { get; set; }

		[Outlet]
		AppKit.NSTextField lblCalories { get; set; }

		[Outlet]
		AppKit.NSTextField lblCaloriesNoGps { get; set; }

		[Outlet]
		AppKit.NSTextField lblDescent { get; set; }

		[Outlet]
		AppKit.NSTextField lblDescentTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblDistance { get; set; }

		[Outlet]
		AppKit.NSTextField lblDistancenoGps { get; set; }

		[Outlet]
		AppKit.NSTextField lblDscentUnits { get; set; }

		[Outlet]
		AppKit.NSTextField lblDurationNoGpsTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblDurationNoGpsValue { get; set; }

		[Outlet]
		AppKit.NSTextField lblLapIndex { get; set; }

		[Outlet]
		AppKit.NSTextField lblLapIndexNoGps { get; set; }

		[Outlet]
		AppKit.NSTextField lblLapsNoGpsTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblLapsNoGpsValue { get; set; }

		[Outlet]
		AppKit.NSTextField lblLapTime { get; set; }

		[Outlet]
		AppKit.NSTextField lblLapTimeNoGps { get; set; }

		[Outlet]
		AppKit.NSTextField lblLapTimeNoGpsTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblLapTimeNoGpsValue { get; set; }

		[Outlet]
		AppKit.NSTextField lblMaxAscent { get; set; }

		[Outlet]
		AppKit.NSTextField lblMaxAscentTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblMaxSpeed { get; set; }

		[Outlet]
		AppKit.NSTextField lblMaxSpeedTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblMaxSpeedUnits { get; set; }

		[Outlet]
		AppKit.NSTextField lblNumberOfLaps { get; set; }

		[Outlet]
		AppKit.NSTextField lblNumberOfLapsTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblPace { get; set; }

		[Outlet]
		AppKit.NSTextField lblPaceNoGps { get; set; }

		[Outlet]
		AppKit.NSTextField lblSpeed { get; set; }

		[Outlet]
		AppKit.NSTextField lblSpeedNoGps { get; set; }

		[Outlet]
		AppKit.NSTextField lblSplitTime { get; set; }

		[Outlet]
		AppKit.NSTextField lblSplitTimeNoGps { get; set; }

		[Outlet]
		AppKit.NSTextField lblTotalCalories { get; set; }

		[Outlet]
		AppKit.NSTextField lblTotalCaloriesTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblTotalCaloriesUnits { get; set; }

		[Outlet]
		AppKit.NSTextField lblTotalDistance { get; set; }

		[Outlet]
		AppKit.NSTextField lblTotalDistanceTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblTotalDistanceUnits { get; set; }

		[Outlet]
		AppKit.NSTextField lblTotalDuration { get; set; }

		[Outlet]
		AppKit.NSTextField lblTotalDurationTitle { get; set; }

		[Outlet]
		AppKit.NSButton mapsButton { get; set; }

		[Outlet]
		AppKit.NSView mapsCustomView { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator mapsLoader { get; set; }

		[Outlet]
		AppKit.NSTextField mapsLocationLabel { get; set; }

		[Outlet]
		AppKit.NSView mapsTitleBgView { get; set; }

		[Outlet]
		AppKit.NSTextField mapsTitleLabel { get; set; }

		[Outlet]
		AppKit.NSView multisportcustomView { get; set; }

		[Outlet]
		AppKit.NSTableView multisportTableView { get; set; }

		[Outlet]
		AppKit.NSButton PaceOverDistanceButton { get; set; }

		[Outlet]
		AppKit.NSButton PaceOverTimeButton { get; set; }

		[Outlet]
		AppKit.NSView runBackgroundView { get; set; }

		[Outlet]
		AppKit.NSTextField runLabel { get; set; }

		[Outlet]
		AppKit.NSButton SpeedOverDistanceButton { get; set; }

		[Outlet]
		AppKit.NSButton SpeedOverTimeButton { get; set; }

		[Outlet]
		AppKit.NSTableView tbvReviewWithGPS { get; set; }

		[Outlet]
		AppKit.NSTableView tbvReviewWithoutGPS { get; set; }

		[Outlet]
		AppKit.NSTextField timeLabel { get; set; }

		[Outlet]
		WebKit.WebView webView { get; set; }

		[Action ("ChartsGraphsAction:")]
		partial void ChartsGraphsAction (Foundation.NSObject sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (activityTypeImageview != null) {
				activityTypeImageview.Dispose ();
				activityTypeImageview = null;
			}

			if (backButton != null) {
				backButton.Dispose ();
				backButton = null;
			}

			if (btnReview != null) {
				btnReview.Dispose ();
				btnReview = null;
			}

			if (btnReviewWithoutGPS != null) {
				btnReviewWithoutGPS.Dispose ();
				btnReviewWithoutGPS = null;
			}

			if (btnShare != null) {
				btnShare.Dispose ();
				btnShare = null;
			}

			if (chartsAndgraphsButton != null) {
				chartsAndgraphsButton.Dispose ();
				chartsAndgraphsButton = null;
			}

			if (chartsView != null) {
				chartsView.Dispose ();
				chartsView = null;
			}

			if (cvStaticReview != null) {
				cvStaticReview.Dispose ();
				cvStaticReview = null;
			}

			if (cvStaticReviewNoGps != null) {
				cvStaticReviewNoGps.Dispose ();
				cvStaticReviewNoGps = null;
			}

			if (cvWithoutGPS != null) {
				cvWithoutGPS.Dispose ();
				cvWithoutGPS = null;
			}

			if (cvWorkoutReview != null) {
				cvWorkoutReview.Dispose ();
				cvWorkoutReview = null;
			}

			if (dateLabel != null) {
				dateLabel.Dispose ();
				dateLabel = null;
			}

			if (ElevaionOverTimeButton != null) {
				ElevaionOverTimeButton.Dispose ();
				ElevaionOverTimeButton = null;
			}

			if (ElevationOverDistanceButton != null) {
				ElevationOverDistanceButton.Dispose ();
				ElevationOverDistanceButton = null;
			}

			if (GraphsView != null) {
				GraphsView.Dispose ();
				GraphsView = null;
			}

			if (lblActiveTime != null) {
				lblActiveTime.Dispose ();
				lblActiveTime = null;
			}

			if (lblActiveTimeNoGpsTitle != null) {
				lblActiveTimeNoGpsTitle.Dispose ();
				lblActiveTimeNoGpsTitle = null;
			}

			if (lblActiveTimeNoGpsValue != null) {
				lblActiveTimeNoGpsValue.Dispose ();
				lblActiveTimeNoGpsValue = null;
			}

			if (lblActiveTimeTitle != null) {
				lblActiveTimeTitle.Dispose ();
				lblActiveTimeTitle = null;
			}

			if (lblAscentUnits != null) {
				lblAscentUnits.Dispose ();
				lblAscentUnits = null;
			}

			if (lblAveragePace != null) {
				lblAveragePace.Dispose ();
				lblAveragePace = null;
			}

			if (lblAveragePaceTitle != null) {
				lblAveragePaceTitle.Dispose ();
				lblAveragePaceTitle = null;
			}

			if (lblAveragePaceUnits != null) {
				lblAveragePaceUnits.Dispose ();
				lblAveragePaceUnits = null;
			}

			if (lblAverageSpeed != null) {
				lblAverageSpeed.Dispose ();
				lblAverageSpeed = null;
			}

			if (lblAverageSpeedTitle != null) {
				lblAverageSpeedTitle.Dispose ();
				lblAverageSpeedTitle = null;
			}

			if (lblAverageSpeedUnits != null) {
				lblAverageSpeedUnits.Dispose ();
				lblAverageSpeedUnits = null;
			}

			if (lblBestLapTime != null) {
				lblBestLapTime.Dispose ();
				lblBestLapTime = null;
			}

			if (lblBestLapTimeTitle != null) {
				lblBestLapTimeTitle.Dispose ();
				lblBestLapTimeTitle = null;
			}

			if (lblBestPace != null) {
				lblBestPace.Dispose ();
				lblBestPace = null;
			}

			if (lblBestPaceTitle != null) {
				lblBestPaceTitle.Dispose ();
				lblBestPaceTitle = null;
			}

			if (lblBestPaceUnits != null) {
				lblBestPaceUnits.Dispose ();
				lblBestPaceUnits = null;
			}

			if (lblCalories != null) {
				lblCalories.Dispose ();
				lblCalories = null;
			}

			if (lblCaloriesNoGps != null) {
				lblCaloriesNoGps.Dispose ();
				lblCaloriesNoGps = null;
			}

			if (lblDescent != null) {
				lblDescent.Dispose ();
				lblDescent = null;
			}

			if (lblDescentTitle != null) {
				lblDescentTitle.Dispose ();
				lblDescentTitle = null;
			}

			if (lblDistance != null) {
				lblDistance.Dispose ();
				lblDistance = null;
			}

			if (lblDistancenoGps != null) {
				lblDistancenoGps.Dispose ();
				lblDistancenoGps = null;
			}

			if (lblDscentUnits != null) {
				lblDscentUnits.Dispose ();
				lblDscentUnits = null;
			}

			if (lblDurationNoGpsTitle != null) {
				lblDurationNoGpsTitle.Dispose ();
				lblDurationNoGpsTitle = null;
			}

			if (lblDurationNoGpsValue != null) {
				lblDurationNoGpsValue.Dispose ();
				lblDurationNoGpsValue = null;
			}

			if (lblLapIndex != null) {
				lblLapIndex.Dispose ();
				lblLapIndex = null;
			}

			if (lblLapIndexNoGps != null) {
				lblLapIndexNoGps.Dispose ();
				lblLapIndexNoGps = null;
			}

			if (lblLapsNoGpsTitle != null) {
				lblLapsNoGpsTitle.Dispose ();
				lblLapsNoGpsTitle = null;
			}

			if (lblLapsNoGpsValue != null) {
				lblLapsNoGpsValue.Dispose ();
				lblLapsNoGpsValue = null;
			}

			if (lblLapTime != null) {
				lblLapTime.Dispose ();
				lblLapTime = null;
			}

			if (lblLapTimeNoGps != null) {
				lblLapTimeNoGps.Dispose ();
				lblLapTimeNoGps = null;
			}

			if (lblLapTimeNoGpsTitle != null) {
				lblLapTimeNoGpsTitle.Dispose ();
				lblLapTimeNoGpsTitle = null;
			}

			if (lblLapTimeNoGpsValue != null) {
				lblLapTimeNoGpsValue.Dispose ();
				lblLapTimeNoGpsValue = null;
			}

			if (lblMaxAscent != null) {
				lblMaxAscent.Dispose ();
				lblMaxAscent = null;
			}

			if (lblMaxAscentTitle != null) {
				lblMaxAscentTitle.Dispose ();
				lblMaxAscentTitle = null;
			}

			if (lblMaxSpeed != null) {
				lblMaxSpeed.Dispose ();
				lblMaxSpeed = null;
			}

			if (lblMaxSpeedTitle != null) {
				lblMaxSpeedTitle.Dispose ();
				lblMaxSpeedTitle = null;
			}

			if (lblMaxSpeedUnits != null) {
				lblMaxSpeedUnits.Dispose ();
				lblMaxSpeedUnits = null;
			}

			if (lblNumberOfLaps != null) {
				lblNumberOfLaps.Dispose ();
				lblNumberOfLaps = null;
			}

			if (lblNumberOfLapsTitle != null) {
				lblNumberOfLapsTitle.Dispose ();
				lblNumberOfLapsTitle = null;
			}

			if (lblPace != null) {
				lblPace.Dispose ();
				lblPace = null;
			}

			if (lblPaceNoGps != null) {
				lblPaceNoGps.Dispose ();
				lblPaceNoGps = null;
			}

			if (lblSpeed != null) {
				lblSpeed.Dispose ();
				lblSpeed = null;
			}

			if (lblSpeedNoGps != null) {
				lblSpeedNoGps.Dispose ();
				lblSpeedNoGps = null;
			}

			if (lblSplitTime != null) {
				lblSplitTime.Dispose ();
				lblSplitTime = null;
			}

			if (lblSplitTimeNoGps != null) {
				lblSplitTimeNoGps.Dispose ();
				lblSplitTimeNoGps = null;
			}

			if (lblTotalCalories != null) {
				lblTotalCalories.Dispose ();
				lblTotalCalories = null;
			}

			if (lblTotalCaloriesTitle != null) {
				lblTotalCaloriesTitle.Dispose ();
				lblTotalCaloriesTitle = null;
			}

			if (lblTotalCaloriesUnits != null) {
				lblTotalCaloriesUnits.Dispose ();
				lblTotalCaloriesUnits = null;
			}

			if (lblTotalDistance != null) {
				lblTotalDistance.Dispose ();
				lblTotalDistance = null;
			}

			if (lblTotalDistanceTitle != null) {
				lblTotalDistanceTitle.Dispose ();
				lblTotalDistanceTitle = null;
			}

			if (lblTotalDistanceUnits != null) {
				lblTotalDistanceUnits.Dispose ();
				lblTotalDistanceUnits = null;
			}

			if (lblTotalDuration != null) {
				lblTotalDuration.Dispose ();
				lblTotalDuration = null;
			}

			if (lblTotalDurationTitle != null) {
				lblTotalDurationTitle.Dispose ();
				lblTotalDurationTitle = null;
			}

			if (mapsButton != null) {
				mapsButton.Dispose ();
				mapsButton = null;
			}

			if (mapsCustomView != null) {
				mapsCustomView.Dispose ();
				mapsCustomView = null;
			}

			if (mapsLoader != null) {
				mapsLoader.Dispose ();
				mapsLoader = null;
			}

			if (mapsLocationLabel != null) {
				mapsLocationLabel.Dispose ();
				mapsLocationLabel = null;
			}

			if (mapsTitleBgView != null) {
				mapsTitleBgView.Dispose ();
				mapsTitleBgView = null;
			}

			if (mapsTitleLabel != null) {
				mapsTitleLabel.Dispose ();
				mapsTitleLabel = null;
			}

			if (PaceOverDistanceButton != null) {
				PaceOverDistanceButton.Dispose ();
				PaceOverDistanceButton = null;
			}

			if (PaceOverTimeButton != null) {
				PaceOverTimeButton.Dispose ();
				PaceOverTimeButton = null;
			}

			if (runBackgroundView != null) {
				runBackgroundView.Dispose ();
				runBackgroundView = null;
			}

			if (runLabel != null) {
				runLabel.Dispose ();
				runLabel = null;
			}

			if (SpeedOverDistanceButton != null) {
				SpeedOverDistanceButton.Dispose ();
				SpeedOverDistanceButton = null;
			}

			if (SpeedOverTimeButton != null) {
				SpeedOverTimeButton.Dispose ();
				SpeedOverTimeButton = null;
			}

			if (tbvReviewWithGPS != null) {
				tbvReviewWithGPS.Dispose ();
				tbvReviewWithGPS = null;
			}

			if (tbvReviewWithoutGPS != null) {
				tbvReviewWithoutGPS.Dispose ();
				tbvReviewWithoutGPS = null;
			}

			if (timeLabel != null) {
				timeLabel.Dispose ();
				timeLabel = null;
			}

			if (webView != null) {
				webView.Dispose ();
				webView = null;
			}

			if (multisportcustomView != null) {
				multisportcustomView.Dispose ();
				multisportcustomView = null;
			}

			if (multisportTableView != null) {
				multisportTableView.Dispose ();
				multisportTableView = null;
			}
		}
	}
}
