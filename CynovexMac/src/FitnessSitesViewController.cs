/*
 * Controller for the fitness sites screen, tied to FitnessSitesViewModel. It lists the view
 * model's FitnessSitesItemSource in a table through a SettingsTableViewSource and routes row
 * selection to the view model's TableSelectionCommand.
 */
using System;
using AppKit;
using Foundation;
using Cynovex.Code.ViewModels;
using MvvmCross.Binding.Mac.Binding;
using MvvmCross.Binding.Mac.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;

namespace CynoVex.Mac
{
    [MvvmCross.Core.ViewModels.MvxViewFor(typeof(FitnessSitesViewModel))]
    [Register("FitnessSitesViewController")]
	public class FitnessSitesViewController : BaseViewController
    {

		private FitnessSitesViewModel currentViewModel;

        public FitnessSitesViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }
		
        [Export("initWithCoder:")]
		public FitnessSitesViewController (NSCoder coder) : base(coder)
        {
            Initialize();
        }
		
		public FitnessSitesViewController () : base("FitnessSitesView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {

        }

		#region Props
		/// <summary>
		/// Direct cast of base.View; throws InvalidCastException if the nib's view is not a
		/// FitnessSitesView.
		/// </summary>
		public new FitnessSitesView View
		{
			get { return (FitnessSitesView)base.View; }
		}
		#endregion

		#region NSViewController

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			currentViewModel = ViewModel as FitnessSitesViewModel;
			loaddata ();

		}

		public void loaddata () {
			// Only the arrow cell nib is registered here, before the source is created.
			tableView.RegisterNib (TitleWithArrowCellView.Nib, TitleWithArrowCellView.Key);
			var tableSource = new SettingsTableViewSource (tableView, null);
			var set = this.CreateBinding (tableSource);
			// Each For/To pair is applied on its own, so items and the selection command are two
			// separate bindings on the same source.
			set.For(s => s.SettingsItemSource).To<FitnessSitesViewModel>(vm => vm.FitnessSitesItemSource).Apply();
			set.For(s => s.SelectionChangedCommand).To<FitnessSitesViewModel>(vm => vm.TableSelectionCommand).Apply();
			tableView.Source = tableSource;
		}


		[Outlet]
		AppKit.NSTableView tableView { get; set; }

		#endregion

		/// <summary>
		/// Disposes and nulls the table outlet if set, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (tableView != null) {
				tableView.Dispose ();
				tableView = null;
			}
		}
    }
}
