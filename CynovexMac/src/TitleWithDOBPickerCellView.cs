/*
 * Shows a title and a date of birth as three combo boxes, and reports each date the user picks to
 * the bound item's SelectionCommand. Both constructors call Initialize, which defers all setup
 * until the cell has a SettingsModelItem as its DataContext. The deferred step binds the title,
 * fills each combo from the item's picker lists, sets the starting selections and attaches the
 * change handlers. Month and year changes go to one handler, which clamps the day to the month's
 * length, executes the command and then rebuilds the day list around the clamped day. A day change
 * only builds the date and executes the command. Both handlers parse the year and day from the
 * selected text, take the month from the selected position, and log any failure instead of
 * rethrowing it.
 */
using System;
using System.Windows.Input;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Cynovex;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
    /// <summary>
    /// Table cell for a birth date: the first combo holds months, the second days, the third years.
    /// </summary>
    [Register("TitleWithDOBPickerCellView")]
    public class TitleWithDOBPickerCellView : BaseTableCellView
    {
        public static readonly NSNib Nib = new NSNib("TitleWithDOBPickerCellView", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("TitleWithDOBPickerCellView");

        /// <summary>
        /// Both constructors call Initialize, so a cell made from a native handle and one decoded
        /// from the nib both queue the same deferred setup.
        /// </summary>
        public TitleWithDOBPickerCellView(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public TitleWithDOBPickerCellView(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        [Outlet]
        NSComboBox pickerView { get; set; }

        [Outlet]
        NSComboBox secondPickerView { get; set; }

        [Outlet]
        NSView separatorView { get; set; }

        [Outlet]
        NSComboBox thirdPickerView { get; set; }

        [Outlet]
        NSTextField titleLabel { get; set; }

        public void Initialize()
        {
            this.WantsLayer = true;
            // Runs once the binding context is set, because the outlets and DataContext are needed
            // to fill the pickers.
            this.DelayBind(()=>
            {
                // Apply hands the Title binding to this cell's binding context, which keeps
                // titleLabel in step with the item's Title.
                var bindingSet = this.CreateBindingSet<TitleWithDOBPickerCellView, SettingsModelItem>();
                bindingSet.Bind(titleLabel).To(item => item.Title);
                bindingSet.Apply();

                this.separatorView.WantsLayer = true;
                this.separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;

                // This assumes the DataContext is a SettingsModelItem: the lines below read its
                // members without checking the result of the cast.
                var dataContext = this.DataContext as SettingsModelItem;
                if (dataContext.PickerData != null)
                {
                    //Picker 1
                    this.pickerView.RemoveAll();
                    foreach (string entry in dataContext.PickerData)
                    {
                        this.pickerView.Add(new NSString(entry));
                    }

                    // A non-empty SubTitle selects the month by text; otherwise
                    // PickerSelectionIndex selects it by position.
                    if (!string.IsNullOrEmpty(dataContext.SubTitle))
                    {
                        this.pickerView.Select(new NSString(dataContext.SubTitle));
                    }
                    else
                    {
                        this.pickerView.SelectItem(dataContext.PickerSelectionIndex);
                    }
                }
                // Month and year changes share one handler because both can change how many days
                // the month has.
                this.pickerView.Activated += PickerView_Activated;

                if (dataContext.SecondPickerData != null)
                {
                    //Picker 2
                    this.secondPickerView.RemoveAll();
                    foreach (string entry in dataContext.SecondPickerData)
                    {
                        this.secondPickerView.Add(new NSString(entry));
                    }
                    // Unlike the month, the day and year have no index fallback: when SubTitle1 or
                    // SubTitle2 is empty, no selection is made here.
                    if (!string.IsNullOrEmpty(dataContext.SubTitle1))
                    {
                        this.secondPickerView.Select(new NSString(dataContext.SubTitle1));
                    }
                }
                // A day change cannot alter the month's length, so the day combo gets its own
                // handler, which neither clamps the day nor rebuilds the day list.
                this.secondPickerView.Activated += SecondPickerView_Activated;
                if (dataContext.ThirdPickerData != null)
                {
                    //Picker 3
                    this.thirdPickerView.RemoveAll();
                    foreach (string entry in dataContext.ThirdPickerData)
                    {
                        this.thirdPickerView.Add(new NSString(entry));
                    }
                    if (!string.IsNullOrEmpty(dataContext.SubTitle2))
                    {
                        this.thirdPickerView.Select(new NSString(dataContext.SubTitle2));
                    }
                }
                // Year changes clamp too: day 29 with February 2020 becomes 28 when the year is
                // switched to 2019.
                this.thirdPickerView.Activated+= PickerView_Activated;
            });
        }

        /// <summary>
        /// A day change builds the date straight away; an invalid day or unparsable text throws and
        /// is only logged.
        /// </summary>
        void SecondPickerView_Activated(object sender, EventArgs e)
        {
            try
            {
                var dataContext = this.DataContext as SettingsModelItem;
                if (dataContext != null)
                {
                    // The year and day come from the selected text. With nothing selected,
                    // SelectedValue is null and ToString throws; the catch below logs this, and no
                    // command runs.
                    var year = int.Parse(this.thirdPickerView.SelectedValue.ToString());
                    // The month comes from its position in the list, so the list must run January
                    // to December: index 0 gives 1.
                    var month = this.pickerView.SelectedIndex + 1;
                    var day = int.Parse(this.secondPickerView.SelectedValue.ToString());

                    DateTime selectedDateTime = new DateTime(year, (int)month, day);
                    dataContext.SelectionCommand?.Execute(selectedDateTime);
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged through the resolved ILoggerService, so the combos
                // keep the user's choice even when no date was sent.
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Clamps the day to the new month's length before building the date, so 31 with February
        /// 2019 becomes 28.
        /// </summary>
        void PickerView_Activated(object sender, EventArgs e)
        {
            try
            {
                var dataContext = this.DataContext as SettingsModelItem;
                if (dataContext != null)
                {
                    var year = int.Parse(this.thirdPickerView.SelectedValue.ToString());
                    var month = this.pickerView.SelectedIndex + 1;
                    var day = int.Parse(this.secondPickerView.SelectedValue.ToString());
                    // DaysInMonth throws for a year outside 1 to 9999, and that failure reaches
                    // the log below like any other.
                    var daysInThisMonth = DateTime.DaysInMonth(year, (int)month);
                    // Example: day 31 with April (index 3, so month 4) in 2021 gives 30 days, so
                    // the day becomes 30.
                    if (day > daysInThisMonth)
                    {
                        day = daysInThisMonth;
                    }

                    DateTime selectedDateTime = new DateTime(year, (int)month, day);
                    dataContext.SelectionCommand?.Execute(selectedDateTime);

                    //Picker 2
                    this.secondPickerView.RemoveAll();
                    foreach (string entry in dataContext.SecondPickerData)
                    {
                        this.secondPickerView.Add(new NSString(entry));
                    }
                    // Rebuilding clears the selection, so the day is reselected by position. This
                    // assumes SecondPickerData starts at day 1 and runs in order; for example, day
                    // 30 sits at index 29.
                    this.secondPickerView.SelectItem(day - 1);
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        void ReleaseDesignerOutlets()
        {
            // Each outlet is checked before disposal and then set to null, so a second call
            // disposes nothing.
            if (pickerView != null)
            {
                pickerView.Dispose();
                pickerView = null;
            }

            if (secondPickerView != null)
            {
                secondPickerView.Dispose();
                secondPickerView = null;
            }

            if (separatorView != null)
            {
                separatorView.Dispose();
                separatorView = null;
            }

            if (thirdPickerView != null)
            {
                thirdPickerView.Dispose();
                thirdPickerView = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }
        }
    }
}
