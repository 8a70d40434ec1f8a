/*
 * Shows the race mode watch settings. Two labels are copied once from the view model, a text field
 * is bound to RaceDistanceMi, and three combo boxes are filled from view model string lists. Every
 * change is saved right away: each combo box writes its selected index back and calls SaveSettings
 * when activated, and the text field calls SaveSettings when editing ends. The distance field and
 * the unit picker share one visibility rule, driven by IsDistanceEnable through the "Inverse"
 * converter. ViewDidLoad catches nothing, so any failure while binding propagates.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;

namespace CynoVex.Mac
{
	[Register ("WorkoutsRaceModeView")]
	public class WorkoutsRaceModeView : NSView
	{
		public WorkoutsRaceModeView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public WorkoutsRaceModeView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}

	[MvxViewFor(typeof(RaceModeViewModel))]
	[Register ("WorkoutsRaceModeViewController")]
	public class WorkoutsRaceModeViewController : BaseViewController
	{
		/// <summary>
		/// Set in ViewDidLoad and captured by the event handlers attached there.
		/// </summary>
		RaceModeViewModel currentViewModel;

		[Outlet]
		CustomBackView backButton { get; set; }

		[Outlet]
		AppKit.NSComboBox metricsPicker { get; set; }

		[Outlet]
		AppKit.NSComboBox onOffPicker { get; set; }

		[Outlet]
		AppKit.NSComboBox raceModePicker { get; set; }

		[Outlet]
		AppKit.NSTextField racemodeTitleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField timeTextField { get; set; }

		[Outlet]
		AppKit.NSTextField titileLabel { get; set; }

		public WorkoutsRaceModeViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public WorkoutsRaceModeViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public WorkoutsRaceModeViewController () : base ("WorkoutsRaceModeView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		public new WorkoutsRaceModeView View {
			get { return (WorkoutsRaceModeView)base.View; }
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Requires the view model to be a RaceModeViewModel; otherwise the cast gives null and
			// the label assignment below throws.
			currentViewModel = base.ViewModel as RaceModeViewModel;

			// These are plain assignments, not bindings, so later changes to Title or
			// RaceModeTittle do not reach the labels.
			this.titileLabel.StringValue = currentViewModel.Title;
			this.racemodeTitleLabel.StringValue = currentViewModel.RaceModeTittle;

			this.CreateBinding (this.backButton).To ((RaceModeViewModel vm) => vm.BackCommand).Apply ();
			this.CreateBinding (this.timeTextField).To ((RaceModeViewModel vm) => vm.RaceDistanceMi).Apply ();
			// Bind the data with the "For" method
			this.CreateBinding (this.timeTextField).For (field => field.Hidden).To ((RaceModeViewModel vm) => vm.IsDistanceEnable).WithConversion ("Inverse").Apply ();

			// Uses the same source and converter as the text field's Hidden binding, so the field
			// and the unit picker show or hide together.
			this.CreateBinding (this.metricsPicker).For (field => field.Hidden).To ((RaceModeViewModel vm) => vm.IsDistanceEnable).WithConversion ("Inverse").Apply ();

			// Clearing first leaves the combo box holding exactly the view model's entries, in
			// their order, whatever the nib contained.
			this.onOffPicker.RemoveAll ();
			foreach (var item in currentViewModel.PickerData) {
				this.onOffPicker.Add (new Foundation.NSString (item));
			}
			// The index refers to the order added above; for example, index 1 selects the second
			// PickerData entry.
			this.onOffPicker.SelectItem (currentViewModel.OnOffPickerSelectedIndex);
			this.onOffPicker.Activated += (sender, e) => {
				// SelectedIndex is an nint cast to int, and it is -1 when no item is selected;
				// that value is stored as it is before saving.
				currentViewModel.OnOffPickerSelectedIndex = (int)this.onOffPicker.SelectedIndex;
				currentViewModel.SaveSettings ();
			};

			this.raceModePicker.RemoveAll ();
			foreach (var item in currentViewModel.RaceGoalPickerData) {
				this.raceModePicker.Add (new Foundation.NSString (item));
			}
			this.raceModePicker.SelectItem (currentViewModel.RaceGoalPickerSelectedIndex);
			this.raceModePicker.Activated += (sender, e) => {
				currentViewModel.RaceGoalPickerSelectedIndex = (int)this.raceModePicker.SelectedIndex;
				currentViewModel.SaveSettings ();
			};

			this.metricsPicker.RemoveAll ();
			foreach (var item in currentViewModel.UnitPickerData) {
				this.metricsPicker.Add (new Foundation.NSString (item));
			}
			this.metricsPicker.SelectItem (currentViewModel.UnitsPickerSelectedIndex);
			this.metricsPicker.Activated += (sender, e) => {
				currentViewModel.UnitsPickerSelectedIndex = (int)this.metricsPicker.SelectedIndex;
				currentViewModel.SaveSettings ();
			};

			// Nothing is read from the field here; the save relies on the binding having already
			// moved the text into RaceDistanceMi.
			this.timeTextField.EditingEnded += (sender, e) => {
				currentViewModel.SaveSettings ();
			};
		}

		/// <summary>
		/// Disposes each outlet that is still set and nulls it, so a repeated call skips outlets
		/// already released.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (backButton != null) {
				backButton.Dispose ();
				backButton = null;
			}

			if (titileLabel != null) {
				titileLabel.Dispose ();
				titileLabel = null;
			}

			if (racemodeTitleLabel != null) {
				racemodeTitleLabel.Dispose ();
				racemodeTitleLabel = null;
			}

			if (raceModePicker != null) {
				raceModePicker.Dispose ();
				raceModePicker = null;
			}

			if (onOffPicker != null) {
				onOffPicker.Dispose ();
				onOffPicker = null;
			}

			if (timeTextField != null) {
				timeTextField.Dispose ();
				timeTextField = null;
			}

			if (metricsPicker != null) {
				metricsPicker.Dispose ();
				metricsPicker = null;
			}
		}
	}
}
