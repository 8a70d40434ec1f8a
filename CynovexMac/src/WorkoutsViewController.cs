/*
 * Drives a Mac workouts list screen by binding its nib controls to a WorkoutsViewModel through
 * MvvmCross. ViewDidLoad stores the view model, shows a loading message and then calls loaddata,
 * which sets up the table source, binds the buttons' commands, enabled states, titles and
 * tooltips, and fills the sort pop-up. A PropertyChanged handler then shows or hides the table's
 * scroll view and moves the table's selected row when the view model changes. Each appearance
 * reloads the table, and each disappearance clears selection in both the view model and the table.
 */
using AppKit;
using Cynovex;
using Cynovex.Code.ViewModels;
using Foundation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using System;

namespace CynoVex.Mac
{
    /// <summary>
    /// WorkoutsViewController
    /// </summary>
	[MvxViewFor (typeof(WorkoutsViewModel))]
	[Register ("WorkoutsViewController")]
	public class WorkoutsViewController : BaseViewController
    {
		/// <summary>
		/// Set once in ViewDidLoad with an "as" cast, so it is null if the bound view model is some
		/// other type, and loaddata would then throw when it reads ScrollTableToRowIndex.
		/// </summary>
		WorkoutsViewModel currentViewModel;
		/// <summary>
		/// Created in loaddata; Handle_PropertyChanged also uses it to move the selected row, so it
		/// must exist before the view model raises ScrollTableToRowIndex.
		/// </summary>
		WorkoutsTableViewSource workoutsTableViewSource;

