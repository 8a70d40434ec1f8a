/*
 * Feeds an NSTableView that lays watches out side by side: one row, with one column per watch
 * named "ident" plus its index. RefreshWithWatches rebuilds the columns from WatchesItemSource and
 * records which item is flagged selected. GetViewForItem maps a column back to its item through
 * that identifier and gives the reused cell the item, a button tag and a click handler. A click
 * clears the previously selected item and passes the clicked one to SelectionChangedCommand. The
 * table's own row and column selection is refused, so choosing goes through the cells' buttons.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using AppKit;
using Foundation;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Cynovex;

namespace CynoVex.Mac
{
    public class WatchSelectTableViewSource : NSTableViewSource
    {
        private NSTableView tableView;
        /// <summary>
        /// Index of the item to clear on the next click; set by RefreshWithWatches from the items'
        /// IsSelected flags and by each click.
        /// </summary>
        private int previousSelectedIndex=0;
        public ICommand SelectionChangedCommand { get; set; }

        private ObservableCollection<WatchSelectModelItem> _watchesItemSource;
        public ObservableCollection<WatchSelectModelItem> WatchesItemSource {
            get {
            return _watchesItemSource;
            }
            // Setting reloads the table, so tableView must already be assigned, which the
            // constructor does; the columns are rebuilt only by RefreshWithWatches.
            set {
              _watchesItemSource=value;
                tableView.ReloadData();
            }
        }
        public WatchSelectTableViewSource (NSTableView table)
        {
            tableView = table;
            tableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
        }

        public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            try
            {
                // Example: a column created as "ident2" gives 2, the third item. Any exception
                // here, such as an index past the list, is logged and no view is returned for that
                // column.
                var columnIndex = Convert.ToInt32(tableColumn.Identifier.Replace("ident", ""));
                var item = WatchesItemSource[columnIndex];
                string viewName = WatchSelectCellView.Key;
                var view = tableView.MakeView(viewName, this);
                (view as WatchSelectCellView).currentItem = item;
                // A reused cell already has the handler; it is added once only.
                (view as WatchSelectCellView).btnClick.Activated -= BtnSelect_Activated;
                (view as WatchSelectCellView).btnClick.Activated += BtnSelect_Activated;
                (view as WatchSelectCellView).btnClick.Tag = columnIndex;
                // Setting DataContext fires the cell's delayed bindings, which copy Title and
                // IsSelected in.
                if (view is IMvxDataConsumer dataConsumer)
                {
                    dataConsumer.DataContext = item;
                }
                return view;

            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(ex.ToString());
                return null;
            }
        }

        void BtnSelect_Activated(object sender, EventArgs e)
        {
            try
            {
                var command = SelectionChangedCommand;
                // The previous item is cleared before the command runs, so the command sees at
                // most one selected item; a list replaced by a shorter one has no such item.
                var previousItem = previousSelectedIndex < WatchesItemSource.Count ? WatchesItemSource[previousSelectedIndex] : null;
                if(previousItem!=null) previousItem.IsSelected = false;
                var btn = (NSButton)sender;
                // The tag set in GetViewForItem is the item's index in WatchesItemSource.
                var index =(int)btn.Tag;
                var item = WatchesItemSource[index];
                if (command != null)
                {
                    command.Execute(item);
                }
                // Stored even when no command is set, so the next click clears this item.
                previousSelectedIndex = index;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(ex.ToString());
            }
        }

        /// <summary>
        /// Always one row; the items are spread across columns instead.
        /// </summary>
        public override nint GetRowCount (NSTableView tableView)
        {
            return 1;
        }

        public override nfloat GetRowHeight (NSTableView tableView, nint row)
        {

            return 200;
        }

        public override nfloat GetSizeToFitColumnWidth (NSTableView tableView, nint column)
        {
            return 200;
        }

        /// <summary>
        /// Returning an empty set turns down every row selection the table proposes.
        /// </summary>
        public override NSIndexSet GetSelectionIndexes(NSTableView tableView, NSIndexSet proposedSelectionIndexes)
        {
            return new NSIndexSet();
        }
        public override bool ShouldSelectTableColumn(NSTableView tableView, NSTableColumn tableColumn)
        {
            return false;
        }

        public void RefreshWithWatches()
        {
            try
            {
                foreach (var column in tableView.TableColumns())
                {
                    tableView.RemoveColumn(column);
                }
                var index = 0;
                nfloat columnWidth = 100;
                // Up to three columns share the frame width evenly; with more, each is a third
                // wide and the rest scroll. Example: a 600-point frame gives 300 each for two
                // watches and 200 each for five.
                if (WatchesItemSource.Count < 3)
                {
                    columnWidth = tableView.Frame.Width / WatchesItemSource.Count;
                }
                else
                {
                    columnWidth = tableView.Frame.Width / 3;
                }
                foreach (var item in WatchesItemSource)
                {
                    var  tableColumn = new NSTableColumn ( "ident" + index);
                    tableColumn.Width = columnWidth;
                    tableView.AddColumn(tableColumn);
                    // If several items are flagged, the last one wins.
                    if (item.IsSelected)
                    {
                        previousSelectedIndex = index;
                    }
                    index++;
                }
                tableView.ReloadData();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(ex.ToString());
            }
        }
    }
}
