/*
 * Sets up a window for comparing workouts. The string-taking constructor builds
 * WorkoutsCompareViewModel from the workout data, styles the controls, binds the Cancel and
 * Compare buttons to the view model's commands, and fills both tables from its WorkoutsItemSource.
 * Three radio-style buttons each set one selection flag on the view model, and
 * Handle_PropertyChanged redraws their On and Off images from those flags.
 */
using System;
using AppKit;
using Foundation;
using Cynovex.Code.ViewModels;
using MvvmCross.Binding.BindingContext;


namespace CynoVex.Mac
{
	[Register("WorkoutsCompareWindowController")]
	public partial class WorkoutsCompareWindowController : BaseWindowController
	{
		#region Computed Properties

		/// <summary>
		/// Typed view of base.Window; the cast throws if the loaded window is not a
		/// WorkoutsCompareWindow.
		/// </summary>
		public new WorkoutsCompareWindow Window
		{
			get { return (WorkoutsCompareWindow)base.Window; }
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		#endregion

		#region Constructors

		WorkoutsCompareViewModel currentViewModel;
		private String workoutsData;

		public WorkoutsCompareWindowController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public WorkoutsCompareWindowController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Initialize runs inside the constructor, so the outlets are configured before the caller
		/// receives the controller.
		/// </summary>
		public WorkoutsCompareWindowController(string workouts)	: base("WorkoutsCompareWindow") 
		{
			this.workoutsData = workouts;
			this.Initialize();
		}

		#endregion

		public override void WindowDidLoad()
		{
			// Copies the view model that Initialize created, before the base call runs.
			baseViewModel = currentViewModel;
			base.WindowDidLoad();

		}

		/// <summary>
		/// Initializes the view
		/// </summary>
		private void Initialize()
		{
			// The view model must exist before Window is first read on the next line. Reading it
			// loads the nib, and loading calls WindowDidLoad, which copies currentViewModel into
			// baseViewModel.
			this.currentViewModel = new WorkoutsCompareViewModel(workoutsData);

			Window.ContentView.WantsLayer = true;

			radioButtonsBackgroundview.WantsLayer = true;
			radioButtonsBackgroundview.Layer.BackgroundColor = NSColor.LightGray.CGColor;

			titleLable.StringValue = this.currentViewModel.Title;

			separatorView.WantsLayer = true;
			separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;

			btnRunToRun.Title = this.currentViewModel.compareTitle1;
			btnBikeToBike.Title = this.currentViewModel.compareTitle2;
			btnOtherToOther.Title = this.currentViewModel.compareTitle4;
			compareButton.Title = this.currentViewModel.compareButtonTitle;
			cancelButton.Title = this.currentViewModel.CancelButtonTitle;

			this.CreateBinding(cancelButton).To((WorkoutsCompareViewModel vm) => vm.CancelCommand).Apply();
			this.CreateBinding(compareButton).To((WorkoutsCompareViewModel vm) => vm.CompareCommand).Apply();

			// Each button only sets its flag to 1; the images change later in
			// Handle_PropertyChanged, not here.
			btnRunToRun.Activated += (sender, e) => 
			{
				this.currentViewModel.IsRuntoRunSelected = 1;
			};

			btnBikeToBike.Activated += (sender, e) => 
			{
				this.currentViewModel.IsBikeToBikeSelected = 1;
			};

			btnOtherToOther.Activated += (sender, e) => 
			{
				this.currentViewModel.IsOtherToOtherSelected = 1;
			};
			// declutter table view
			this.rightTableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
			this.leftTableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

			// set tags for compare tables
			this.leftTableView.Tag = 1;
			this.rightTableView.Tag = 2;

			rightTableView.RegisterNib(CompareWorkoutCell.Nib, CompareWorkoutCell.Key);
			leftTableView.RegisterNib(CompareWorkoutCell.Nib,CompareWorkoutCell.Key);

			var rightTableViewSource = new WorkoutsTableViewSource(rightTableView, true, 0);
			this.CreateBinding(rightTableViewSource).For(s => s.WorkoutsItemSource).To((WorkoutsCompareViewModel vm) => vm.WorkoutsItemSource).Apply();
			this.rightTableView.Source = rightTableViewSource;

			var leftTableViewSource = new WorkoutsTableViewSource(leftTableView, true, 0);
			this.CreateBinding(leftTableViewSource).For(s => s.WorkoutsItemSource).To((WorkoutsCompareViewModel vm) => vm.WorkoutsItemSource).Apply();
			this.leftTableView.Source = leftTableViewSource;

			cancelButton.WantsLayer = true;
			cancelButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			Mac_Utility.SetButtonTitleColor(cancelButton, NSColor.White);
			Mac_Utility.SetButtonTitleColor(compareButton, NSColor.White);
			// Only btnRunToRun gets its title colour here; Handle_PropertyChanged sets it for all
			// three buttons.
			Mac_Utility.SetButtonTitleColor(btnRunToRun, NSColor.Black);
		}

		public override void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.Handle_PropertyChanged(sender, e);
			// All three images are reset to Off, then each button whose flag is 1 is switched On.
			// If several flags are 1, several buttons show On.
			this.btnRunToRun.Image = NSImage.ImageNamed("radioButton_Off");
			this.btnBikeToBike.Image = NSImage.ImageNamed("radioButton_Off");
			this.btnOtherToOther.Image = NSImage.ImageNamed("radioButton_Off");
			if (this.currentViewModel.IsRuntoRunSelected == 1)
			{
				this.btnRunToRun.Image = NSImage.ImageNamed("radioButton_On");
			}
			if (this.currentViewModel.IsBikeToBikeSelected == 1)
			{
				this.btnBikeToBike.Image = NSImage.ImageNamed("radioButton_On");
			}
			if (this.currentViewModel.IsOtherToOtherSelected == 1)
			{
				this.btnOtherToOther.Image = NSImage.ImageNamed("radioButton_On");
			}
			// The title colours are set again after the images change, for all three buttons.
			Mac_Utility.SetButtonTitleColor(btnRunToRun, NSColor.Black);
			Mac_Utility.SetButtonTitleColor(btnBikeToBike, NSColor.Black);
			Mac_Utility.SetButtonTitleColor(btnOtherToOther, NSColor.Black);
		}
	}
}
