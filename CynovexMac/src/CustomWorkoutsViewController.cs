/*
 * Controller for the custom workouts screen, tied to CustomWorkoutsViewModel. ViewDidLoad fills
 * the run, title and sport type labels from AppResources, keeps the view model and calls loaddata.
 * loaddata registers the cell nib and binds a CustomWorkoutsTableViewSource to the view model's
 * CustomWorkoutsItemSource. It then turns off selection highlighting, colours the separator and
 * reloads the table.
 */
using System;
using System.Linq;

using Foundation;
using AppKit;
using Cynovex;
using Cynovex.Code.ViewModels;
using MvvmCross.Core.ViewModels;


using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Mac.Binding;

namespace CynoVex.Mac
{
    [MvvmCross.Core.ViewModels.MvxViewFor(typeof(CustomWorkoutsViewModel))]
    [Register ("CustomWorkoutsViewController")]
    public class CustomWorkoutsViewController : BaseViewController
    {
		/// <summary>
		/// Set with an as-cast, so it is null if the bound view model is some other type.
		/// </summary>
		private CustomWorkoutsViewModel currentViewModel;

		#region Constructors

		// Called when created from unmanaged code
		public CustomWorkoutsViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public CustomWorkoutsViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public CustomWorkoutsViewController () : base ("CustomWorkoutsView", NSBundle.MainBundle)
		{
			Initialize ();
		}

        void Initialize()
        {

        }
		#endregion

		#region Props
		/// <summary>
		/// Direct cast of base.View; throws InvalidCastException if the nib's view is not a
		/// CustomWorkoutsView.
		/// </summary>
		public new CustomWorkoutsView View
		{
			get { return (CustomWorkoutsView)base.View; }
		}
		#endregion

		#region NSViewController

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			runLabel.StringValue = AppResources.Run;
			title.StringValue = AppResources.Custom_Workouts;
			sportType.StringValue = AppResources.sporttype;
			currentViewModel = ViewModel as CustomWorkoutsViewModel;
			loaddata ();

		}

		public void loaddata () {
			// The nib is registered under CustomWorkoutsTableViewCell.Key before the source exists
			// and before the table reloads.
			customWorkoutsTableview.RegisterNib (CustomWorkoutsTableViewCell.Nib, CustomWorkoutsTableViewCell.Key);
			// Each call to this public method builds a new source and binding and replaces the
			// table's Source.
			var tableSource = new CustomWorkoutsTableViewSource (customWorkoutsTableview);
			var set = this.CreateBinding (tableSource);
			set.For (s => s.CustomWorkoutsSource).To<CustomWorkoutsViewModel> (vm => vm.CustomWorkoutsItemSource).Apply ();
			customWorkoutsTableview.Source = tableSource;
			customWorkoutsTableview.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

			View.WantsLayer = true;
			seperatorView.WantsLayer = true;
			seperatorView.Layer.BackgroundColor = NSColor.LightGray.CGColor;

			// Reload runs after the source is bound and assigned, so the table asks the new source
			// for its rows.
			customWorkoutsTableview.ReloadData ();

		}

		[Outlet]
		NSTableView customWorkoutsTableview { get; set; }

		[Outlet]
		AppKit.NSButton backButton { get; set; }

		[Outlet]
		AppKit.NSTextField sportType { get; set; }

		[Outlet]
		AppKit.NSTextField title { get; set; }

		[Outlet]
		AppKit.NSTextField runLabel { get; set; }


		[Outlet]
		NSView seperatorView { get; set; }

		#endregion

		/// <summary>
		/// Releases the outlets declared here, disposing each that is set and nulling it, so
		/// repeated calls do nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (backButton != null) {
				backButton.Dispose ();
				backButton = null;
			}

			if (sportType != null) {
				sportType.Dispose ();
				sportType = null;
			}

			if (title != null) {
				title.Dispose ();
				title = null;
			}

			if (runLabel != null) {
				runLabel.Dispose ();
				runLabel = null;
			}

			if (seperatorView != null) {
				seperatorView.Dispose ();
				seperatorView = null;
			}

			if (customWorkoutsTableview != null) {
				customWorkoutsTableview.Dispose ();
				customWorkoutsTableview = null;
			}
		}
    }
}
