/*
 * Builds one flat list for the records table and hands it to a table source. Before each of three
 * groups of view model items (run, bike, total) it inserts a header row, marked by HeaderType = 1.
 * It also binds the back button and the title label. Any exception during setup is caught and
 * logged, so a failure leaves the table only partly set up instead of crashing. RecordsView is the
 * typed root view that the controller's View property returns.
 */
using System;
using System.Collections.ObjectModel;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Cynovex;
using Cynovex.Code.DataModels;
using Cynovex.Code.ViewModels.HomeModels.Workouts;

namespace CynoVex.Mac
{
	[Register ("RecordsView")]
	public class RecordsView : NSView
	{
		public RecordsView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public RecordsView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}

	[MvxViewFor(typeof(RecordsViewModel))]
	[Register ("RecordsViewController")]
	public class RecordsViewController : BaseViewController
	{
		[Outlet]
		CustomBackView backButton { get; set; }

		[Outlet]
		AppKit.NSTableView recordsTableView { get; set; }

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }

		public RecordsViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public RecordsViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the "RecordsView" nib from the main bundle.
		/// </summary>
		public RecordsViewController () : base ("RecordsView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		/// <summary>
		/// Hides the base View with a typed cast, which throws InvalidCastException if the nib's
		/// root view is not a RecordsView.
		/// </summary>
		public new RecordsView View {
			get { return (RecordsView)base.View; }
		}

		/// <summary>
		/// The rows are shown in this collection's order, with header rows mixed in among the item
		/// rows.
		/// </summary>
		ObservableCollection<RecordsModelItem> RecordsItemSource;

		RecordsViewModel currentViewModel;

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			View.WantsLayer = true;
			try {

                // The `as` cast yields null for any other view model type, and the first foreach
                // then throws NullReferenceException, which the catch below logs.
                currentViewModel = base.ViewModel as RecordsViewModel;

                RecordsItemSource = new ObservableCollection<RecordsModelItem>();

                // With 2 run, 3 bike and 1 total item, the list is header, 2 items, header, 3
                // items, header, 1 item, which makes 9 rows.
                RecordsItemSource.Add(new RecordsModelItem { HeaderType = 1, Title = AppResources.Run.ToUpper() + " " + AppResources.records.ToUpper() });
                foreach (RecordsModelItem item in currentViewModel.RunRecordsItemSource)
                {
                    RecordsItemSource.Add(item);
                }

                RecordsItemSource.Add(new RecordsModelItem { HeaderType = 1,Title = AppResources.Bike.ToUpper() + " " + AppResources.records.ToUpper() });
                foreach (RecordsModelItem item in currentViewModel.BikeRecordsItemSource)
                {
                    RecordsItemSource.Add(item);
                }

                RecordsItemSource.Add(new RecordsModelItem { HeaderType = 1, Title = AppResources.total.ToUpper() + " " + AppResources.records.ToUpper() });
                foreach (RecordsModelItem item in currentViewModel.TotalRecordsItemSource)
                {
                    RecordsItemSource.Add(item);
                }

                // Both cell nibs are registered under their keys before the source is attached, so
                // the table can create either cell kind by key.
                this.recordsTableView.RegisterNib(CustomRecordsCell.Nib, CustomRecordsCell.Key);
                this.recordsTableView.RegisterNib(RecordsHeaderCell.Nib, RecordsHeaderCell.Key);

                var source = new RecordsTableViewSource(this.recordsTableView);
                source.RecordsItemSource = RecordsItemSource;
                this.recordsTableView.Source = source;
                this.CreateBinding(this.backButton).To((RecordsViewModel vm) => vm.BackCommand).Apply();

                this.CreateBinding (this.titleLabel).To((RecordsViewModel vm) => vm.Title).Apply ();
            } catch (Exception e) {
				// The type name, stack trace and exception text are joined with no separator, and
				// ViewDidLoad then returns normally.
				Mvx.Resolve<ILoggerService> ().Debug (this.GetType ().Name + e.StackTrace + e.ToString ());
			}
		}

		/// <summary>
		/// Disposes each outlet that is still set and nulls it, so a repeated call skips outlets
		/// already released.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (recordsTableView != null) {
				recordsTableView.Dispose ();
				recordsTableView = null;
			}

			if (backButton != null) {
				backButton.Dispose ();
				backButton = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}
		}
	}
}
