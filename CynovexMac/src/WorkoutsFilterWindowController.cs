/*
 * Runs the workout sport filter window: the parameterless constructor loads the
 * WorkoutsFilterWindow nib and calls Initialize, which localizes titles, styles the separator and
 * buttons, and binds the six sport checkboxes' State to selection flags and both buttons to filter
 * and cancel commands. Only that constructor calls Initialize; the handle and coder constructors
 * leave outlets unbound.
 */
using System;

using Foundation;
using AppKit;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.UI;
using Cynovex;
using Cynovex.Code;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
    [Register("WorkoutsFilterWindowController")]
	public partial class WorkoutsFilterWindowController : BaseWindowController
    {
		/// <summary>
		/// Typed reference to the view model that is also handed to the base as baseViewModel.
		/// </summary>
		private WorkoutsFilterViewModel currentViewModel;


		public WorkoutsFilterWindowController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public WorkoutsFilterWindowController(NSCoder coder) : base(coder)
		{
		}

		public WorkoutsFilterWindowController() : base("WorkoutsFilterWindow")
		{
			Initialize();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		public override void WindowDidLoad()
		{
			// WindowDidLoad makes the view model that Initialize then binds; baseViewModel must be
			// set before base.WindowDidLoad reads it.
			currentViewModel = new WorkoutsFilterViewModel();
			baseViewModel = currentViewModel;
			base.WindowDidLoad();
		}

		private void Initialize()
		{
			// Reading Window here forces the window to load, so outlets are connected and
			// WindowDidLoad has made currentViewModel before they are used below.
			Window.ContentView.WantsLayer = true;

			// The title is copied once, not bound, so later changes to Title do not reach the
			// label.
			titleLabel.StringValue = currentViewModel.Title;

			separatorLine.WantsLayer = true;
			separatorLine.Layer.BackgroundColor = NSColor.Gray.CGColor;

			runSport.Title = AppResources.Run;
			bikeSport.Title = AppResources.Bike;
			swimSport.Title = AppResources.Swim;
			otherSport.Title = AppResources.other;
			multiSport.Title = AppResources.multi;
			allSport.Title = AppResources.show_all;
			FilterButton.Title = AppResources.filter;
			cancelButton.Title = AppResources.Cancel;

			var set = this.CreateBindingSet<WorkoutsFilterWindowController, WorkoutsFilterViewModel>();


			set.Bind(runSport).For("State").To(vm => vm.IsRunSelected);
			set.Bind(bikeSport).For("State").To(vm => vm.IsBikeSelected);
			set.Bind(swimSport).For("State").To(vm => vm.IsSwimSelected);
			set.Bind(otherSport).For("State").To(vm => vm.IsOtherSelected);
			set.Bind(multiSport).For("State").To(vm => vm.IsMultiSelected);

			set.Bind(allSport).For("State").To(vm => vm.IsAllSelected);

			// Without For, a button binding targets its click, so pressing runs the command;
			// Enabled separately follows IsFilterEnabled.
			set.Bind(FilterButton).To(vm => vm.FilterCommand);
			set.Bind(cancelButton).To(vm => vm.CancelCommand);
			set.Bind(FilterButton).For("Enabled").To(vm => vm.IsFilterEnabled);



			set.Apply();

			// Cancel's gray fill is drawn on its layer, which exists only after WantsLayer is set.
			cancelButton.WantsLayer = true;
			cancelButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            Mac_Utility.SetButtonTitleColor(FilterButton, NSColor.White);
            Mac_Utility.SetButtonTitleColor(cancelButton, NSColor.White);
		}

		/// <summary>
		/// Hides the base Window with a typed cast, which throws InvalidCastException if the nib's
		/// window is another class.
		/// </summary>
		public new WorkoutsFilterWindow Window
        {
            get { return (WorkoutsFilterWindow)base.Window; }
        }
	}
}
