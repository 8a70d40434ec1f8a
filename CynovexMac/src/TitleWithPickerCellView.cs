/*
 * A settings table cell that shows an item's title beside a combo box of choices and writes the
 * user's pick back to that item. Once a data context is set, the deferred binding fills the combo
 * box from PickerData (plain strings) or from PickerCombo (text/value options). The same binding
 * records each display text's stored value in _dictValues and restores the current selection. On
 * activation, PickerView_Activated turns the chosen display text back into its stored value. It
 * pushes that value into the item, runs the item's command and, if a view model was supplied
 * through SetViewModel, asks it to update visibility.
 */
using System;
using AppKit;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.ViewModels;
using Foundation;
using System.Collections.Generic;
using System.Diagnostics;
using Cynovex.Code.Models;
using System.Linq;

namespace CynoVex.Mac
{
	[Register ("TitleWithPickerCellView")]
	public class TitleWithPickerCellView : BaseTableCellView
    {
        /// <summary>
        /// Nib and identifier shared by every instance of this cell type.
        /// </summary>
        public static readonly NSNib Nib = new NSNib("TitleWithPickerCellView", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("TitleWithPickerCellView");

        public BaseViewModel ViewModel;

        /// <summary>
        /// Maps each displayed combo text to the value written to SubTitle; it is rebuilt on every
        /// fill.
        /// </summary>
        Dictionary<string, string> _dictValues = new Dictionary<string, string>();

        [Outlet]
        NSComboBox pickerView { get; set; }

        [Outlet]
        NSLayoutConstraint pickerViewWidth { get; set; }

        [Outlet]
        NSView separatorView { get; set; }

        [Outlet]
        NSTextField titleLabel { get; set; }
        
        #region Constructors

        public TitleWithPickerCellView (IntPtr handle) : base (handle)
		{
            Initialize();
        }

		[Export ("initWithCoder:")]
		public TitleWithPickerCellView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public void Initialize()
		{
			WantsLayer = true;

            try
            {
                // The body runs only once MvvmCross has a data context, so the item and its picker
                // data are available; the surrounding try only covers registering it.
                this.DelayBind(() =>
                {
                    var set = this.CreateBindingSet<TitleWithPickerCellView, SettingsModelItem>();
                    set.Bind(titleLabel).To(item => item.Title);
                    set.Bind(this).For(view => view.Hidden).To(item => item.IsInVisible);
                    set.Apply();
                    separatorView.WantsLayer = true;
                    separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
                    var item = this.DataContext as SettingsModelItem;
                
                if (item.PickerData != null)
                {
                        pickerView.RemoveAll();
                        _dictValues.Clear();
                        // A repeated entry is stored once; the picker still lists each entry.
                        foreach (var key in item.PickerData)
                        {
                            _dictValues[key] = key;
                            // Entries over 20 characters widen the picker to 8 points per
                            // character, so a 25-character entry gives 200; each later long entry
                            // overwrites the width.
                            if(key.Length > 20)
                            {
                                pickerViewWidth.Constant = 8 * key.Length;
                            }
                            pickerView.Add(new NSString(key));
                        }
                        // A non-empty SubTitle is matched by display text; otherwise SelectedIndex
                        // is used only when it falls inside the list.
                        if (!string.IsNullOrEmpty(item.SubTitle))
                            pickerView.Select(new NSString(item.SubTitle));
                        else if(item.SelectedIndex >= 0 && item.SelectedIndex < pickerView.Count)
                            pickerView.SelectItem(item.SelectedIndex);
                }
                else if(item.PickerCombo != null)
                {
                        pickerView.RemoveAll();
                        _dictValues.Clear();
                        foreach (var option in item.PickerCombo)
                        {
                            // Option values may differ from their display text, so SubTitle later
                            // receives the value, not the text.
                            _dictValues[option.Text] = option.Value;
                            pickerView.Add(new NSString(option.Text));
                        }
                        // For the language view, SubTitle is ignored and only SelectedIndex sets
                        // the selection.
                        if(item.ViewName != ViewTypeName.Language && !string.IsNullOrEmpty(item.SubTitle))
                            pickerView.Select(new NSString(item.SubTitle));
                        else if (item.SelectedIndex >= 0 && item.SelectedIndex < pickerView.Count)
                            pickerView.SelectItem(item.SelectedIndex);
                }
                pickerView.Activated += PickerView_Activated;
            });
            }
            catch (Exception ex)
            {
                Mvx.Resolve<Cynovex.ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public void SetViewModel(BaseViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// Writes the index as a string via SetValue, stores it as PickerSelectionIndex, and sets
        /// SubTitle to the stored value for the chosen text. It then runs SelectionCommand.
        /// </summary>
        void PickerView_Activated(object sender, EventArgs e)
        {
            try
            {
                var item = this.DataContext as SettingsModelItem;
                if (item is SettingsModelItem)
				{
					item.SetValue (pickerView.SelectedIndex.ToString());
                    item.PickerSelectionIndex = (int)pickerView.SelectedIndex;
					item.SubTitle = _dictValues [pickerView.SelectedValue.ToString ()];
					item.SelectionCommand?.Execute (item);

                    if (this.ViewModel != null)
                    {
                            // A view model of another type makes this cast throw, which the catch
                            // logs.
                            var viewModel = (WatchSettingsDynamicViewModel)ViewModel;
                            viewModel.ShowHide(item , item.SubTitle);
                    }
                 }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<Cynovex.ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        #endregion

        /// <summary>
        /// Disposes each outlet that is set and clears it, so repeated calls do nothing more.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (pickerView != null)
            {
                pickerView.Dispose();
                pickerView = null;
            }

            if (separatorView != null)
            {
                separatorView.Dispose();
                separatorView = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }

            if (pickerViewWidth != null)
            {
                pickerViewWidth.Dispose();
                pickerViewWidth = null;
            }
        }
	}


}