		/// <summary>
		/// Used when the runtime wraps an existing native controller object.
		/// </summary>
		public WorkoutsViewController(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        /// <summary>
        /// Used when the controller is unarchived from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public WorkoutsViewController(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        /// <summary>
        /// Loads the nib named WorkoutsView from the main bundle.
        /// </summary>
        public WorkoutsViewController() : base("WorkoutsView", NSBundle.MainBundle)
        {
            this.Initialize();
        }

        /// <summary>
        /// All three constructors call this; it is empty, so all setup happens in ViewDidLoad.
        /// </summary>
        void Initialize()
        {
        }

        //strongly typed view accessor
        public new WorkoutsView View
        {
            get
            {
                // The cast throws InvalidCastException if the nib's root view is not a
                // WorkoutsView.
                return (WorkoutsView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.WantsLayer = true;
		    currentViewModel = this.ViewModel as WorkoutsViewModel;
			// Shown until the NoWorkouts binding in loaddata replaces the label text.
			noWorkoutsLabel.StringValue = Cynovex.AppResources.loading;

            this.CreateBinding(lblSelectAll).For((obj) => obj.Title).To((WorkoutsViewModel vm) => vm.SelectAllTitle).Apply();

            // Must run after currentViewModel is assigned, because loaddata reads it to build the
            // table source.
            loaddata();
		}

		/// <summary>
		/// Runs once from ViewDidLoad. The cell nib is registered before the source is created so
		/// that the source can make cells for the WorkoutCellView key.
		/// </summary>
		public void loaddata()
		{

			//Register to the view
			tableView.RegisterNib(
			   WorkoutCellView.Nib,                                        // the nib file with our template for this view
			   WorkoutCellView.Key                            // the key we defined
					   );

			// Rows are not highlighted by the table; selection is shown and tracked through the
			// view model instead.
			tableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

			// Plug the controller into the view
			workoutsTableViewSource = new WorkoutsTableViewSource(tableView,false, currentViewModel.ScrollTableToRowIndex);

            // The source's item list follows the view model's Mac item source, so table contents
            // update through this binding.
            this.CreateBinding(workoutsTableViewSource).For((obj) => obj.WorkoutsItemSource).To((WorkoutsViewModel vm) => vm.WorkoutsItemSourceMac).Apply();

			
			tableView.Source = workoutsTableViewSource;

            this.CreateBinding(btnUpload).To((WorkoutsViewModel vm) => vm.UploadWorkoutsCommand).Apply();
            // Upload and Delete both take their enabled state from IsUploadButtonEnable, so they
            // are enabled and disabled together.
            this.CreateBinding(btnUpload).For(btn => btn.Enabled).To((WorkoutsViewModel vm) => vm.IsUploadButtonEnable).Apply();
            this.CreateBinding(btnDelete).For(btn => btn.Enabled).To((WorkoutsViewModel vm) => vm.IsUploadButtonEnable).Apply();
            this.CreateBinding(noWorkoutsLabel).To((WorkoutsViewModel vm) => vm.NoWorkouts).Apply();
            this.CreateBinding(lblSelectAll).For(btn => btn.Enabled).To((WorkoutsViewModel vm) => vm.IsSelectAllButtonEnable).Apply();
            this.CreateBinding(lblSelectAll).For(btn => btn.State).To((WorkoutsViewModel vm) => vm.IsAllWorkoutSelected ).Apply();
            this.CreateBinding(lblSelectAll).To((WorkoutsViewModel vm) => vm.SelectAllWorkoutCommand).Apply();
            this.CreateBinding(btnFilter).To((WorkoutsViewModel vm) => vm.WorkoutsFilterCommand).Apply();
			this.CreateBinding(btnCompare).To((WorkoutsViewModel vm) => vm.WorkoutsCompareCommand).Apply();

            this.CreateBinding(btnSort).For(btn => btn.Enabled).To((WorkoutsViewModel vm) => vm.IsSelectAllButtonEnable).Apply();
            this.CreateBinding(btnCompare).For(btn => btn.Enabled).To((WorkoutsViewModel vm) => vm.IsSelectAllButtonEnable).Apply();
            this.CreateBinding(btnFilter).For(btn => btn.Enabled).To((WorkoutsViewModel vm) => vm.IsFilterButtonEnable).Apply();
            this.CreateBinding(sortButton).For(btn => btn.Enabled).To((WorkoutsViewModel vm) => vm.IsSelectAllButtonEnable).Apply();
            // Handle_PropertyChanged reads this same property and hides the scroll view when it
            // equals 0, so one value switches between the empty-state view and the table.
            this.CreateBinding(noWorkoutsCustomView).For(view => view.Hidden).To((WorkoutsViewModel vm) => vm.IsSelectAllButtonEnable).Apply();
            this.CreateBinding(btnUpload).For(button => button.Title).To((WorkoutsViewModel vm) => vm.Upload).Apply();
            this.CreateBinding(btnCompare).For(button => button.Title).To((WorkoutsViewModel vm) => vm.Compare).Apply();
            this.CreateBinding(btnRecords).For(button => button.Title).To((WorkoutsViewModel vm) => vm.Records).Apply();
            this.CreateBinding(btnDelete).For(button => button.Title).To((WorkoutsViewModel vm) => vm.Delete).Apply();
            this.CreateBinding(sortButton).For(button => button.Title).To((WorkoutsViewModel vm) => vm.Sort).Apply();
            this.CreateBinding(btnFilter).For(button => button.Title).To((WorkoutsViewModel vm) => vm.Filter).Apply();
            this.CreateBinding(btnUpload).For(button => button.ToolTip).To((WorkoutsViewModel vm) => vm.TipUpload).Apply();
            this.CreateBinding(btnCompare).For(button => button.ToolTip).To((WorkoutsViewModel vm) => vm.TipCompare).Apply();
            this.CreateBinding(btnRecords).For(button => button.ToolTip).To((WorkoutsViewModel vm) => vm.TipRecords).Apply();
            this.CreateBinding(btnDelete).For(button => button.ToolTip).To((WorkoutsViewModel vm) => vm.TipDelete).Apply();
            this.CreateBinding(btnSort).For(button => button.ToolTip).To((WorkoutsViewModel vm) => vm.TipSort).Apply();
            this.CreateBinding(btnFilter).For(button => button.ToolTip).To((WorkoutsViewModel vm) => vm.TipFilter).Apply();
            this.CreateBinding(btnRecords).To((WorkoutsViewModel vm) => vm.WorkoutRecordsCommand).Apply();
            this.CreateBinding(btnDelete).To((WorkoutsViewModel vm) => vm.DeleteWorkoutCommand).Apply();
			// Picking a sort entry runs SortWorkoutCommand with that entry's zero-based index.
			btnSort.Activated += BtnSort_Activated;
			this.btnSort.RemoveAllItems();
			this.btnSort.AddItems(((WorkoutsViewModel)this.ViewModel).sortByPickerData.ToArray());
			// Preselects the static WorkoutsSortIndex, which is shared by every instance, so the
			// sort choice carries over when the screen is built again; it must be a valid index
			// into sortByPickerData. The PropertyChanged subscription after this line is what
			// makes Handle_PropertyChanged run.
			this.btnSort.SelectItem(WorkoutsViewModel.WorkoutsSortIndex);
			((BaseViewModel)this.ViewModel).PropertyChanged += Handle_PropertyChanged;

        }

		/// <summary>
		/// Handle_s the property changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Exceptions are logged and not rethrown, so a failure here does not end the change
			// notification.
			try
			{
				// A null PropertyName throws here, and the catch below only logs it.
				if (e.PropertyName.Equals("IsSelectAllButtonEnable"))
				{
					// For example, a value of 0 hides the table's scroll view, and a value of 3
					// shows it.
					if (currentViewModel.IsSelectAllButtonEnable == 0)
					{
						scrollView.Hidden = true;
					}
					else
					{
						scrollView.Hidden = false;
					}
				}
				if (e.PropertyName.Equals("ScrollTableToRowIndex"))
				{
					// This moves the table's selection to the view model's row index, for example
					// 4 selects the fifth row.
					workoutsTableViewSource.UpdateTableViewSelectedRow(currentViewModel.ScrollTableToRowIndex);
				}
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex);
			}
		}

		void BtnSort_Activated(object sender, EventArgs e)
		{
			// This expects the sender to be an NSPopUpButton; any other sender makes the next line
			// throw.
			var currentNsPopUpButton = sender as NSPopUpButton;
			((WorkoutsViewModel)this.ViewModel).SortWorkoutCommand.Execute(currentNsPopUpButton.IndexOfSelectedItem);
		}

		public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // This rebuilds the rows each time the view appears, so changes made while it was
            // hidden are shown.
            tableView.ReloadData();
        }

