using Foundation;

namespace CynoVex.Mac
{
    [Register("WatchSettingsAlertViewController")]
    partial class WatchSettingsAlertViewController
    {
        [Outlet]
        AppKit.NSView bikeSpeedCustomView { get; set; }

        [Outlet]
        CustomNumberTextfiled bikeSpeedDataField { get; set; }

        [Outlet]
        AppKit.NSComboBox bikeSpeedDropDown { get; set; }

        [Outlet]
        AppKit.NSTextField bikeSpeedlblRange { get; set; }

        [Outlet]
        CustomNumberTextfiled bikeSpeedRangeDataField { get; set; }

        [Outlet]
        AppKit.NSTextField bikeSpeedRangeUnitsLabel { get; set; }

        [Outlet]
        AppKit.NSTextField bikeSpeedUnitsLabel { get; set; }

        [Outlet]
        AppKit.NSButton btnBack { get; set; }

        [Outlet]
        AppKit.NSTextField distanceDataTextField { get; set; }

        [Outlet]
        AppKit.NSComboBox distanceDropdown { get; set; }

        [Outlet]
        AppKit.NSButton distanceOutandBackCheckMarkButton { get; set; }

        [Outlet]
        AppKit.NSTextField DistanceOutBackLabel { get; set; }

        [Outlet]
        AppKit.NSTextField DistanceTileLabel { get; set; }

        [Outlet]
        AppKit.NSTextField distanceUnitsLabel { get; set; }

        [Outlet]
        AppKit.NSComboBox drinkDropdown { get; set; }

        [Outlet]
        AppKit.NSTextField drinkHoursDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField DrinkHoursLabel { get; set; }

        [Outlet]
        AppKit.NSTextField drinkMinutesDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField DrinkMinutesLabel { get; set; }

        [Outlet]
        AppKit.NSTextField drinkSecondsDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField DrinkSecondsLabel { get; set; }

        [Outlet]
        AppKit.NSTextField DrinkTileLabel { get; set; }

        [Outlet]
        AppKit.NSComboBox eatDropdown { get; set; }

        [Outlet]
        AppKit.NSTextField eatHoursDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField eatHoursLabel { get; set; }

        [Outlet]
        AppKit.NSTextField eatMinutesDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField eatMinutesLabel { get; set; }

        [Outlet]
        AppKit.NSTextField eatSecondsDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField eatSecondsLabel { get; set; }

        [Outlet]
        AppKit.NSTextField EatTileLabel { get; set; }

        [Outlet]
        AppKit.NSTextField lblBikeSpeed { get; set; }

        [Outlet]
        AppKit.NSTextField lblRange { get; set; }

        [Outlet]
        AppKit.NSTextField lblTitle { get; set; }

        [Outlet]
        AppKit.NSTextField PaceAndSpeedRangeUnitsLabel { get; set; }

        [Outlet]
        AppKit.NSTextField PaceAndSpeedUnitsLabel { get; set; }

        [Outlet]
        AppKit.NSView paceCustomView { get; set; }

        [Outlet]
        AppKit.NSTextField PaceDataTextField { get; set; }

        [Outlet]
        AppKit.NSComboBox paceDropdown { get; set; }

        [Outlet]
        AppKit.NSTextField PaceRangeTextField { get; set; }

        [Outlet]
        AppKit.NSTextField PaceSpeedTileLabel { get; set; }

        [Outlet]
        AppKit.NSTextField runDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField RunRunLabel { get; set; }

        [Outlet]
        AppKit.NSTextField RunRunUnitsLabel { get; set; }

        [Outlet]
        AppKit.NSView RunSubView { get; set; }

        [Outlet]
        AppKit.NSComboBox runWalkDropdown { get; set; }

        [Outlet]
        AppKit.NSTextField RunWalkLabel { get; set; }

        [Outlet]
        AppKit.NSTextField RunWalkTileLabel { get; set; }

        [Outlet]
        AppKit.NSTextField RunWalkUnitsLabel { get; set; }

        [Outlet]
        AppKit.NSTextField speedDataTextField { get; set; }

        [Outlet]
        AppKit.NSComboBox speedDropdown { get; set; }

        [Outlet]
        AppKit.NSTextField SpeedRangeTextField { get; set; }

        [Outlet]
        AppKit.NSComboBox timeDropdown { get; set; }

        [Outlet]
        AppKit.NSTextField timeHoursDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField TimeHoursLabel { get; set; }

