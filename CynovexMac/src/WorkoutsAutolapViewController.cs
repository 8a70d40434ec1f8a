/*
 * Runs a macOS autolap settings screen for WorkoutsAutolapViewModel. On load it labels the screen
 * and copies two option lists, with their selected indexes, into combo boxes. It also binds the
 * time and distance entry fields, the unit label and the visibility of the two panels to
 * view-model properties. Choosing an autolap option stores its index and runs SaveCommand.
 * Choosing a lap completion goal stores its index and passes a Picker to
 * PickerSelectionChangedCommnad.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
	/// <summary>
	/// MvxViewFor ties this controller to WorkoutsAutolapViewModel, which is why ViewModel is cast
	/// to that type in ViewDidLoad and in both actions.
	/// </summary>
	[MvxViewFor(typeof(WorkoutsAutolapViewModel))]
	[Register("WorkoutsAutolapViewController")]
	public class WorkoutsAutolapViewController : BaseViewController
	{
		/// <summary>
		/// Used by the runtime when it wraps an existing native instance.
		/// </summary>
		public WorkoutsAutolapViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		/// <summary>
		/// Called when the controller is unarchived from a nib or storyboard.
		/// </summary>
		[Export("initWithCoder:")]
		public WorkoutsAutolapViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Creates the controller in code and loads its view from the WorkoutsAutolapView nib in
		/// the main bundle.
		/// </summary>
		public WorkoutsAutolapViewController() : base("WorkoutsAutolapView", NSBundle.MainBundle)
		{
			Initialize();
		}

		/// <summary>
		/// Each of the three constructors calls this, so setup placed here runs however the
		/// controller is created.
		/// </summary>
		void Initialize()
		{
        }

        /// <summary>
        /// Hides the base View with a typed one; the cast throws InvalidCastException if the root
        /// view is not a WorkoutsAutolapView.
        /// </summary>
        public new WorkoutsAutolapView View
        {
			 get { return (WorkoutsAutolapView)base.View; }
		}

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.WantsLayer = true;

            // The resource text on lapCompletionGoalLabel is only a starting value, because the
            // set below also binds that label to LapCompletionTitle and applying it overwrites
            // this text.
            autoLapLabel.StringValue = Cynovex.AppResources.autolap;
            lapCompletionGoalLabel.StringValue = Cynovex.AppResources.Lap_Completion_Goal;


            // Bindings added to this set take effect only when set.Apply runs below, while the
            // title and back button bindings are applied at once.
            var set = this.CreateBindingSet<WorkoutsAutolapViewController, WorkoutsAutolapViewModel>();
            this.CreateBinding(lblTitle)
                .To((WorkoutsAutolapViewModel vm) => vm.ViewName).Apply();

            this.CreateBinding(btnBack)
            .To((WorkoutsAutolapViewModel vm) => vm.BackCommand).Apply();


            var viewModel = (WorkoutsAutolapViewModel)ViewModel;

            // The items are copied once rather than bound, and RemoveAll first drops any items
            // from the nib so the list matches AutolapPickerData before the stored index is
            // selected.
            this.autoRunDropdown.RemoveAll();
            foreach (var pickerItem in viewModel.AutolapPickerData)
            {
                this.autoRunDropdown.Add(new NSString(pickerItem));
            }
            autoRunDropdown.SelectItem(viewModel.AutolapSelectedIndex);

            lapCompletionGoalDropdown.RemoveAll();
			foreach (var item in viewModel.LapComplettionGoalPickerData)
            {
                lapCompletionGoalDropdown.Add(new NSString(item));                    
            }
			lapCompletionGoalDropdown.SelectItem(viewModel.TimeOrDistancePickerIndex);
           
			set.Bind(hoursDataTextField).For(v => v.StringValue).To(vm => vm.Hours);
			set.Bind(minutesDataTextField).For(v => v.StringValue).To(vm => vm.Minutes);
			set.Bind(secondsDataTextField).For(v => v.StringValue).To(vm => vm.Seconds);
			set.Bind(txtDistanceUnit).For(v => v.StringValue).To(vm => vm.DistanceUnits);
			set.Bind(distanceDataTextField).For(v => v.StringValue).To(vm => vm.Distance);
			set.Bind(lapCompletionGoalLabel).For(v => v.StringValue).To(vm => vm.LapCompletionTitle);
			// distanceView is hidden exactly when IsVisible is true, and timeView binds the same
			// flag through the converter registered as Inverse, so one property switches both
			// panels.
			set.Bind(distanceView).For(v => v.Hidden).To(vm => vm.IsVisible);
			set.Bind(timeView).For(v => v.Hidden).To(vm => vm.IsVisible).WithConversion("Inverse");
			set.Bind(lapCompletionGoalDropdown).For(v => v.Hidden).To(vm => vm.IsDropdownVisible).WithConversion("Inverse");
            set.Apply();

			// The same command handles the end of editing in all four entry fields: hours,
			// minutes, seconds and distance.
			this.CreateBinding(secondsDataTextField).For("EditingEnded")
                .To((WorkoutsAutolapViewModel vm) => vm.TextBoxTextEnteredCommnad).Apply();

			this.CreateBinding(minutesDataTextField).For("EditingEnded")
				.To((WorkoutsAutolapViewModel vm) => vm.TextBoxTextEnteredCommnad).Apply();

			this.CreateBinding(hoursDataTextField).For("EditingEnded")
				.To((WorkoutsAutolapViewModel vm) => vm.TextBoxTextEnteredCommnad).Apply();
            
			this.CreateBinding(distanceDataTextField).For("EditingEnded")
				.To((WorkoutsAutolapViewModel vm) => vm.TextBoxTextEnteredCommnad).Apply();
        }

        /// <summary>
        /// Outlets are filled when the nib loads, so they are null until then and are first used in
        /// ViewDidLoad.
        /// </summary>
        [Outlet]
        NSTextField autoLapLabel { get; set; }

        [Outlet]
        NSComboBox autoRunDropdown { get; set; }

        [Outlet]
        NSButton btnBack { get; set; }

        [Outlet]
        NSTextField distanceDataTextField { get; set; }

        [Outlet]
        NSView distanceView { get; set; }

        [Outlet]
        NSTextField hoursDataTextField { get; set; }

        [Outlet]
        NSComboBox lapCompletionGoalDropdown { get; set; }

        [Outlet]
        NSTextField lapCompletionGoalLabel { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        [Outlet]
        NSTextField minutesDataTextField { get; set; }

        [Outlet]
        NSTextField secondsDataTextField { get; set; }

        [Outlet]
        NSView timeView { get; set; }

        [Outlet]
        NSTextField txtDistanceUnit { get; set; }

        [Action("autoRunDropDownMethod:")]
        void autoRunDropDownMethod(NSObject sender)
        {
			var picker = new Cynovex.Code.ViewModels.HomeModels.WatchSettings.Picker();
			picker.PickerName = "cmbAutolap";
			// With no selection (text typed that matches no item) SelectedValue is null, and so is
			// the picker's value.
			picker.SelectedValue = autoRunDropdown.SelectedValue?.ToString();
            
			var viewModel = (WorkoutsAutolapViewModel)base.ViewModel;
			// SelectedIndex is -1 when no item is selected, and that value is stored as it is
			// before SaveCommand runs with this controller as its parameter.
			viewModel.AutolapSelectedIndex = (int)autoRunDropdown.SelectedIndex;
            viewModel.SaveCommand.Execute(this);
        }
       
        [Action("lapCompletionGoalDropdownMethod:")]
        void lapCompletionGoalDropdownMethod(NSObject sender)
        {
			var picker = new Cynovex.Code.ViewModels.HomeModels.WatchSettings.Picker();
            picker.PickerName = "cmbLapCompletionGoal";
            picker.SelectedValue = lapCompletionGoalDropdown.SelectedValue?.ToString();

			var viewModel = (WorkoutsAutolapViewModel)base.ViewModel;
			// The index is stored before the command executes, so the command sees the new
			// TimeOrDistancePickerIndex together with the picker's name and selected text.
			viewModel.TimeOrDistancePickerIndex = (int)lapCompletionGoalDropdown.SelectedIndex;
			viewModel.PickerSelectionChangedCommnad.Execute(picker);
		}

        /// <summary>
        /// Disposes each of the thirteen outlets and sets it to null, and the null checks make a
        /// second call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (autoRunDropdown != null)
            {
                autoRunDropdown.Dispose();
                autoRunDropdown = null;
            }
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
            if (distanceView != null)
            {
                distanceView.Dispose();
                distanceView = null;
            }
            if (hoursDataTextField != null)
            {
                hoursDataTextField.Dispose();
                hoursDataTextField = null;
            }
            if (lapCompletionGoalDropdown != null)
            {
                lapCompletionGoalDropdown.Dispose();
                lapCompletionGoalDropdown = null;
            }
            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }
            if (minutesDataTextField != null)
            {
                minutesDataTextField.Dispose();
                minutesDataTextField = null;
            }
            if (lapCompletionGoalLabel != null)
            {
                lapCompletionGoalLabel.Dispose();
                lapCompletionGoalLabel = null;
            }
            if (secondsDataTextField != null)
            {
                secondsDataTextField.Dispose();
                secondsDataTextField = null;
            }
            if (timeView != null)
            {
                timeView.Dispose();
                timeView = null;
            }
            if (txtDistanceUnit != null)
            {
                txtDistanceUnit.Dispose();
                txtDistanceUnit = null;
            }
            if (autoLapLabel != null)
            {
                autoLapLabel.Dispose();
                autoLapLabel = null;
            }
        }
    }

}
