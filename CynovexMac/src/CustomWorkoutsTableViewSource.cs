/*
 * Feeds an NSTableView from an observable collection of custom-workout items, one fixed-height row
 * per item. For each row it dequeues a cell by the cell's Key and hands it the item as its
 * MvvmCross data context, which starts that cell's bindings.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Platform.Core;
using Cynovex;

namespace CynoVex.Mac
{
	public class CustomWorkoutsTableViewSource : NSTableViewSource
	{
		private NSTableView tableView;
		System.Collections.ObjectModel.ObservableCollection<CustomWorkoutsModelItem> _customWorkoutsSource;
		public System.Collections.ObjectModel.ObservableCollection<CustomWorkoutsModelItem> CustomWorkoutsSource
		{
			get
			{
				return _customWorkoutsSource;
			}

			set
			{
                // Only replacing the whole collection reloads the table; the setter does not
                // subscribe to CollectionChanged.
                _customWorkoutsSource = value;                
				tableView.ReloadData();
			}

		}

		public CustomWorkoutsTableViewSource(NSTableView table)
		{
			tableView = table;
			tableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
		}

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
			CustomWorkoutsModelItem customWorkoutItem = CustomWorkoutsSource[(int)row];

			String CellIdentifier = (string)CustomWorkoutsTableViewCell.Key;
			NSView view = tableView.MakeView(CellIdentifier, this);
            IMvxDataConsumer consumer = view as IMvxDataConsumer;
            if (consumer != null)
            {
                // Views that are not data consumers are returned unbound.
                consumer.DataContext = customWorkoutItem;
            }
			return view;
        }

        public override nint GetRowCount(NSTableView tableView)
        {
			return CustomWorkoutsSource.Count;
        }

        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            // Every row is 150 points tall regardless of content.
            return 150;
        }
    }
}
