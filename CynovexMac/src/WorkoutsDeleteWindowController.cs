/*
 * Controller for the dialog that asks whether to delete workouts, with options to delete them from
 * the watch and from the cloud as well. The two int flags given to the constructor are kept until
 * WindowDidLoad. There they build the view model, which becomes the base controller's view model
 * before the base method runs. It then fills titles from the view model and resources, hides
 * options the view model reports as unavailable, and binds the checkbox states and the Delete and
 * Cancel buttons to the view model.
 */
using System;
using Foundation;
using AppKit;
using Cynovex;
using Cynovex.Code.ViewModels;
using MvvmCross.Binding.BindingContext;
using System.Resources;

namespace CynoVex.Mac
{
	[Register("WorkoutsDeleteWindowController")]
	public class WorkoutsDeleteWindowController : BaseWindowController
	{
		public WorkoutsDeleteWindowController(IntPtr handle) : base(handle) { }

		[Export("initWithCoder:")]
		public WorkoutsDeleteWindowController(NSCoder coder) : base(coder) { }

		/// <summary>
		/// Passed unchanged to WorkoutsDeleteViewModel; read only in WindowDidLoad.
		/// </summary>
		int deleteFromWatch;
		int deleteFromCloud;
		WorkoutsDeleteViewModel currentViewModel;

		/// <summary>
		/// Loads the nib named WorkoutsDeleteWindow; the IntPtr and coder constructors leave both
		/// flags at 0.
		/// </summary>
		public WorkoutsDeleteWindowController(int isDeleteFromWatch, int isDeleteFromCloud) : base("WorkoutsDeleteWindow")
		{
			this.deleteFromWatch = isDeleteFromWatch;
			this.deleteFromCloud = isDeleteFromCloud;
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		/// <summary>
		/// Hides the base Window with the typed window class; the cast throws if the nib's window
		/// is of another class.
		/// </summary>
		public new WorkoutsDeleteWindow Window
		{
			get
			{
				return (WorkoutsDeleteWindow)base.Window;
			}
		}

		public override void WindowDidLoad()
		{
			currentViewModel = new WorkoutsDeleteViewModel(deleteFromWatch, deleteFromCloud);
			// Assigned before base.WindowDidLoad runs, so any use of baseViewModel there finds
			// this instance.
			this.baseViewModel = currentViewModel;
			Window.ContentView.WantsLayer = true;
			base.WindowDidLoad();
			// WantsLayer must be set first, because Layer is needed to paint the gray separator
			// background.
			separatorView.WantsLayer = true;
			separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
			lblTitle.StringValue = this.currentViewModel.Title;
			lblSubTitle.StringValue = this.currentViewModel.SubTitle;
			btnDeleteFromWatch.Title = currentViewModel.DeleteFromWatchTitle;
			btnCancel.Title = AppResources.Cancel;
			btnDelete.Title = AppResources.yes;
            // A value of 0 hides the option; any other value leaves it visible.
            if(currentViewModel.WatchConnected == 0){
                btnDeleteFromWatch.Hidden = true;
            }
            if(currentViewModel.DeleteFromCloudEnabled == 0){
                btnDeleteFromCloud.Hidden = true;
            }

			// Each checkbox's State is bound to the view model's matching selected flag, and the
			// two buttons are bound to its commands.
			this.CreateBinding(btnDeleteFromWatch).For(b => b.State).To<WorkoutsDeleteViewModel>(viewModel => viewModel.DeleteFromWatchSelected).Apply();
			this.CreateBinding(btnDeleteFromCloud).For(b => b.State).To<WorkoutsDeleteViewModel>(viewModel => viewModel.DeleteFromCloudSelected).Apply();
			this.CreateBinding(btnDelete).To<WorkoutsDeleteViewModel>(vm => vm.DeleteCommand).Apply();
			this.CreateBinding(btnCancel).To<WorkoutsDeleteViewModel>(vm => vm.CancelCommand).Apply();

			btnCancel.WantsLayer = true;
			// The gray Cancel background is painted on the layer enabled on the line before.
			btnCancel.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

			Mac_Utility.SetButtonTitleColor(btnCancel, NSColor.White);
			Mac_Utility.SetButtonTitleColor(btnDelete, NSColor.White);
		}

		#region Controls
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnDelete { get; set; }

		[Outlet]
		AppKit.NSButton btnDeleteFromCloud { get; set; }

		[Outlet]
		AppKit.NSButton btnDeleteFromWatch { get; set; }

		[Outlet]
		AppKit.NSTextField lblSubTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lblTitle { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }
		#endregion

		void ReleaseDesignerOutlets()
		{
			if (btnDeleteFromWatch != null)
			{
				btnDeleteFromWatch.Dispose();
				btnDeleteFromWatch = null;
			}

			if (btnCancel != null)
			{
				btnCancel.Dispose();
				btnCancel = null;
			}

			if (btnDelete != null)
			{
				btnDelete.Dispose();
				btnDelete = null;
			}

			if (btnDeleteFromCloud != null)
			{
				btnDeleteFromCloud.Dispose();
				btnDeleteFromCloud = null;
			}

			if (lblSubTitle != null)
			{
				lblSubTitle.Dispose();
				lblSubTitle = null;
			}

			if (lblTitle != null)
			{
				lblTitle.Dispose();
				lblTitle = null;
			}

			if (separatorView != null)
			{
				separatorView.Dispose();
				separatorView = null;
			}
		}
	}
}
