/*
 * A settings table cell that, once given a SettingsModelItem, binds its title label and checkbox
 * to that item, paints a gray separator, and passes checkbox clicks to the item's selection
 * command. Both constructors call the same Initialize, so a cell made from a native handle or from
 * the nib is set up the same way.
 */
using System;

using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.ViewModels;
using Cynovex;
using MvvmCross.Platform;


namespace CynoVex.Mac
{
    /// <summary>
    /// Settings row whose checkbox state is bound to the item's IsSelected.
    /// </summary>
    [Register("TitleWithSwitchCellView")]
    public class TitleWithSwitchCellView : BaseTableCellView
    {
        public TitleWithSwitchCellView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TitleWithSwitchCellView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public static readonly NSNib Nib = new NSNib("TitleWithSwitchCellView", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("TitleWithSwitchCellView");

        [Outlet]
        private NSButton checkBox { get; set; }

        [Outlet]
        private NSTextField lblTitle { get; set; }

        [Outlet]
        private NSView separatorView { get; set; }


        public void Initialize()
        {
            this.WantsLayer = true;
            // DelayBind holds this block back until the cell has a DataContext, so the bindings
            // and separator styling happen only after an item is assigned.
            this.DelayBind(() =>
            {

                var set = this.CreateBindingSet<TitleWithSwitchCellView, SettingsModelItem>();
                set.Bind(lblTitle).To(item => item.Title);
                // Binds the button's State to IsSelected so the checkbox follows the item.
                set.Bind(checkBox).For("State").To(item => item.IsSelected);
                set.Apply();
                separatorView.WantsLayer = true;
                separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;

                // Attached inside the delayed block, so clicks are handled only after the bindings
                // exist.
                checkBox.Activated += CheckBox_Activated;
            });
        }

        /// <summary>
        /// The DataContext is read at click time, so a cell reused for another item runs that
        /// item's command.
        /// </summary>
        void CheckBox_Activated(object sender, EventArgs e)
        {
            try
            {
                var item = DataContext as SettingsModelItem;
                // A click with no SettingsModelItem as context does nothing, and a null
                // SelectionCommand is skipped by the null-conditional call.
                if (item != null)
                {
                    item.SelectionCommand?.Execute();
                }

            }
            catch (Exception ex)
            {
                // An exception from the command is logged and swallowed, so the click simply has
                // no further effect.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());

            }



        }


        /// <summary>
        /// Each outlet is disposed and set to null, and the null checks make a second call do
        /// nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (separatorView != null)
            {
                separatorView.Dispose();
                separatorView = null;
            }
            if (checkBox != null)
            {
                checkBox.Dispose();
                checkBox = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }
        }
    }
}
