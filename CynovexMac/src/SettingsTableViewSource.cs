/*
 * Feeds an NSTableView from a bound collection of SettingsModelItem, choosing a registered cell
 * view for each item and routing clicks to commands. Setting the collection reloads the table,
 * after which AppKit asks for the row count, heights, group rows and views by indexing into that
 * same collection. Every data callback catches its own exceptions, logs them and returns a neutral
 * value, so a null collection shows as an empty table. On selection the row is cleared at once,
 * and the item either goes to SelectionChangedCommand or, for the restore entry, waits behind a
 * confirmation sheet.
 */
using Foundation;
using AppKit;
using System;
using System.Collections.ObjectModel;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.Attributes;
using System.Windows.Input;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Cynovex;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
	public class SettingsTableViewSource : NSTableViewSource
	{
        public BaseViewModel ViewModel;
        /// <summary>
        /// Remembers the last clicked item, because the alert callback gets only the button code
        /// and must know which item to act on.
        /// </summary>
        private SettingsModelItem currentItem;
        private NSTableView tableView;
        public ICommand SelectionChangedCommand {get;set;}

        private ObservableCollection<SettingsModelItem> _settingsItemSource;

        public ObservableCollection<SettingsModelItem> SettingsItemSource
        {
            get { return _settingsItemSource; }
            set
            {
                // Only replacing the whole collection reloads the table; changes inside the
                // collection do not, as nothing here subscribes to them.
                _settingsItemSource = value;
                this.tableView.ReloadData();
            }
        }


        public SettingsTableViewSource(NSTableView table, BaseViewModel viewModel = null)
		{
            ViewModel = viewModel;
            tableView = table;
            this.tableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			try
			{
				SettingsModelItem item = SettingsItemSource[(int)row];

				string cellIdentifier = "";

				// HeaderType 1 takes precedence over CellType, and Text and NoSelectText share one
				// cell view.
				if (item.HeaderType == 1)
					cellIdentifier = SettingsHeaderCellView.Key;
				else if (item.CellType == SettingsCellType.Arrow)
					cellIdentifier = TitleWithArrowCellView.Key;
				else if (item.CellType == SettingsCellType.Switch)
					cellIdentifier = TitleWithSwitchCellView.Key;
				else if (item.CellType == SettingsCellType.Text || item.CellType == SettingsCellType.NoSelectText)
					cellIdentifier = TitleWithTextCellView.Key;
                else if (item.CellType == SettingsCellType.Picker)
					cellIdentifier = TitleWithPickerCellView.Key;
				else if (item.CellType == SettingsCellType.DOBPicker)
					cellIdentifier = TitleWithDOBPickerCellView.Key;

                NSView view = tableView.MakeView(cellIdentifier, this);
                if (view as IMvxDataConsumer != null)
                {
                    ((IMvxDataConsumer)view).DataContext = item;
                }
                // Picker cells receive the ViewModel field, which stays null when the constructor
                // got no view model; arrow cells receive the selection command as it is at the
                // moment the view is made.
                if (item.CellType == SettingsCellType.Picker)
                {
                    ((TitleWithPickerCellView)view).SetViewModel(this.ViewModel);
                }
                else if (item.CellType == SettingsCellType.Arrow)
                {
                    ((TitleWithArrowCellView)view).SelectionChangedCommand = this.SelectionChangedCommand;
                }

				return view;
			}
			catch (Exception ex)
			{
				// A failed cast, a bad row or a null collection ends here, and the table gets no
				// view for that row.
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex);
			}
			return null;
		}

		public override bool IsGroupRow(NSTableView tableView, nint row)
		{
			try
			{
				if (SettingsItemSource[(int)row].HeaderType == 1)
					return true;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex);
				return false;
			}
			return false;
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			try
			{
				return SettingsItemSource.Count;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex);

			}
			return 0;
		}

		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			try
			{
				// Header rows are 70 points high and all other rows 55; any failure yields 0.
				if (SettingsItemSource[(int)row].HeaderType == 1)
					return 70;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex);
				return 0;
			}
			return 55;
		}

		public override void SelectionDidChange(NSNotification notification)
		{
			try
			{				
				int selectedrow = (int)tableView.SelectedRow;
				if (selectedrow > -1 && selectedrow < SettingsItemSource.Count)
				{
					SettingsModelItem item = SettingsItemSource[selectedrow];
                    currentItem = item;

					// Clearing the selection right away lets the same row be clicked again and
					// fire this handler anew.
					tableView.DeselectRow(selectedrow);
					tableView.DeselectAll(this);

					// The language item at row 4 is consumed without running any command.
					if (selectedrow == 4 && item.Title == AppResources.language)
					{
						return;
					}
                    else if(item.Title == AppResources.restore){
                        // The restore item runs SelectionChangedCommand only after the user
                        // confirms in a sheet attached to the table's window.
                        NSAlert alert = NSAlert.WithMessage(AppResources.alert_title,AppResources.Cancel,AppResources.yes, null, AppResources.restore_watch_settings);
                        alert.BeginSheetForResponse(tableView.Window, AlertClickedAction);
                        return ;
                    }
					
					// The end user license item runs both the shared selection command and its own
					// SelectionCommand, with this source as the parameter.
					SelectionChangedCommand?.Execute(item);
					if (item.Title == AppResources.end_user_license && item.SelectionCommand != null)
					{
						item.SelectionCommand.Execute(this);
					}
				}
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex);

			}
		}

        /// <summary>
        /// With this legacy alert constructor, AppKit reports the alternate button (here the
        /// AppResources.yes label) as 0, so only that choice passes currentItem to the command.
        /// </summary>
        private void AlertClickedAction(nint response)
        {
            if(response == 0)
            {
                this.SelectionChangedCommand?.Execute(currentItem);
            }
        }
    }
}
