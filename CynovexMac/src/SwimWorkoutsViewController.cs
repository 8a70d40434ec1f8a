/*
 * A view controller for swim workout time settings, tied through MvvmCross to
 * SwimWorkoutsViewModel. ViewDidLoad localises the labels, fills the combo box from PickerData,
 * and binds the title, back button, three time fields, checkbox and two navigation buttons.
 * Changes reach the view model by two paths: bindings for field values and their EditingEnded
 * events, and two handlers (the dropdown action and the checkbox event) that write the view model
 * directly. Both paths end by running TextBoxTextEnteredCommnad. The handlers use
 * CurrentViewModel, which is assigned only in ViewDidLoad.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using MvvmCross.Mac.Views;
using ObjCRuntime;
using MvvmCross.Binding.BindingContext;
using Cynovex;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using MvvmCross.Core.ViewModels;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(SwimWorkoutsViewModel))]
    [Register ("SwimWorkoutsViewController")]
    public class SwimWorkoutsViewController : BaseViewController
	{
		/// <summary>
		/// This is the typed form of base.ViewModel, assigned in ViewDidLoad; it stays null before
		/// then, and also when the view model is of another type.
		/// </summary>
		private SwimWorkoutsViewModel CurrentViewModel;
        #region Constructors

        // Called when created from unmanaged code
        public SwimWorkoutsViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SwimWorkoutsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		// Called when created from nib
		public SwimWorkoutsViewController() : base("SwimWorkoutsView", NSBundle.MainBundle)
		{
			Initialize();
		}
		
		// Shared initialization code
		void Initialize()
		{
		}
        #endregion
        /// <summary>
        /// This hides the base View with a cast, which throws InvalidCastException if the nib's
        /// root view is not a SwimWorkoutsView.
        /// </summary>
        public new SwimWorkoutsView View{
            get{
                return (SwimWorkoutsView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.View.WantsLayer = true;
            // A type mismatch makes `as` return null, and the rest of this method and both
            // handlers dereference the result.
            CurrentViewModel = base.ViewModel as SwimWorkoutsViewModel;

            //View Localisation
            trainingPagesLbl.StringValue = AppResources.training_pages_small;
            autoLapLbl.StringValue = AppResources.auto_lap;
            TimeTileLabel.StringValue = AppResources.time_alert;
            TimeOutBackLabel.StringValue = AppResources.out_back;
            TimeHoursLabel.StringValue = AppResources.Hours_caps;
            TimeMinutesLabel.StringValue = AppResources.minutes;
            TimeSecondsLabel.StringValue = AppResources.seconds;
            // Items are added in PickerData order, so combo box index i shows PickerData[i].
            // SelectItem then shows the view model's SelectedIndex; for example, 2 shows the third
            // string.
            foreach (string item in CurrentViewModel.PickerData){
                timeDropdown.Add(new NSString(item));
            }
            timeDropdown.SelectItem(CurrentViewModel.SelectedIndex);

            //View Binding
            this.CreateBinding(lblTitle).To((SwimWorkoutsViewModel vm) => vm.ViewName).Apply();
            // Buttons bound without For(...) use the default MvvmCross click binding to run the
            // command.
            this.CreateBinding(btnBack).To((SwimWorkoutsViewModel vm) => vm.BackCommand).Apply();
            // Each field's value binds to Hours, Minutes or Seconds.
            this.CreateBinding(timeHoursDataTextField).To((SwimWorkoutsViewModel vm) => vm.Hours).Apply();
            this.CreateBinding(timeMinutesDataTextField).To((SwimWorkoutsViewModel vm) => vm.Minutes).Apply();
            this.CreateBinding(timeSecondsDataTextField).To((SwimWorkoutsViewModel vm) => vm.Seconds).Apply();

            // All three fields run the same command when editing ends, so it sees whichever values
            // the bindings have already pushed.
            this.CreateBinding(timeHoursDataTextField).For("EditingEnded").To((SwimWorkoutsViewModel vm) => vm.TextBoxTextEnteredCommnad).Apply();
            this.CreateBinding(timeMinutesDataTextField).For("EditingEnded").To((SwimWorkoutsViewModel vm) => vm.TextBoxTextEnteredCommnad).Apply();
            this.CreateBinding(timeSecondsDataTextField).For("EditingEnded").To((SwimWorkoutsViewModel vm) => vm.TextBoxTextEnteredCommnad).Apply();

            // State shows IsOutAndBackForTime; checkbox_Activated writes the value back as 0 or 1
            // and runs the shared command.
            this.CreateBinding(timeOutandBackCheckMarkButton).For("State").To((SwimWorkoutsViewModel vm) => vm.IsOutAndBackForTime).Apply();
            timeOutandBackCheckMarkButton.Activated += checkbox_Activated;

            // Both buttons share NextViewCommand and differ only by their Tag. The Tag is read
            // while binding, so the command receives the value the button has at load time.
            this.CreateBinding(btnAutoLap).To((SwimWorkoutsViewModel vm) => vm.NextViewCommand).CommandParameter(btnAutoLap.Tag).Apply();
            this.CreateBinding(btnTraining).To((SwimWorkoutsViewModel vm) => vm.NextViewCommand).CommandParameter(btnTraining.Tag).Apply();
         }

        /// <summary>
        /// The nib connects to this action through the selector string, so renaming the method must
        /// keep the Export name. It copies the combo box index into the view model, then runs the
        /// shared command. The nint index is cast to int, and -1 (no selection) passes through
        /// unchanged.
        /// </summary>
        [Action("Dropdown_Activated:")]
        void Dropdown_Activated(NSObject sender){
            NSComboBox comboBox = sender as NSComboBox;
            CurrentViewModel.SelectedIndex = (int)comboBox.SelectedIndex;
            CurrentViewModel.TextBoxTextEnteredCommnad.Execute();
        }

        /// <summary>
        /// This maps Off to 0 and On to 1; a mixed state matches neither branch and leaves the
        /// value unchanged.
        /// </summary>
        private void checkbox_Activated(object sender, EventArgs e)
        {
            NSButton btn = sender as NSButton;
            if (btn.State == NSCellStateValue.Off)
            {
                CurrentViewModel.IsOutAndBackForTime = 0;
            }
            else if (btn.State == NSCellStateValue.On)
            {
                CurrentViewModel.IsOutAndBackForTime = 1;
            }
            // The command runs whichever branch was taken, including when neither matched.
            CurrentViewModel.TextBoxTextEnteredCommnad.Execute();
        }

        [Outlet]
        NSTextField autoLapLbl { get; set; }

        [Outlet]
        NSButton btnAutoLap { get; set; }

        [Outlet]
        NSButton btnBack { get; set; }

        [Outlet]
        NSButton btnTraining { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        [Outlet]
        NSComboBox timeDropdown { get; set; }

        [Outlet]
        NSTextField timeHoursDataTextField { get; set; }

        [Outlet]
        NSTextField TimeHoursLabel { get; set; }

        [Outlet]
        NSTextField timeMinutesDataTextField { get; set; }

        [Outlet]
        NSTextField TimeMinutesLabel { get; set; }

        [Outlet]
        NSButton timeOutandBackCheckMarkButton { get; set; }

        [Outlet]
        NSTextField TimeOutBackLabel { get; set; }

        [Outlet]
        NSTextField timeSecondsDataTextField { get; set; }

        [Outlet]
        NSTextField TimeSecondsLabel { get; set; }

        [Outlet]
        NSTextField TimeTileLabel { get; set; }

        [Outlet]
        NSTextField trainingPagesLbl { get; set; }

        /// <summary>
        /// This disposes each connected outlet and sets it to null; the null checks make a repeat
        /// call or an unconnected outlet harmless.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnAutoLap != null) {
                btnAutoLap.Dispose();
                btnAutoLap = null;
            }

            if (btnBack != null) {
                btnBack.Dispose();
                btnBack = null;
            }

            if (btnTraining != null) {
                btnTraining.Dispose();
                btnTraining = null;
            }

            if (lblTitle != null) {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (timeDropdown != null) {
                timeDropdown.Dispose();
                timeDropdown = null;
            }

            if (timeHoursDataTextField != null) {
                timeHoursDataTextField.Dispose();
                timeHoursDataTextField = null;
            }

            if (TimeHoursLabel != null) {
                TimeHoursLabel.Dispose();
                TimeHoursLabel = null;
            }

            if (timeMinutesDataTextField != null) {
                timeMinutesDataTextField.Dispose();
                timeMinutesDataTextField = null;
            }

            if (TimeMinutesLabel != null) {
                TimeMinutesLabel.Dispose();
                TimeMinutesLabel = null;
            }

            if (timeOutandBackCheckMarkButton != null) {
                timeOutandBackCheckMarkButton.Dispose();
                timeOutandBackCheckMarkButton = null;
            }

            if (TimeOutBackLabel != null) {
                TimeOutBackLabel.Dispose();
                TimeOutBackLabel = null;
            }

            if (timeSecondsDataTextField != null) {
                timeSecondsDataTextField.Dispose();
                timeSecondsDataTextField = null;
            }

            if (TimeSecondsLabel != null) {
                TimeSecondsLabel.Dispose();
                TimeSecondsLabel = null;
            }

            if (TimeTileLabel != null) {
                TimeTileLabel.Dispose();
                TimeTileLabel = null;
            }

            if (trainingPagesLbl != null) {
                trainingPagesLbl.Dispose();
                trainingPagesLbl = null;
            }

            if (autoLapLbl != null) {
                autoLapLbl.Dispose();
                autoLapLbl = null;
            }
        }
    }
}
