/*
 * Feeds an AppKit table from an observable list of workout items and picks a cell view for each
 * row from the item's cell type, or one compare cell kind when built in compare mode. Assigning
 * the list reloads the table and scrolls to the stored default row. Selection works in two steps:
 * ShouldSelectRow moves the IsSelected flag from the previously selected item to the new one and
 * runs SelectionChangedCommand, then SelectionDidChange runs the chosen item's MoreCommand. Most
 * overrides catch exceptions, log them through the resolved ILoggerService and return a fallback
 * value.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Platform.Core;
using System.Collections.ObjectModel;
using System.Windows.Input;
using MvvmCross.Platform;
using Cynovex;

namespace CynoVex.Mac
{
    public class WorkoutsTableViewSource : NSTableViewSource
    {
        /// <summary>
        /// The setter and SelectionDidChange use this stored table, not a delegate parameter.
        /// </summary>
        NSTableView tableView;
        /// <summary>
        /// The row scrolled into view after each list assignment; a negative value skips the
        /// scroll.
        /// </summary>
        int defaultSelectedRow;
        /// <summary>
        /// Starts at 0, so the first selection also clears IsSelected on row 0.
        /// </summary>
        int previousSelectedRow;
        /// <summary>
        /// In compare mode every row uses CompareWorkoutCell, and rows that are neither headers nor
        /// uploads are 35 points high.
        /// </summary>
        bool IsCompareWorkoutCell;
        ObservableCollection<WorkOutModelItem> _workoutsItemSource;

        public ICommand SelectionChangedCommand
        {
            get;
            set;
        }
        public ICommand LoadPageCommand
        {
            get;
            set;
        }
        public ObservableCollection<WorkOutModelItem> WorkoutsItemSource
        {
            get
            {
                return _workoutsItemSource;
            }
            set
            {
                _workoutsItemSource = value;
                // The reload comes before the scroll so that the row index refers to the new rows.
                tableView.ReloadData();
                try
                {
                    if (defaultSelectedRow >= 0)
                    {
                        tableView.ScrollRowToVisible(defaultSelectedRow);
                    }
                }
                catch (Exception ex)
                {
                    Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                }
            }
        }
        public WorkoutsTableViewSource(NSTableView table, bool isCompareWorkouts = false, int defaultSelectedIndex = 0)
        {
            tableView = table;
            defaultSelectedRow = defaultSelectedIndex;
            IsCompareWorkoutCell = isCompareWorkouts;
        }
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            try
            {
                // The cell's own index is written into the item before its view is built.
                WorkOutModelItem item = WorkoutsItemSource[(int)row];
                item.CellIndex = (int)row;

                // If the type is neither Workout nor Upload, the identifier stays empty unless
                // compare mode sets it.
                string cellIdentifier = "";
                if (item.CellType == WorkOutCellType.Workout)
                {
                    cellIdentifier = WorkoutCellView.Key;

                }
                else if (item.CellType == WorkOutCellType.Upload)
                {
                    cellIdentifier = WorkoutUploadCellView.Key;
                }
                // Compare mode overrides the identifier chosen above, whatever the item's cell
                // type.
                if (IsCompareWorkoutCell)
                {
                    cellIdentifier = CompareWorkoutCell.Key;
                }
                NSView view = tableView.MakeView(cellIdentifier, this);
                if (item.CellType == WorkOutCellType.Workout)
                {
                    // Workout section headers get their view without a currentItem.
                    if (item.HeaderType != WorkOutHeaderType.SectionHeader)
                    {
                        if (!IsCompareWorkoutCell)
                            ((WorkoutCellView)view).currentItem = item;
                    }
                }
                if (IsCompareWorkoutCell)
                {
                    ((CompareWorkoutCell)view).tableView = tableView;
                    ((CompareWorkoutCell)view).currentItem = item;
                }
                // Views that take part in binding also receive the item as their DataContext.
                var mvxView = view as IMvxDataConsumer;
                if (mvxView != null)
                    mvxView.DataContext = item;
                
                return view;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                // If the view can't be built, no view is returned for the row.
                return null;
            }
        }

        public override bool IsGroupRow(NSTableView tableView, nint row)
        {
            // An empty list never yields a group row; otherwise the item's HeaderType decides.
            if (WorkoutsItemSource.Count > 0 && WorkoutsItemSource[(int)row].HeaderType == WorkOutHeaderType.SectionHeader)
                return true;
            return false;
        }
        public override nint GetRowCount(NSTableView tableView)
        {
            try
            {
                return WorkoutsItemSource.Count;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                return 0;
            }
        }
        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            try
            {
                WorkOutModelItem item = WorkoutsItemSource[(int)row];

                // Heights are checked in order: a header is 35, an upload is 40, a compare row is
                // 35, and any other row is 50.
                if (item.HeaderType == WorkOutHeaderType.SectionHeader)
                    return 35;
                if (item.CellType == WorkOutCellType.Upload)
                    return 40;

                if (IsCompareWorkoutCell)
                    return 35;

                return (nfloat)50.0;

            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                return 0;
            }
        }
        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            try
            {
                WorkOutModelItem item = WorkoutsItemSource[(int)row];
                // After the list shrinks the previous row may no longer exist; then there is none
                // to clear.
                if (previousSelectedRow < WorkoutsItemSource.Count)
                    WorkoutsItemSource[previousSelectedRow].IsSelected = false;
                item.IsSelected = true;
                // The next selection clears the flag on this row.
                previousSelectedRow = (int)row;


                if (SelectionChangedCommand != null)
                    SelectionChangedCommand.Execute(this);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }

            // Returns true even after a caught failure, so AppKit still selects the row.
            return true;
        }

        /// <summary>
        /// Only stores the index; it is used at the next WorkoutsItemSource assignment.
        /// </summary>
        public void UpdateTableViewSelectedRow(int selectedIndex)
        {
            defaultSelectedRow = selectedIndex;
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            try
            {
                // SelectedRow is -1 when nothing is selected, so the range check below skips the
                // command.
                int selectedRow = (int)tableView.SelectedRow;

                if (selectedRow > -1 && selectedRow < WorkoutsItemSource.Count)
                {
                    WorkOutModelItem item = WorkoutsItemSource[selectedRow];
                    // The item is passed as the parameter to its own MoreCommand.
                    item?.MoreCommand.Execute(item);
                }


            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
