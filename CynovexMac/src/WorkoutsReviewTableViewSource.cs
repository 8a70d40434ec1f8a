/*
 * Data source for a workout review table that runs in one of two modes. In split mode, row 0 is a
 * fixed summary view passed in, and each later row n shows split n-1 in a WorkoutReviewCell bound
 * through its DataContext. In multisport mode, each row is the prepared view at that index. Row
 * heights come from the table's Tag for the first split-mode row, or from each view's frame in
 * multisport mode. Errors are logged and turned into a null view, zero rows or a 25-point height.
 */
using System;
using System.Collections.Generic;
using AppKit;
using System.Collections.ObjectModel;
using Cynovex;
using MvvmCross.Platform;

namespace CynoVex.Mac
{
	public class WorkoutsReviewTableViewSource : NSTableViewSource
	{
		NSTableView splitsTableView;
        /// <summary>
        /// Set only by the constructor; it decides whether the single static view or the list of
        /// views is used.
        /// </summary>
        bool isForMultisport;
        List<NSView>MultisportViews;
		NSView staticRowView;
		ObservableCollection<WorkoutSplit> _workoutsItemSource;

		public ObservableCollection<WorkoutSplit> WorkoutsItemSource
		{
			get { return _workoutsItemSource; }
			set
			{
				_workoutsItemSource = value;
				// Only replacing the whole collection reloads the table.
				splitsTableView.ReloadData();
			}
		}

		public WorkoutsReviewTableViewSource(NSTableView table, NSView view)
		{
			splitsTableView = table;
			staticRowView = view;
            isForMultisport = false;
		}

		public WorkoutsReviewTableViewSource(NSTableView table, List<NSView> list)
		{
			splitsTableView = table;
            MultisportViews = list;
            isForMultisport = true;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			try
			{
				NSView view;
                if(isForMultisport){
                    view = this.MultisportViews[(int)row];
                   
                }else{
                    if (row == 0)
                    {
                        
                        view = staticRowView;
                    } 
                    else 
                    {
                        // Offset by one because row 0 is the static view; for example row 3 shows
                        // the split at index 2.
                        WorkoutSplit item = WorkoutsItemSource[(int)row - 1];

                        string identifier = WorkoutReviewCell.Key;

                        var newview = tableView.MakeView(identifier, this);
                        if ((newview as MvvmCross.Platform.Core.IMvxDataConsumer) != null)
                        {
                            (newview as MvvmCross.Platform.Core.IMvxDataConsumer).DataContext = item;
                        }
                        view = newview;
					}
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
                if(isForMultisport){
                    return MultisportViews.Count;
                }
                // One more than the split count, for the static row; 4 splits give 5 rows.
                return (nint)WorkoutsItemSource?.Count +1;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<Cynovex.ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
				return 0;
			}
		}

		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			try
			{
                 
                if(isForMultisport){
                    // Multisport rows take the height of the supplied view's frame, so each view
                    // needs its size before the table asks.
                    return MultisportViews[(int)row].Frame.Height;
                }
                // Tags 1, 2, 4 and 5 give the first row 190, 90, 240 and 140 points; any other
                // tag, and every split row, uses 30.
                if(splitsTableView.Tag == 1 && row == 0){
                    return 190;
                }else if(splitsTableView.Tag == 2 && row == 0){
                    return 90;
                }else if(splitsTableView.Tag == 4 && row == 0){
                    return 240;
                }else if(splitsTableView.Tag == 5 && row == 0){
                    return 140;
                }
				return 30;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<Cynovex.ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
				return 25;
			}
		}
	}
}
