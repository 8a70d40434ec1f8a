/*
 * Fills the time-and-date screen's combo boxes from the view model's option lists and selects each
 * box's current index. It then wires each box's Activated event to push the user's choice back to
 * the view model and run a command. ViewDidLoad does all of this setup once, and
 * Handle_PropertyChanged later mirrors selected view-model index and list changes back into the
 * boxes. The hour, minute and AM/PM boxes store an index and run the time command, and the month,
 * day and year boxes run the date command. The two format boxes instead pass their selected index
 * as the command parameter. ReleaseDesignerOutlets disposes and nulls each non-null outlet.
 */
using System;
using System.Windows.Input;

using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;


using Cynovex;

using Cynovex.Code.ViewModels.HomeModels.WatchSettings.Clock;

#pragma warning disable 1591

namespace CynoVex.Mac
{
    /// <summary>
    /// MvxViewFor ties this controller to ClockSettingsDateTimeViewModel for MvvmCross view lookup.
    /// Register exposes the class name to Objective-C so the XIB can instantiate it.
    /// </summary>
    [MvvmCross.Core.ViewModels.MvxViewFor(typeof(ClockSettingsDateTimeViewModel))]
    [Register("ClockSettingTimeDateController")]
    public class ClockSettingTimeDateController : BaseViewController
    {
        /// <summary>
        /// Typed copy of ViewModel, assigned in ViewDidLoad. The picker handlers and
        /// Handle_PropertyChanged read it, so neither can do useful work before ViewDidLoad has
        /// run.
        /// </summary>
        private ClockSettingsDateTimeViewModel currentViewModel;

        #region Constructors
        // Called when created from unmanaged code
        public ClockSettingTimeDateController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ClockSettingTimeDateController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public ClockSettingTimeDateController() : base("ClockSettingTimeDate", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }
        #endregion