        [Outlet]
        AppKit.NSTextField timeMinutesDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField TimeMinutesLabel { get; set; }

        [Outlet]
        AppKit.NSButton timeOutandBackCheckMarkButton { get; set; }

        [Outlet]
        AppKit.NSTextField TimeOutBackLabel { get; set; }

        [Outlet]
        AppKit.NSTextField timeSecondsDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField TimeSecondsLabel { get; set; }

        [Outlet]
        AppKit.NSTextField TimeTileLabel { get; set; }

        [Outlet]
        AppKit.NSTextField walkTextField { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (btnBack != null)
            {
                btnBack.Dispose();
                btnBack = null;
            }

            if (distanceDataTextField != null)
            {
                distanceDataTextField.Dispose();
                distanceDataTextField = null;
            }

            if (distanceDropdown != null)
            {
                distanceDropdown.Dispose();
                distanceDropdown = null;
            }

            if (distanceOutandBackCheckMarkButton != null)
            {
                distanceOutandBackCheckMarkButton.Dispose();
                distanceOutandBackCheckMarkButton = null;
            }

            if (DistanceOutBackLabel != null)
            {
                DistanceOutBackLabel.Dispose();
                DistanceOutBackLabel = null;
            }

            if (DistanceTileLabel != null)
            {
                DistanceTileLabel.Dispose();
                DistanceTileLabel = null;
            }

            if (distanceUnitsLabel != null)
            {
                distanceUnitsLabel.Dispose();
                distanceUnitsLabel = null;
            }

            if (drinkDropdown != null)
            {
                drinkDropdown.Dispose();
                drinkDropdown = null;
            }

            if (drinkHoursDataTextField != null)
            {
                drinkHoursDataTextField.Dispose();
                drinkHoursDataTextField = null;
            }

            if (DrinkHoursLabel != null)
            {
                DrinkHoursLabel.Dispose();
                DrinkHoursLabel = null;
            }

            if (drinkMinutesDataTextField != null)
            {
                drinkMinutesDataTextField.Dispose();
                drinkMinutesDataTextField = null;
            }

            if (DrinkMinutesLabel != null)
            {
                DrinkMinutesLabel.Dispose();
                DrinkMinutesLabel = null;
            }

            if (drinkSecondsDataTextField != null)
            {
                drinkSecondsDataTextField.Dispose();
                drinkSecondsDataTextField = null;
            }

            if (DrinkSecondsLabel != null)
            {
                DrinkSecondsLabel.Dispose();
                DrinkSecondsLabel = null;
            }

            if (DrinkTileLabel != null)
            {
                DrinkTileLabel.Dispose();
                DrinkTileLabel = null;
            }

            if (eatDropdown != null)
            {
                eatDropdown.Dispose();
                eatDropdown = null;
            }

            if (eatHoursDataTextField != null)
            {
                eatHoursDataTextField.Dispose();
                eatHoursDataTextField = null;
            }

            if (eatHoursLabel != null)
            {
                eatHoursLabel.Dispose();
                eatHoursLabel = null;
            }

            if (eatMinutesDataTextField != null)
            {
                eatMinutesDataTextField.Dispose();
                eatMinutesDataTextField = null;
            }

            if (eatMinutesLabel != null)
            {
                eatMinutesLabel.Dispose();
                eatMinutesLabel = null;
            }

            if (eatSecondsDataTextField != null)
            {
                eatSecondsDataTextField.Dispose();
                eatSecondsDataTextField = null;
            }

            if (eatSecondsLabel != null)
            {
                eatSecondsLabel.Dispose();
                eatSecondsLabel = null;
            }

            if (EatTileLabel != null)
            {
                EatTileLabel.Dispose();
                EatTileLabel = null;
            }

            if (lblRange != null)
            {
                lblRange.Dispose();
                lblRange = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (PaceAndSpeedRangeUnitsLabel != null)
            {
                PaceAndSpeedRangeUnitsLabel.Dispose();
                PaceAndSpeedRangeUnitsLabel = null;
            }

            if (PaceAndSpeedUnitsLabel != null)
            {
                PaceAndSpeedUnitsLabel.Dispose();
                PaceAndSpeedUnitsLabel = null;
            }

            if (PaceDataTextField != null)
            {
                PaceDataTextField.Dispose();
                PaceDataTextField = null;
            }

            if (paceDropdown != null)
            {
                paceDropdown.Dispose();
                paceDropdown = null;
            }

            if (PaceRangeTextField != null)
            {
                PaceRangeTextField.Dispose();
                PaceRangeTextField = null;
            }

            if (PaceSpeedTileLabel != null)
            {
                PaceSpeedTileLabel.Dispose();
                PaceSpeedTileLabel = null;
            }

            if (runDataTextField != null)
            {
                runDataTextField.Dispose();
                runDataTextField = null;
            }

            if (RunRunLabel != null)
            {
                RunRunLabel.Dispose();
                RunRunLabel = null;
            }

            if (RunRunUnitsLabel != null)
            {
                RunRunUnitsLabel.Dispose();
                RunRunUnitsLabel = null;
            }

            if (RunSubView != null)
            {
                RunSubView.Dispose();
                RunSubView = null;
            }

            if (runWalkDropdown != null)
            {
                runWalkDropdown.Dispose();
                runWalkDropdown = null;
            }

            if (RunWalkLabel != null)
            {
                RunWalkLabel.Dispose();
                RunWalkLabel = null;
            }

            if (RunWalkTileLabel != null)
            {
                RunWalkTileLabel.Dispose();
                RunWalkTileLabel = null;
            }

            if (RunWalkUnitsLabel != null)
            {
                RunWalkUnitsLabel.Dispose();
                RunWalkUnitsLabel = null;
            }

            if (speedDataTextField != null)
            {
                speedDataTextField.Dispose();
                speedDataTextField = null;
            }

            if (speedDropdown != null)
            {
                speedDropdown.Dispose();
                speedDropdown = null;
            }

            if (SpeedRangeTextField != null)
            {
                SpeedRangeTextField.Dispose();
                SpeedRangeTextField = null;
            }

            if (timeDropdown != null)
            {
                timeDropdown.Dispose();
                timeDropdown = null;
            }

            if (timeHoursDataTextField != null)
            {
                timeHoursDataTextField.Dispose();
                timeHoursDataTextField = null;
            }

            if (TimeHoursLabel != null)
            {
                TimeHoursLabel.Dispose();
                TimeHoursLabel = null;
            }

            if (timeMinutesDataTextField != null)
            {
                timeMinutesDataTextField.Dispose();
                timeMinutesDataTextField = null;
            }

            if (TimeMinutesLabel != null)
            {
                TimeMinutesLabel.Dispose();
                TimeMinutesLabel = null;
            }

            if (timeOutandBackCheckMarkButton != null)
            {
                timeOutandBackCheckMarkButton.Dispose();
                timeOutandBackCheckMarkButton = null;
            }

            if (TimeOutBackLabel != null)
            {
                TimeOutBackLabel.Dispose();
                TimeOutBackLabel = null;
            }

            if (timeSecondsDataTextField != null)
            {
                timeSecondsDataTextField.Dispose();
                timeSecondsDataTextField = null;
            }

            if (TimeSecondsLabel != null)
            {
                TimeSecondsLabel.Dispose();
                TimeSecondsLabel = null;
            }

            if (TimeTileLabel != null)
            {
                TimeTileLabel.Dispose();
                TimeTileLabel = null;
            }

            if (walkTextField != null)
            {
                walkTextField.Dispose();
                walkTextField = null;
            }

            if (paceCustomView != null)
            {
                paceCustomView.Dispose();
                paceCustomView = null;
            }

            if (lblBikeSpeed != null)
            {
                lblBikeSpeed.Dispose();
                lblBikeSpeed = null;
            }

            if (bikeSpeedDataField != null)
            {
                bikeSpeedDataField.Dispose();
                bikeSpeedDataField = null;
            }

            if (bikeSpeedUnitsLabel != null)
            {
                bikeSpeedUnitsLabel.Dispose();
                bikeSpeedUnitsLabel = null;
            }

            if (bikeSpeedlblRange != null)
            {
                bikeSpeedlblRange.Dispose();
                bikeSpeedlblRange = null;
            }

            if (bikeSpeedRangeDataField != null)
            {
                bikeSpeedRangeDataField.Dispose();
                bikeSpeedRangeDataField = null;
            }

            if (bikeSpeedRangeUnitsLabel != null)
            {
                bikeSpeedRangeUnitsLabel.Dispose();
                bikeSpeedRangeUnitsLabel = null;
            }

            if (bikeSpeedDropDown != null)
            {
                bikeSpeedDropDown.Dispose();
                bikeSpeedDropDown = null;
            }

            if (bikeSpeedCustomView != null)
            {
                bikeSpeedCustomView.Dispose();
                bikeSpeedCustomView = null;
            }
        }
    }
}
