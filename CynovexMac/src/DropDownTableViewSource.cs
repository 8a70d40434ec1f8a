/*
 * Backs a pop-up list of strings shown in an NSTableView and links it to one of several view
 * models, chosen by the screen-name string given to the constructor. Each row is a
 * LaunchDropDownCustomCellView, and a row is highlighted when its index equals the view model's
 * current index for that screen. When the user picks a row, the source moves the highlight and
 * writes the row index into the matching view-model property. It then runs that screen's change
 * command or graph reload where it has one, and hides the scroll view around the table. The item
 * list is assigned through DropdownTabsItemSource, which also reloads the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;
using Cynovex;
using System.Windows.Input;

namespace CynoVex.Mac
{
	public class DropDownTableViewSource : NSTableViewSource
	{
		/// <summary>
		/// Held as the base type and cast to LanguageViewModel, BirthdateViewModel, DateViewModel,
		/// TimeViewModel, WorkoutsCompareGraphViewModel or NewWatchViewModel according to
		/// screenName. If the view model does not match the screen name, the cast throws and the
		/// surrounding catch logs it.
		/// </summary>
		private BaseViewModel ViewModel;
		/// <summary>
		/// Compared by exact string against the screen names handled below. A name with no branch
		/// still shows and selects rows, but it never highlights a cell or touches the view model.
		/// </summary>
		private string screenName;
        /// <summary>
        /// The table given to the constructor; the item setter reloads it and SelectionDidChange
        /// reads its SelectedRow.
        /// </summary>
        private NSTableView tableView; 
        /// <summary>
        /// Index of the row highlighted by the last selection, used to clear that highlight on the
        /// next one. It starts at 0, so the first change clears row 0 if that cell is loaded.
        /// </summary>
        private int previousSelectedRow;

		public ICommand SelectionChangedCommand {
            get;
            set;
        }
        List<string> _dropdownTabsItemSource;

        public List<string> DropdownTabsItemSource
        {
            get
            {
                return this._dropdownTabsItemSource;
            }
            // Stores the list itself, not a copy, so the removal below also shortens the caller's
            // list. On the NewWatchView screen a leading AppResources.my_watches entry is dropped,
            // which is why selections on that screen add 1 to the row index. Any exception is
            // logged and swallowed.
            set
            {
                try
                {
                    _dropdownTabsItemSource = value;
                    if (screenName == "NewWatchView" && _dropdownTabsItemSource != null)
                    {
                        // An empty list has no leading entry to remove.
                        if (_dropdownTabsItemSource.Count > 0 && _dropdownTabsItemSource[0] == AppResources.my_watches)
                        {
                            _dropdownTabsItemSource.RemoveAt(0);
                        }
                    }
                    // Reload after every assignment so GetRowCount and GetViewForItem read the new
                    // list.
                    tableView.ReloadData();
                }
                catch(Exception ex) {
                    Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                }
            }
        }

		/// <summary>
		/// Registers the cell nib under LaunchDropDownCustomCellView.Key so that the MakeView call
		/// in GetViewForItem can create cells for this table.
		/// </summary>
		public DropDownTableViewSource(NSTableView table, BaseViewModel viewmodel, string ScreenName)
        {
            ViewModel = viewmodel;
            tableView = table;
            screenName = ScreenName;
			tableView.RegisterNib (LaunchDropDownCustomCellView.Nib, LaunchDropDownCustomCellView.Key);
		}
		/// <summary>
		/// Looks up the title by row, gets a cell from the table for the registered key, and sets
		/// the cell's highlight from the view model's stored index for this screen. For example,
		/// with screenName "TimeHour" and HourIndex 3, row 3 gets SelectBackground and every other
		/// row gets UnselectBackground. Screens without a branch here, including NewWatchView, get
		/// no highlight call. Any exception, such as a row beyond the list, is logged and a null
		/// view is returned.
		/// </summary>
		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
            try
            {
                var itemTitle = DropdownTabsItemSource[(int)row];
                // The as-cast gives null if the key produces another view type, and the next line
                // then throws into the catch.
                var result = tableView.MakeView(LaunchDropDownCustomCellView.Key, this)as LaunchDropDownCustomCellView;
                result.SetLanguageTitle(itemTitle);

                if (screenName == "Language")
                {
                    if (((LanguageViewModel)ViewModel).Languageindex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "BirthDayMonth")
                {
                    if (((BirthdateViewModel)ViewModel).MonthIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "BirthDayDate")
                {
                    if (((BirthdateViewModel)ViewModel).DayIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "BirthDayYear")
                {
                    if (((BirthdateViewModel)ViewModel).YearIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "CurrentDayMonth")
                {
                    if (((DateViewModel)ViewModel).MonthIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "CurrentDayDate")
                {
                    if (((DateViewModel)ViewModel).DayIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "CurrentDayYear")
                {
                    if (((DateViewModel)ViewModel).YearIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "TimeHour")
                {
                    if (((TimeViewModel)ViewModel).HourIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "TimeMinute")
                {
                    if (((TimeViewModel)ViewModel).MinuteIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "TimeSecond")
                {
                    if (((TimeViewModel)ViewModel).SecondIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "TimeMeridian")
                {
                    if (((TimeViewModel)ViewModel).MeridianIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "CompareGraphXaxis")
                {
                    if (((WorkoutsCompareGraphViewModel)ViewModel).XIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }
                else if (screenName == "CompareGraphYaxis")
                {
                    if (((WorkoutsCompareGraphViewModel)ViewModel).YIndex == row)
                    {
                        result.SelectBackground();
                    }
                    else
                    {
                        result.UnselectBackground();
                    }
                }

                return result;
            }
            catch(Exception ex) {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                return null;
            }
		}

		/// <summary>
		/// A null list throws here and the catch reports 0 rows, so the table stays empty until a
		/// list is assigned.
		/// </summary>
		public override nint GetRowCount(NSTableView tableView)
		{
            try
            {
                return DropdownTabsItemSource.Count;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                return 0;
            }
		}

		/// <summary>
		/// Every row is a fixed 35 points high, whatever its text.
		/// </summary>
		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			return 35;
		}

		/// <summary>
		/// With nothing selected, SelectedRow is -1 and the list lookup throws, so the catch logs
		/// it before any highlight or view-model change. After a successful pick, the enclosing
		/// scroll view is hidden, which closes the list.
		/// </summary>
		public override void SelectionDidChange(NSNotification notification)
		{
			var table = (notification.Object) as NSTableView;
            try
            {
                // The row just selected; it becomes the remembered row for the next change.
                int selectedRowIndex = (int)tableView.SelectedRow;
                string selectedItem = DropdownTabsItemSource[(int)table.SelectedRow];


                // Clears the old highlight. If the list has shrunk so the old index is past its
                // end, the last row is cleared instead: with 5 items and previousSelectedRow 7,
                // row 4 is unhighlighted. GetView is asked not to create views, so a row that is
                // not loaded yields null and the ?. call skips it.
                if (previousSelectedRow >= 0)
                {
                    if (previousSelectedRow < DropdownTabsItemSource.Count)
                    {
                        (table.GetView(0, previousSelectedRow, false) as LaunchDropDownCustomCellView)?.UnselectBackground();
                    }
                    else
                    {
                        (table.GetView(0, DropdownTabsItemSource.Count - 1, false) as LaunchDropDownCustomCellView)?.UnselectBackground();
                    }
                }
                previousSelectedRow = selectedRowIndex;
                (table.GetView(0, (int)table.SelectedRow, false) as LaunchDropDownCustomCellView).SelectBackground();

                // Copies the row index into the property for this screen. The birthday and
                // current-date screens then run their change command, and the graph axes reload
                // the graph; the language and time screens only set the index. On NewWatchView the
                // stored index is the row plus 1: when the setter has dropped the leading
                // my_watches entry, row 0 is item 1 of the list as first given.
                if (screenName == "Language")
                {

                    ((LanguageViewModel)ViewModel).Languageindex = selectedRowIndex;
                }
                else if (screenName == "BirthDayMonth")
                {
                    ((BirthdateViewModel)ViewModel).MonthIndex = selectedRowIndex;
                    ((BirthdateViewModel)ViewModel).DOBSelectionChangeCommand.Execute();
                }
                else if (screenName == "BirthDayDate")
                {
                    ((BirthdateViewModel)ViewModel).DayIndex = selectedRowIndex;
                    ((BirthdateViewModel)ViewModel).DOBSelectionChangeCommand.Execute();
                }
                else if (screenName == "BirthDayYear")
                {
                    ((BirthdateViewModel)ViewModel).YearIndex = selectedRowIndex;
                    ((BirthdateViewModel)ViewModel).DOBSelectionChangeCommand.Execute();
                }
                else if (screenName == "CurrentDayMonth")
                {
                    ((DateViewModel)ViewModel).MonthIndex = selectedRowIndex;
                    ((DateViewModel)ViewModel).DateSelectionChangeCommand.Execute();
                }
                else if (screenName == "CurrentDayDate")
                {
                    ((DateViewModel)ViewModel).DayIndex = (int)tableView.SelectedRow;
                    ((DateViewModel)ViewModel).DateSelectionChangeCommand.Execute();
                }
                else if (screenName == "CurrentDayYear")
                {
                    ((DateViewModel)ViewModel).YearIndex = (int)tableView.SelectedRow;
                    ((DateViewModel)ViewModel).DateSelectionChangeCommand.Execute();
                }
                else if (screenName == "TimeHour")
                {
                    ((TimeViewModel)ViewModel).HourIndex = (int)tableView.SelectedRow;
                }
                else if (screenName == "TimeMinute")
                {
                    ((TimeViewModel)ViewModel).MinuteIndex = (int)tableView.SelectedRow;
                }
                else if (screenName == "TimeSecond")
                {
                    ((TimeViewModel)ViewModel).SecondIndex = (int)tableView.SelectedRow;
                }
                else if (screenName == "TimeMeridian")
                {
                    ((TimeViewModel)ViewModel).MeridianIndex = (int)tableView.SelectedRow;
                }
                else if (screenName == "NewWatchView")
                {
                    ((NewWatchViewModel)ViewModel).SelectedIndex = (int)tableView.SelectedRow + 1;
                }
                else if (screenName == "CompareGraphXaxis")
                {
                    ((WorkoutsCompareGraphViewModel)ViewModel).XIndex = (int)tableView.SelectedRow;
                    ((WorkoutsCompareGraphViewModel)ViewModel).LoadGraph();
                }
                else if (screenName == "CompareGraphYaxis")
                {
                    ((WorkoutsCompareGraphViewModel)ViewModel).YIndex = (int)tableView.SelectedRow;
                    ((WorkoutsCompareGraphViewModel)ViewModel).LoadGraph();
                }
                (table.EnclosingScrollView).Hidden = true;

            }
            catch(Exception ex) {
                // Errors are only logged; the table keeps the new selection even if the view-model
                // update failed.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
		}
    }
}
