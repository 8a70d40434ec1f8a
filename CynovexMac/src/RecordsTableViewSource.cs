/*
 * Feeds an NSTableView from an observable list of records items and picks a header or regular cell
 * for each row. GetViewForItem chooses the cell key by HeaderType and creates the view through
 * MakeView. It then hands the item to the view as its DataContext, so the cell's bindings fill in.
 * Exceptions in the data source methods are logged and turned into a null view or zero rows.
 */
using System;
using AppKit;
using System.Collections.ObjectModel;
using Cynovex.Code.DataModels;
using Foundation;
using MvvmCross.Platform;

namespace CynoVex.Mac
{
	public class RecordsTableViewSource : NSTableViewSource
	{
		NSTableView tableView;
		ObservableCollection<Cynovex.Code.DataModels.RecordsModelItem> _recordsItemSource;

		public ObservableCollection<Cynovex.Code.DataModels.RecordsModelItem> RecordsItemSource
		{
			get { return _recordsItemSource; }
			set
			{
				_recordsItemSource = value;
				// Only assigning a new collection reloads the table; changes made inside the same
				// collection are not handled here.
				tableView.ReloadData();
			}
		}

		public RecordsTableViewSource(NSTableView table)
		{
			tableView = table;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			try
			{
				var item = RecordsItemSource[(int)row];
				string identifier = CustomRecordsCell.Key;
				// HeaderType 1 selects the header cell; any other value gets the regular records
				// cell.
				if (item.HeaderType == 1)
				{
					identifier = RecordsHeaderCell.Key;
				}
				var view = tableView.MakeView(identifier, this);
				if ((view as MvvmCross.Platform.Core.IMvxDataConsumer) != null)
				{
					(view as MvvmCross.Platform.Core.IMvxDataConsumer).DataContext = item;
				}
				return view;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<Cynovex.ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
				return null;
			}
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			try
			{
				return RecordsItemSource.Count;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<Cynovex.ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
				return 0;
			}
		}

		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			// Every row, header or not, is 45 points high.
			return 45;
		}
	}
}