        //strongly typed view accessor
        public new ClockSettingTimeDate View
        {
            get
            {
                // Casts the root view loaded from the XIB; if that view is of another class, the
                // cast throws InvalidCastException.
                return (ClockSettingTimeDate)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Every setup step sits in one try block, so the first exception skips all remaining
            // pickers, bindings and the PropertyChanged subscription, leaving the screen partly
            // filled.
            try
            {
                // Layer-backing is turned on first because the view has a Layer for the background
                // color below only once WantsLayer is true.
                this.View.WantsLayer = true;

                // Throws InvalidCastException if a different view model type was attached, which
                // the catch at the end logs.
                currentViewModel = (ClockSettingsDateTimeViewModel)this.ViewModel;
                //Set screen background color
                this.View.Layer.BackgroundColor = NSColor.White.CGColor;

                //SetText 
                _titleLabel.StringValue = AppResources.time_date;
                timeLabel.StringValue = AppResources.time;
                dateLabel.StringValue = AppResources.date;
                formatLabel.StringValue = AppResources.Format;
                timeFormatLebel.StringValue = AppResources.Choose_Time_Format;
                yearFormatLabel.StringValue = AppResources.Choose_Date_Format;

                syncTimeDateWithPCButton.Title = AppResources.sync_date_time;

                // Time Picker setting and bindings
                hoursPicker.RemoveAll();
                // RemoveAll above clears any items set in the XIB before the view model's strings
                // are added. Each string is wrapped in NSString because the combo box stores
                // NSObject items.
                foreach (var hour in currentViewModel.PickerHour)
                {
                    hoursPicker.Add(new NSString(hour));
                }
                // The index refers to positions in PickerHour, so the list must be loaded before
                // selecting; for example, HourIndex 3 shows the fourth entry.
                hoursPicker.SelectItem(currentViewModel.HourIndex);
                // The index is written before the command runs so the command sees the new value.
                // SelectedIndex is an nint, cast to int, and is -1 when nothing is selected.
                hoursPicker.Activated += (sender, e) =>
                {
                    currentViewModel.HourIndex = (int)hoursPicker.SelectedIndex;
                    currentViewModel.TimeSelectionChangeCommand.Execute();
                };


                minutesPicker.RemoveAll();
                foreach (var minute in currentViewModel.PickerMinute)
                {
                    minutesPicker.Add(new NSString(minute));
                }
                minutesPicker.SelectItem(currentViewModel.MinuteIndex);
                // Same pattern as the hour box, sharing TimeSelectionChangeCommand so any time
                // component change goes through one command.
                minutesPicker.Activated += (sender, e) =>
                {
                    currentViewModel.MinuteIndex = (int)minutesPicker.SelectedIndex;
                    currentViewModel.TimeSelectionChangeCommand.Execute();
                };

                //Date Picker 

                _monthPicker.RemoveAll();
                foreach (var month in currentViewModel.PickerMonth)
                {
                    _monthPicker.Add(new NSString(month));
                }
                _monthPicker.SelectItem(currentViewModel.MonthIndex);
                // Month, day and year follow the hour pattern but run DateSelectionChangeCommand
                // instead.
                _monthPicker.Activated += (sender, e) =>
                {
                    currentViewModel.MonthIndex = (int)_monthPicker.SelectedIndex;
                    currentViewModel.DateSelectionChangeCommand.Execute();
                };

                _dayPicker.RemoveAll();
                foreach (var day in currentViewModel.PickerDay)
                {
                    _dayPicker.Add(new NSString(day));
                }
                _dayPicker.SelectItem(currentViewModel.DayIndex);
                // Day choices come from PickerDay, which Handle_PropertyChanged can rebuild later,
                // so this index may refer to a list that has since been replaced.
                _dayPicker.Activated += (sender, e) =>
                {
                    currentViewModel.DayIndex = (int)_dayPicker.SelectedIndex;
                    currentViewModel.DateSelectionChangeCommand.Execute();
                };

                _yearPicker.RemoveAll();
                foreach (var year in currentViewModel.PickerYear)
                {
                    _yearPicker.Add(new NSString(year));
                }

                _yearPicker.SelectItem(currentViewModel.YearIndex);
                // Year changes go through the same date command as month and day.
                _yearPicker.Activated += (sender, e) =>
                {
                    currentViewModel.YearIndex = (int)_yearPicker.SelectedIndex;
                    currentViewModel.DateSelectionChangeCommand.Execute();

                };

                //Format Picker 
                _timeFormatPicker.RemoveAll();
                foreach (var timeFormat in currentViewModel.PickerTimeFormat)
                {
                    _timeFormatPicker.Add(new NSString(timeFormat));
                }
                _timeFormatPicker.SelectItem(currentViewModel.TimeFormatIndex);
                // Unlike the time and date boxes, no index property is set here. The selected
                // index is passed as the command parameter, and TimeFormatIndex is only read once,
                // for the initial selection.
                _timeFormatPicker.Activated += (sender, e) =>
                {
                    currentViewModel.TimeFormatCommand.Execute(_timeFormatPicker.SelectedIndex);
                };

                _dateFormatPicker.RemoveAll();
                foreach (var dateFormat in currentViewModel.PickerDateFormat)
                {
                    _dateFormatPicker.Add(new NSString(dateFormat));
                }
                _dateFormatPicker.SelectItem(currentViewModel.DateFormatIndex);
                // Same as the time format box; DateFormatIndex is never re-selected by
                // Handle_PropertyChanged.
                _dateFormatPicker.Activated += (sender, e) =>
                {
                    currentViewModel.DateFormatCommand.Execute(_dateFormatPicker.SelectedIndex);
                };

                // Meridian Picker
                ampmPicker.RemoveAll();
                foreach (var meridian in currentViewModel.PickerMeridian)
                {
                    ampmPicker.Add(new NSString(meridian));
                }
                ampmPicker.SelectItem(currentViewModel.MeridianIndex);
                // An AM/PM change sets MeridianIndex and then reuses the time command, so it is
                // handled like an hour or minute change.
                ampmPicker.Activated += (sender, e) =>
                {
                    currentViewModel.MeridianIndex = (int)ampmPicker.SelectedIndex;
                    currentViewModel.TimeSelectionChangeCommand.Execute();

                };

                // Applied after the resource string was assigned above, so the bound Title then
                // drives the label text.
                this.CreateBinding(this._titleLabel).To((ClockSettingsDateTimeViewModel vm) => vm.Title).Apply();
                // Buttons are bound straight to commands, so clicking runs BackCommand or
                // SyncDataTimeWithPCCommand with no handler in this class.
                this.CreateBinding(this.backButton).To((ClockSettingsDateTimeViewModel vm) => vm.BackCommand).Apply();
                this.CreateBinding(this.syncTimeDateWithPCButton).To((ClockSettingsDateTimeViewModel vm) => vm.SyncDataTimeWithPCCommand).Apply();
                // The "Inverse" name must match a registered MvvmCross value converter. For
                // example, IsMeridianVisible false makes Hidden true. The PropertyChanged
                // subscription comes last, after every picker has been filled.
                this.CreateBinding(this.ampmPicker).For(b => b.Hidden).To((ClockSettingsDateTimeViewModel vm) => vm.IsMeridianVisible).WithConversion("Inverse").Apply();

                ((ClockSettingsDateTimeViewModel)this.ViewModel).PropertyChanged += Handle_PropertyChanged;
            }
            catch (Exception ex)
            {
                // Logs the class name, stack trace and exception text, then swallows the error so
                // the screen stays open instead of crashing.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Matches PropertyName by exact string, so renaming a view-model property silently stops
        /// that update. A null PropertyName throws on Equals and ends up in the catch.
        /// </summary>
        private void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName.Equals("HourIndex"))
                {
                    // Re-selects by index; after a user pick this repeats the selection the box
                    // already shows.
                    hoursPicker.SelectItem(currentViewModel.HourIndex);
                }
                else if (e.PropertyName.Equals("MinuteIndex"))
                {
                    minutesPicker.SelectItem(currentViewModel.MinuteIndex);
                }
                else if (e.PropertyName.Equals("DayIndex"))
                {
                    // Paired with the PickerDay branch below, because a rebuilt day list needs a
                    // DayIndex notification to show a selection again.
                    _dayPicker.SelectItem(currentViewModel.DayIndex);
                }
                else if (e.PropertyName.Equals("MonthIndex"))
                {
                    _monthPicker.SelectItem(currentViewModel.MonthIndex);
                }
                else if (e.PropertyName.Equals("YearIndex"))
                {
                    _yearPicker.SelectItem(currentViewModel.YearIndex);
                }
                else if (e.PropertyName.Equals("PickerDay"))
                {
                    // Rebuilding clears the items and adds no selection; the box shows a selection
                    // again only when a DayIndex notification follows.
                    _dayPicker.RemoveAll();
                    foreach (var day in currentViewModel.PickerDay)
                    {
                        _dayPicker.Add(new NSString(day));
                    }
                }
                else if (e.PropertyName.Equals("PickerHour"))
                {
                    // Same rebuild as PickerDay; re-selection depends on a later HourIndex
                    // notification. Month, year, minute, meridian and format lists are never
                    // rebuilt and keep the items loaded in ViewDidLoad.
                    hoursPicker.RemoveAll();
                    foreach (var hour in currentViewModel.PickerHour)
                    {
                        hoursPicker.Add(new NSString(hour));
                    }
                }
                else if (e.PropertyName.Equals("MeridianIndex"))
                {
                    ampmPicker.SelectItem(currentViewModel.MeridianIndex);
                }
            }
            catch (Exception ex)
            {
                // Same logging as in ViewDidLoad, so a failed update leaves the box showing its
                // old state.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Outlets are connected from the XIB when the view loads and are null before then, which
        /// is why all access happens from ViewDidLoad onward.
        /// </summary>
        [Outlet]
        NSComboBox _dateFormatPicker { get; set; }

        [Outlet]
        NSComboBox _dayPicker { get; set; }

        [Outlet]
        NSComboBox _monthPicker { get; set; }

        [Outlet]
        NSComboBox _timeFormatPicker { get; set; }

        [Outlet]
        NSTextField _titleLabel { get; set; }

        [Outlet]
        NSComboBox _yearPicker { get; set; }

        [Outlet]
        NSComboBox ampmPicker { get; set; }

        [Outlet]
        NSButton backButton { get; set; }

        [Outlet]
        NSTextField dateLabel { get; set; }

        [Outlet]
        NSTextField formatLabel { get; set; }

        [Outlet]
        NSComboBox hoursPicker { get; set; }

        [Outlet]
        NSComboBox minutesPicker { get; set; }

        [Outlet]
        NSButton syncTimeDateWithPCButton { get; set; }

        [Outlet]
        NSTextField timeFormatLebel { get; set; }

        [Outlet]
        NSTextField timeLabel { get; set; }

        [Outlet]
        NSTextField yearFormatLabel { get; set; }

        /// <summary>
        /// The null check before each Dispose lets this run more than once; nulling the property
        /// afterwards keeps later code from touching a disposed wrapper.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_dateFormatPicker != null)
            {
                _dateFormatPicker.Dispose();
                _dateFormatPicker = null;
            }

            if (_dayPicker != null)
            {
                _dayPicker.Dispose();
                _dayPicker = null;
            }

            if (_monthPicker != null)
            {
                _monthPicker.Dispose();
                _monthPicker = null;
            }

            if (_timeFormatPicker != null)
            {
                _timeFormatPicker.Dispose();
                _timeFormatPicker = null;
            }

            if (_titleLabel != null)
            {
                _titleLabel.Dispose();
                _titleLabel = null;
            }

            if (_yearPicker != null)
            {
                _yearPicker.Dispose();
                _yearPicker = null;
            }

            if (ampmPicker != null)
            {
                ampmPicker.Dispose();
                ampmPicker = null;
            }

            if (backButton != null)
            {
                backButton.Dispose();
                backButton = null;
            }

            if (dateLabel != null)
            {
                dateLabel.Dispose();
                dateLabel = null;
            }

            if (formatLabel != null)
            {
                formatLabel.Dispose();
                formatLabel = null;
            }

            if (hoursPicker != null)
            {
                hoursPicker.Dispose();
                hoursPicker = null;
            }

            if (minutesPicker != null)
            {
                minutesPicker.Dispose();
                minutesPicker = null;
            }

            if (syncTimeDateWithPCButton != null)
            {
                syncTimeDateWithPCButton.Dispose();
                syncTimeDateWithPCButton = null;
            }

            if (timeFormatLebel != null)
            {
                timeFormatLebel.Dispose();
                timeFormatLebel = null;
            }

            if (timeLabel != null)
            {
                timeLabel.Dispose();
                timeLabel = null;
            }

            if (yearFormatLabel != null)
            {
                yearFormatLabel.Dispose();
                yearFormatLabel = null;
            }
        }
    }
}
