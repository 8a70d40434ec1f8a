/*
 * Supplies the rows of an NSTableView from an observable collection of HomeTabsModelItem. Each row
 * is made from a registered nib cell view and gets its item as data context. Selection changes
 * become SelectionChangedCommand executions. A static last-selected index and each item's
 * IsSelected flag track which row is highlighted.
 */
using System;
using AppKit;
using Foundation;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cynovex;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace CynoVex.Mac
{
	public class HomeTableViewSource:NSTableViewSource
	{
		private NSTableView tableView;
		/// <summary>
		/// Static, so it is shared by every instance and outlives each source. It starts at 0, so a
		/// first click on row 0 of an ordinary tab returns early and runs no command.
		/// </summary>
		static int previousSelectedRow;
		public ICommand SelectionChangedCommand{ get; set; }
		private ObservableCollection<HomeTabsModelItem> _homeTabsItemSource;

		public ObservableCollection<HomeTabsModelItem> HomeTabsItemSource {
			get {
				return _homeTabsItemSource;
			}
			// Only assigning a new collection reloads the table. Nothing here subscribes to the
			// collection's change events.
			set {
				_homeTabsItemSource = value;
				tableView.ReloadData ();
			}
		}

		public HomeTableViewSource(NSTableView table)
		{
			tableView = table;
			// Must be registered before GetViewForItem calls MakeView with the same key.
			this.tableView.RegisterNib (HomeTabsCellView.Nib, HomeTabsCellView.Key);
		}

		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			try{
			HomeTabsModelItem item = HomeTabsItemSource[(int)row];
			var cellIdentifier = HomeTabsCellView.Key;
				var view = tableView.MakeView (cellIdentifier, this);
				(view as HomeTabsCellView).currentItem = item;
				(view as HomeTabsCellView).HomeTableView = tableView;
				var dataConsumer = view as IMvxDataConsumer;
				if (dataConsumer != null) {
					dataConsumer.DataContext = item;
				}
				return view;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name+ex.StackTrace +ex.ToString());
				// A failed lookup, such as a row past the end of the collection, yields no view
				// for that row.
				return null;
			}
		}

		public override nint GetRowCount (NSTableView tableView)
		{
			try{
			return HomeTabsItemSource.Count;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name+ex.StackTrace +ex.ToString());
				// A null collection throws here, which is logged and reported as zero rows.
				return 0;
			}
		}
			
		public override nfloat GetRowHeight (NSTableView tableView, nint row)
		{
			// Every row gets the same fixed height of 43 points.
			return 43;
		}

		public int GetCurrentSelectedRow()
		{		
			return previousSelectedRow;
		}

		public override void SelectionDidChange (Foundation.NSNotification notification)
		{
			try{
				var tableView = notification.Object as NSTableView;
				if (tableView.SelectedRow < 0)
					return;
				var item = HomeTabsItemSource[(int)tableView.SelectedRow];
				// Help and logout skip the bookkeeping and always run the command, so the
				// highlight and the stored index stay on the previous tab.
				if (item.Title != AppResources.Help && item.Title != AppResources.logout) {
					if (previousSelectedRow == this.tableView.SelectedRow)
						return;
					// Watch Settings is marked selected only when the connected watch's id equals
					// the current selected watch's. Otherwise the command still runs with the
					// item, but the highlight and index are left unchanged.
					if(item.Title == AppResources.Watch_Settings)
					{
						bool isValidWatch = false;
						var connectedwatch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
						if (connectedwatch != null && connectedwatch.WatchUniquID == HomeViewModel.CurrentSelectedWatch.WatchUniqueId)
						{
							isValidWatch = true;
						}
						if(!isValidWatch)
						{
							if (SelectionChangedCommand != null)
							SelectionChangedCommand.Execute (item);
							return;
						}
					}		
					// Clearing every flag before setting one keeps at most one item marked
					// IsSelected.
					foreach (var tab in HomeTabsItemSource)
						tab.IsSelected = false;
					item.IsSelected = true;
					previousSelectedRow = (int)tableView.SelectedRow;
				}
				if (SelectionChangedCommand != null)
					SelectionChangedCommand.Execute (item);
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name+ex.StackTrace +ex.ToString());
			}
		}
	}
}
