/*
 * Feeds two AppKit tables, one for lines and one for pages, from two collections of training page
 * items, and tells them apart by reference in every callback. Assigning either collection reloads
 * its table, and each row gets a cell whose data context is that row's item. Selecting in the
 * pages table runs the view model's command for items with HeaderType 0, while selecting in any
 * other table goes to the view model's line selection. Exceptions in these callbacks are logged
 * and swallowed.
 */
using System;
using System.Collections.ObjectModel;
using AppKit;
using Foundation;
using MvvmCross.Platform.Core;
using MvvmCross.Platform;
using MvvmCross.Binding.Mac;
using Cynovex.Code.ViewModels.HomeModels.Workouts;
using Cynovex.Code.DataModels;
using System.Windows.Input;
using Cynovex;

namespace CynoVex.Mac
{
	public class TrainingPagesTableViewSource : NSTableViewSource
	{

		TrainingPageViewModel trainingPageViewModel;
		NSTableView tableViewLines;
		NSTableView tableViewPages;
		public ICommand SelectionChangedCommand { set; get; }
		private ObservableCollection<TrainingPageModelItem> _lineItemSource;
		public ObservableCollection<TrainingPageModelItem> LineItemSource
		{
			get
			{
				return _lineItemSource;
			}
			set
			{
				// Assigning a new collection redraws the lines table at once.
				_lineItemSource = value;
				tableViewLines.ReloadData();
			}
		}

		private ObservableCollection<TrainingPageModelItem> _pagesItemSource;
		public ObservableCollection<TrainingPageModelItem> PagesItemSource
		{
			get
			{
				return _pagesItemSource;
			}
			set
			{
				_pagesItemSource = value;
				tableViewPages.ReloadData();
			}
		}

		public TrainingPagesTableViewSource(NSTableView tableLines,NSTableView tablePages, TrainingPageViewModel viewmodel)
		{
			tableViewLines = tableLines;
			tableViewPages = tablePages;
			trainingPageViewModel = viewmodel;
			tableViewLines.RegisterNib(TrainingPageCellView.Nib, TrainingPageCellView.Key);
		}


		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			try
			{
				TrainingPageModelItem item = null;
				if (tableView == tableViewLines)
				{
					item = LineItemSource[(int)row];
				}
				else if (tableView == tableViewPages)
				{
					item = PagesItemSource[(int)row];
				}
				var view = tableView.MakeView(
					TrainingPageCellView.Key, this) as TrainingPageCellView;
				// Item stays null when tableView is neither of the two tables.
				view.currentItem = item;
				IMvxDataConsumer consumer = view as IMvxDataConsumer;
				if (consumer != null)
				{
					consumer.DataContext = item;
				}
				return view;
			}
			catch (Exception e)
			{
				// A failure, such as a row past the end of the collection, is logged and no view
				// is returned.
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + e.StackTrace + e.ToString());
				return null;
			}
		}
		public override nint GetRowCount(NSTableView tableView)
		{
			try
			{
				if (tableView == tableViewLines)
				{
					// The lines row count follows the view model's selected index, not the
					// collection size: an index of 2 gives three rows, 0 to 2.
					return trainingPageViewModel.LinesSelectedIndex + 1;
				}
				if (tableView == tableViewPages)
				{
					return PagesItemSource.Count;
				}
			}
			catch (Exception e)
			{
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + e.StackTrace + e.ToString());
				return 0;
			}
			return 0;
		}

		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			if (tableView == tableViewLines)
			{
				// Line rows are two points taller than page rows.
				return 42;
			}
			return 40;
		}

		public override void SelectionDidChange(NSNotification notification)
		{
			try
			{
				NSTableView table = notification.Object as NSTableView;
				if (table == tableViewPages)
				{
					// SelectedRow is -1 when nothing is selected, so the indexer throws and the
					// catch below logs it.
					var item = PagesItemSource[(int)table.SelectedRow];
					// Items with any other HeaderType are ignored.
					if (item.HeaderType == 0)
					{
						trainingPageViewModel.SelectedCommand.Execute(item);
					}
				}
				else
				{
					trainingPageViewModel.SelectLineItem((int)table.SelectedRow);
				}
			}
			catch (Exception e)
			{
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + e.StackTrace + e.ToString());
			}
		}
	}
}
