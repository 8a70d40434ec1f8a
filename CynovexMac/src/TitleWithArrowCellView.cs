/*
 * Table cell for a settings row that shows the item's title and an arrow button; clicking the
 * button runs either a command set on the cell or the row item's own command. Both constructors
 * call Initialize, which defers bindings and the click handler until the cell gets a DataContext.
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
    [Register("TitleWithArrowCellView")]
    public class TitleWithArrowCellView : BaseTableCellView
    {
        public TitleWithArrowCellView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TitleWithArrowCellView(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        /// <summary>
        /// When set, it takes precedence over the item's SelectionCommand and receives the clicked
        /// item as its parameter.
        /// </summary>
        public System.Windows.Input.ICommand SelectionChangedCommand { get; set; }
        /// <summary>
        /// Created once and shared by all instances of the cell.
        /// </summary>
        public static readonly NSNib Nib = new NSNib("TitleWithArrowCellView", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("TitleWithArrowCellView");

        [Outlet]
        private NSButton btnArrow { get; set; }

        [Outlet]
        private NSTextField lblTitle { get; set; }

        [Outlet]
        private NSView seperatorView { get; set; }


        /// <summary>
        /// Runs from both constructors, so outlets may not be connected yet; DelayBind defers their
        /// use until a DataContext arrives, and errors are only logged.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.WantsLayer = true;

                // The binding waits for a DataContext; the item is read at each click, so a reused
                // cell acts for the row it shows now.
                this.DelayBind(() =>
                {
                    var set = this.CreateBindingSet<TitleWithArrowCellView, SettingsModelItem>();
                    set.Bind(lblTitle).To(item => item.Title);
                    set.Apply();
                    // Layer-backing must come before the layer's color is set.
                    seperatorView.WantsLayer = true;
                    seperatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
                    btnArrow.Activated += (sender, e) =>    // on selection
                    {
                        var currentItem = this.DataContext as SettingsModelItem;

                        if (SelectionChangedCommand != null)
                        {
                            // The item passed is null when the DataContext is not a
                            // SettingsModelItem.
                            SelectionChangedCommand.Execute(currentItem);

                        }
                        else if (currentItem?.SelectionCommand != null)
                        {
                            currentItem?.SelectionCommand.Execute(); // execute the set selection command                                                                 
                        }


                    };

                });

            }
            catch (Exception e)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + e.StackTrace + e.ToString());

            }
        }
        

        /// <summary>
        /// Disposes each connected outlet and nulls it, so a repeated call skips it.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }
            if (seperatorView != null)
            {
                seperatorView.Dispose();
                seperatorView = null;
            }

            if (btnArrow != null)
            {
                btnArrow.Dispose();
                btnArrow = null;
            }
        }
    }
}
