/*
 * Lists third-party fitness sites in a table bound through MvvmCross to
 * ThirdPartyFitnessViewModel. After the view loads, the controller registers the cell nib, creates
 * a FitnessSitesTableViewSource, and binds its collection to the view model and the back button to
 * BackCommand. It then attaches the source to the table. The source reloads the table when its
 * collection is replaced, builds one cell per row with the row's item as data context, and uses a
 * fixed row height. Whenever the view disappears, the view model saves.
 */
using System;
using Foundation;
using AppKit;
using Cynovex;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Core;
using Cynovex.Code.ViewModels;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Diagnostics;
using CoreGraphics;

namespace CynoVex.Mac
{
	[MvxViewFor(typeof(ThirdPartyFitnessViewModel))]
	public partial class ThirdPartySitesViewController : BaseViewController
	{
		#region Constructors
		// Called when created from unmanaged code
		public ThirdPartySitesViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ThirdPartySitesViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		// Call to load from the XIB/NIB file
		public ThirdPartySitesViewController() : base( "ThirdPartySitesView", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}
		#endregion

		//strongly typed view accessor
		public new ThirdPartySitesView View
		{
			get
			{
				// The cast throws if the nib's view is not a ThirdPartySitesView.
				return (ThirdPartySitesView)base.View;
			}
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Perform any additional setup after loading the view
			loaddata();
		}

		public void loaddata()
		{
			// Registration must come before any row is drawn so MakeView can create cells from
			// this key.
			tableView.RegisterNib(FitnessSiteCellView.Nib, FitnessSiteCellView.Key);

			var source = new FitnessSitesTableViewSource(tableView);
			// Applying the binding assigns FitnessItemSource, which reloads the table.
			this.CreateBinding(source).For(s => s.FitnessItemSource).To((ThirdPartyFitnessViewModel vm) => vm.FitnessSitesItemSource).Apply();
			this.CreateBinding(backButton).To((ThirdPartyFitnessViewModel vm) => vm.BackCommand).Apply();
			tableView.Source = source;
		}

		/// <summary>
		/// Save runs on every disappearance, before the base call.
		/// </summary>
		public override void ViewDidDisappear()
		{
			((ThirdPartyFitnessViewModel)ViewModel).Save();
			base.ViewDidDisappear();
		}
	}

	public class FitnessSitesTableViewSource : NSTableViewSource
	{
		NSTableView tableView;

		public FitnessSitesTableViewSource(NSTableView table)
		{
			tableView = table;
			tableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
		}

		ObservableCollection<FitnessModelItem> _fitnessItemSource;
		public ObservableCollection<FitnessModelItem> FitnessItemSource
		{
			get
			{
				return _fitnessItemSource;
			}
			set
			{
				_fitnessItemSource = value;
				// Only replacing the collection reloads; adding or removing items in it triggers
				// nothing here, since no change handler is attached.
				tableView.ReloadData();
			}
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			try
			{
				var currentItem = FitnessItemSource[(int)row];
				// A cell built from the registered nib is cast to FitnessSiteCellView; a failed
				// cast or a bad row index is caught below and yields no view.
				var view = (FitnessSiteCellView)tableView.MakeView(FitnessSiteCellView.Key, this);
				view.currentItem = currentItem;
				// Setting DataContext gives a cell that accepts it bindings that read this row's
				// item.
				var consumer = view as IMvxDataConsumer;
				if (consumer != null)
				{
					consumer.DataContext = currentItem;
				}
				return view;
			}
			catch (Exception ex)
			{
				MvvmCross.Platform.Mvx.Resolve<ILoggerService>()
					.Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
				return null;
			}
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			try
			{
				// Before the binding assigns a collection this throws on null, which is caught and
				// gives zero rows.
				return FitnessItemSource.Count;
			}
			catch (Exception ex)
			{
				MvvmCross.Platform.Mvx.Resolve<ILoggerService>()
					.Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
				return 0;
			}
		}

		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			// Every row is 80 points tall, whatever its content.
			return 80;
		}

		/// <summary>
		/// This stays null unless a caller assigns it, in which case no command runs on selection.
		/// </summary>
		public ICommand SelectionChangedCommand { get; set; }

		public override bool ShouldSelectRow(NSTableView tableView, nint row)
		{
			try
			{
				var currentItem = FitnessItemSource[(int)row];

				if (SelectionChangedCommand != null)
					SelectionChangedCommand.Execute(currentItem);
			}
			catch (Exception ex)
			{
				MvvmCross.Platform.Mvx.Resolve<ILoggerService>()
					.Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
			}
			// Selection is allowed even when the lookup or command fails.
			return true;
		}
	}
}
