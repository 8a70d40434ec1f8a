/*
 * Drives a macOS alert-settings screen for an AlertsViewModel. On load, it fills the static labels
 * with localized strings, loads each combo box with picker items from the view model, and selects
 * the stored indexes. It then binds the text fields, units labels, checkboxes, back button and run
 * sub-view to view-model properties. User changes flow back two ways: finishing an edit in a text
 * field calls SaveSettings, while checkbox clicks and combo box selections go to
 * ExecutePickerSelection, keyed by the control's Tag. Whether the speed or pace fields show
 * depends on AlertSpeedSelectedIndex, checked at load and again after every dropdown change.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Cynovex;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using AlertsViewModel = Cynovex.Code.ViewModels.HomeModels.WatchSettings.AlertsViewModel;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(AlertsViewModel))]
    public partial class WatchSettingsAlertViewController : BaseViewController
    {
        /// <summary>
        /// All three constructors call Initialize, which is empty, so the construction path changes
        /// nothing and all setup happens in ViewDidLoad.
        /// </summary>
        public WatchSettingsAlertViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WatchSettingsAlertViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the interface from the nib named "WatchSettingsAlertView" in the main bundle.
        /// </summary>
        public WatchSettingsAlertViewController() : base("WatchSettingsAlertView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Hides the base View with a typed cast, which throws InvalidCastException if the loaded
        /// root view is not a WatchSettingsAlertView.
        /// </summary>
        public new WatchSettingsAlertView View
        {
            get
            {
                return (WatchSettingsAlertView)base.View;
            }
        }

        /// <summary>
        /// Set only in ViewDidLoad, and every event handler below dereferences it, so no handler
        /// may run before ViewDidLoad. Because it is assigned with "as", it is null when ViewModel
        /// has another type, and the first loop then throws.
        /// </summary>
        AlertsViewModel CurrentViewModel;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            View.WantsLayer = true;

            CurrentViewModel = ViewModel as AlertsViewModel;

            lblRange.StringValue = AppResources.alerts_range;
            bikeSpeedlblRange.StringValue = AppResources.alerts_range;
            EatTileLabel.StringValue = AppResources.eat;
            DrinkTileLabel.StringValue = AppResources.drink;

            PaceSpeedTileLabel.StringValue = AppResources.pace_and_speed;
            lblBikeSpeed.StringValue = AppResources.speed;
            DistanceTileLabel.StringValue = AppResources.distance;
            TimeTileLabel.StringValue = AppResources.time;
            RunWalkTileLabel.StringValue = AppResources.runwalk;

            // Each on/off item is added to seven combo boxes, each getting its own NSString, in
            // the same order, so a given index names the same choice in every box.
            foreach (var itemData in CurrentViewModel.OnOffPickerData)
            {
                eatDropdown.Add(new NSString(itemData));
                drinkDropdown.Add(new NSString(itemData));
                paceDropdown.Add(new NSString(itemData));
                distanceDropdown.Add(new NSString(itemData));
                timeDropdown.Add(new NSString(itemData));
                runWalkDropdown.Add(new NSString(itemData));
                bikeSpeedDropDown.Add(new NSString(itemData));
            }

            // Only speedDropdown uses the speed/pace list; its selected index later decides
            // whether the speed or pace fields are shown.
            foreach (var itemData in CurrentViewModel.SpeedPacePickerData)
            {
                speedDropdown.Add(new NSString(itemData));
            }
            // set the selected index for all picker view
            eatDropdown.SelectItem(CurrentViewModel.AlertPickerEatSelectedIndex);
            drinkDropdown.SelectItem(CurrentViewModel.AlertPickerDrinkSelectedIndex);
            // paceDropdown and bikeSpeedDropDown (below) read the same
            // AlertPickerPaceSpeedSelectedIndex; only one of their panels is made visible further
            // down.
            paceDropdown.SelectItem(CurrentViewModel.AlertPickerPaceSpeedSelectedIndex);
            speedDropdown.SelectItem(CurrentViewModel.AlertSpeedSelectedIndex);
            bikeSpeedDropDown.SelectItem(CurrentViewModel.AlertPickerPaceSpeedSelectedIndex);
            distanceDropdown.SelectItem(CurrentViewModel.AlertPickerDistanceSelectedIndex);
            timeDropdown.SelectItem(CurrentViewModel.AlertPickerTimeSelectedIndex);
            runWalkDropdown.SelectItem(CurrentViewModel.AlertPickerRunWalkSelectedIndex);

            // Four units labels share PaceAndSpeedUnits. The speed and bike speed fields likewise
            // share SpeedMPH and SpeedMPHRange, so each pair shows the same value.
            this.CreateBinding(PaceAndSpeedUnitsLabel).To<AlertsViewModel>(vm => vm.PaceAndSpeedUnits).Apply();
            this.CreateBinding(PaceAndSpeedRangeUnitsLabel).To<AlertsViewModel>(vm => vm.PaceAndSpeedUnits).Apply();
            this.CreateBinding(bikeSpeedUnitsLabel).To<AlertsViewModel>(vm => vm.PaceAndSpeedUnits).Apply();
            this.CreateBinding(bikeSpeedRangeUnitsLabel).To<AlertsViewModel>(vm => vm.PaceAndSpeedUnits).Apply();
            this.CreateBinding(distanceUnitsLabel).To<AlertsViewModel>(vm => vm.DistanceUnits).Apply();
            this.CreateBinding(lblTitle).To<AlertsViewModel>(vm => vm.Title).Apply();
            this.CreateBinding(btnBack).To<AlertsViewModel>(vm => vm.BackCommand).Apply();
            this.CreateBinding(eatHoursDataTextField).To<AlertsViewModel>(vm => vm.AlertEatHour).Apply();
            this.CreateBinding(eatMinutesDataTextField).To<AlertsViewModel>(vm => vm.AlertEatMinute).Apply();
            this.CreateBinding(eatSecondsDataTextField).To<AlertsViewModel>(vm => vm.AlertEatSecond).Apply();
            this.CreateBinding(drinkHoursDataTextField).To<AlertsViewModel>(vm => vm.AlertDrinkHour).Apply();
            this.CreateBinding(drinkMinutesDataTextField).To<AlertsViewModel>(vm => vm.AlertDrinkMinute).Apply();
            this.CreateBinding(drinkSecondsDataTextField).To<AlertsViewModel>(vm => vm.AlertDrinkSecond).Apply();
            this.CreateBinding(bikeSpeedDataField).To<AlertsViewModel>(vm => vm.SpeedMPH).Apply();
            this.CreateBinding(speedDataTextField).To<AlertsViewModel>(vm => vm.SpeedMPH).Apply();
            this.CreateBinding(PaceDataTextField).To<AlertsViewModel>(vm => vm.PaceMinMM).Apply();
            this.CreateBinding(bikeSpeedRangeDataField).To<AlertsViewModel>(vm => vm.SpeedMPHRange).Apply();
            this.CreateBinding(SpeedRangeTextField).To<AlertsViewModel>(vm => vm.SpeedMPHRange).Apply();
            this.CreateBinding(PaceRangeTextField).To<AlertsViewModel>(vm => vm.PaceMinMMRange).Apply();
            this.CreateBinding(distanceDataTextField).To<AlertsViewModel>(vm => vm.AlertDistanceMi).Apply();
            this.CreateBinding(timeHoursDataTextField).To<AlertsViewModel>(vm => vm.AlertTimeHour).Apply();
            this.CreateBinding(timeMinutesDataTextField).To<AlertsViewModel>(vm => vm.AlertTimeMinute).Apply();
            this.CreateBinding(timeSecondsDataTextField).To<AlertsViewModel>(vm => vm.AlertTimeSecond).Apply();
            this.CreateBinding(walkTextField).To<AlertsViewModel>(vm => vm.AlertWalkMMSS).Apply();
            this.CreateBinding(runDataTextField).To<AlertsViewModel>(vm => vm.AlertRunMMSS).Apply();
            // For("State") targets the NSButton's State property instead of the default binding
            // target, tying the checkmark to a view-model flag.
            this.CreateBinding(distanceOutandBackCheckMarkButton).For("State").To<AlertsViewModel>(vm => vm.IsOutBackDistance).Apply();
            this.CreateBinding(timeOutandBackCheckMarkButton).For("State").To<AlertsViewModel>(vm => vm.IsOutBackTime).Apply();

            // Index 1 shows the pace value and range fields and hides the speed ones; any other
            // index, including 0, does the reverse. The same block is repeated in
            // Dropdown_Activated, and both copies must stay in step.
            if (CurrentViewModel.AlertSpeedSelectedIndex == 1)
            {
                speedDataTextField.Hidden = true;
                PaceDataTextField.Hidden = false;
                SpeedRangeTextField.Hidden = true;
                PaceRangeTextField.Hidden = false;
            }
            else
            {
                speedDataTextField.Hidden = false;
                PaceDataTextField.Hidden = true;
                SpeedRangeTextField.Hidden = false;
                PaceRangeTextField.Hidden = true;
            }

            // Every editable field saves through one shared handler when editing ends, so
            // SaveSettings runs once per finished edit rather than per keystroke.
            eatHoursDataTextField.EditingEnded += Text_Activated;
            eatMinutesDataTextField.EditingEnded += Text_Activated;
            eatSecondsDataTextField.EditingEnded += Text_Activated;
            drinkHoursDataTextField.EditingEnded += Text_Activated;
            drinkMinutesDataTextField.EditingEnded += Text_Activated;
            drinkSecondsDataTextField.EditingEnded += Text_Activated;
            speedDataTextField.EditingEnded += Text_Activated;
            PaceDataTextField.EditingEnded += Text_Activated;
            distanceDataTextField.EditingEnded += Text_Activated;
            timeHoursDataTextField.EditingEnded += Text_Activated;
            timeMinutesDataTextField.EditingEnded += Text_Activated;
            timeSecondsDataTextField.EditingEnded += Text_Activated;
            walkTextField.EditingEnded += Text_Activated;
            runDataTextField.EditingEnded += Text_Activated;
            PaceRangeTextField.EditingEnded += Text_Activated;
            SpeedRangeTextField.EditingEnded += Text_Activated;
            bikeSpeedDataField.EditingEnded += Text_Activated;
            bikeSpeedRangeDataField.EditingEnded += Text_Activated;

            distanceOutandBackCheckMarkButton.Activated += Checkbox_Activated;
            timeOutandBackCheckMarkButton.Activated += Checkbox_Activated;

            // Chosen once at load and not re-evaluated: false shows the bike speed panel, true
            // shows the pace panel.
            if (!CurrentViewModel.IsPaceSpeedVisibility)
            {
                paceCustomView.Hidden = true;                
                bikeSpeedCustomView.Hidden = false;
            }
            else
            {
                paceCustomView.Hidden = false;
                bikeSpeedCustomView.Hidden = true;
            }

            var set = this.CreateBindingSet<WatchSettingsAlertViewController, AlertsViewModel>();
            // Hidden is the opposite sense of visible, so the converter named "Inverse" sits
            // between IsRunWalkVisible and RunSubView.Hidden.
            set.Bind(RunSubView).For(v => v.Hidden).To(vm => vm.IsRunWalkVisible).WithConversion("Inverse", null);
            set.Apply();
        }

        /// <summary>
        /// Ignores which field fired; the view model saves its full state each time.
        /// </summary>
        void Text_Activated(object sender, EventArgs e)
        {
            CurrentViewModel.SaveSettings();
        }

        void Checkbox_Activated(Object sender, EventArgs e)
        {
            // Casts with "as", so a sender that is not an NSButton gives null and the next line
            // throws.
            NSButton checkbox = sender as NSButton;
            // The Tag becomes the picker name, and the state is cast to int. In AppKit, Off is 0,
            // On is 1 and Mixed is -1. For example, ticking a box tagged 4 sends PickerName "4"
            // with SelectedIndex 1.
            CurrentViewModel.ExecutePickerSelection(new Picker() { PickerName = checkbox.Tag.ToString(), SelectedIndex = (int)checkbox.State });
        }

        /// <summary>
        /// An action method shared by the combo boxes and connected by selector name. Each box is
        /// told apart only by its Tag.
        /// </summary>
        [Action("Dropdown_Activated:")]
        void Dropdown_Activated(NSObject sender)
        {
            NSComboBox dropdown = sender as NSComboBox;
            // Items were added as NSString, so the selected value is cast back to NSString.
            var selectedText = (NSString)dropdown.SelectedValue;

            // Sends the text, the index and the Tag-based name together, so the view model can
            // pick whichever it needs.
            CurrentViewModel.ExecutePickerSelection(new Picker() { PickerName = dropdown.Tag.ToString(), SelectedValue = selectedText, SelectedIndex = (int)dropdown.SelectedIndex });
            // Must come after ExecutePickerSelection, because it reads the AlertSpeedSelectedIndex
            // that call may have just updated.
            if (CurrentViewModel.AlertSpeedSelectedIndex == 1)
            {
                speedDataTextField.Hidden = true;
                PaceDataTextField.Hidden = false;
                SpeedRangeTextField.Hidden = true;
                PaceRangeTextField.Hidden = false;
            }
            else
            {
                speedDataTextField.Hidden = false;
                PaceDataTextField.Hidden = true;
                SpeedRangeTextField.Hidden = false;
                PaceRangeTextField.Hidden = true;
            }
        }
    }
}