		public override void ViewWillDisappear()
		{
			// The view model is cleared before the table, so the stored selection and the shown
			// selection both start empty next time.
			try
			{
				((WorkoutsViewModel)this.ViewModel).DeselectAllWorkouts();
				tableView.DeselectAll(this);
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex);
			}
		    // This runs after the try block, so the base call happens even if deselection throws.
		    base.ViewWillDisappear();
		}

		#region Outlates

        /// <summary>
        /// Outlets are connected from the nib and are null before the view loads.
        /// </summary>
        [Outlet]
		AppKit.NSButton btnCompare { get; set; }

		[Outlet]
		AppKit.NSButton btnDelete { get; set; }

		[Outlet]
		AppKit.NSButton btnFilter { get; set; }

		[Outlet]
		AppKit.NSButton btnRecords { get; set; }

		[Outlet]
		AppKit.NSButton btnRestore { get; set; }

		[Outlet]
		AppKit.NSPopUpButton btnSort { get; set; }

		[Outlet]
		AppKit.NSButton btnUpload { get; set; }

		[Outlet]
		AppKit.NSButton lblSelectAll { get; set; }

		[Outlet]
		AppKit.NSView noWorkoutsCustomView { get; set; }

		[Outlet]
		AppKit.NSTextField noWorkoutsLabel { get; set; }

		[Outlet]
		AppKit.NSTextField restoreSeparator { get; set; }

		[Outlet]
		AppKit.NSScrollView scrollView { get; set; }

		[Outlet]
		AppKit.NSButton sortButton { get; set; }

		[Outlet]
		AppKit.NSTableView tableView { get; set; }

		/// <summary>
		/// Each outlet is disposed and set to null after a null check, so a second call does
		/// nothing; bindings and handlers must not touch the outlets after this runs.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (noWorkoutsCustomView != null) {
				noWorkoutsCustomView.Dispose ();
				noWorkoutsCustomView = null;
			}

			if (scrollView != null) {
				scrollView.Dispose ();
				scrollView = null;
			}

			if (btnCompare != null) {
				btnCompare.Dispose ();
				btnCompare = null;
			}

			if (btnDelete != null) {
				btnDelete.Dispose ();
				btnDelete = null;
			}

			if (btnFilter != null) {
				btnFilter.Dispose ();
				btnFilter = null;
			}

			if (btnRecords != null) {
				btnRecords.Dispose ();
				btnRecords = null;
			}

			if (btnRestore != null) {
				btnRestore.Dispose ();
				btnRestore = null;
			}

			if (btnSort != null) {
				btnSort.Dispose ();
				btnSort = null;
			}

			if (btnUpload != null) {
				btnUpload.Dispose ();
				btnUpload = null;
			}

			if (lblSelectAll != null) {
				lblSelectAll.Dispose ();
				lblSelectAll = null;
			}

			if (noWorkoutsLabel != null) {
				noWorkoutsLabel.Dispose ();
				noWorkoutsLabel = null;
			}

			if (restoreSeparator != null) {
				restoreSeparator.Dispose ();
				restoreSeparator = null;
			}

			if (sortButton != null) {
				sortButton.Dispose ();
				sortButton = null;
			}

			if (tableView != null) {
				tableView.Dispose ();
				tableView = null;
			}
		}
		#endregion
	}
}
