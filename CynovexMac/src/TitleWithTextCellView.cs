/*
 * Table cell for a settings row showing a title and either a plain subtitle or a bordered button
 * titled with the subtitle. Bindings are set once, when the cell first gets a DataContext, while
 * the visible control and the button color are chosen again each time the DataContext changes. The
 * button runs the item's SelectionCommand.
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
    [Register("TitleWithTextCellView")]
    public class TitleWithTextCellView : BaseTableCellView
    {
        public TitleWithTextCellView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TitleWithTextCellView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Created once and shared by all instances of the cell.
        /// </summary>
        public static readonly NSNib Nib = new NSNib("TitleWithTextCellView", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("TitleWithTextCellView");

        [Outlet]
        private NSButton button { get; set; }

        [Outlet]
        private NSTextField lblSubTitle { get; set; }

        [Outlet]
        private NSTextField lblTitile { get; set; }

        [Outlet]
        private NSView separatorView { get; set; }


        /// <summary>
        /// Called from both constructors; unlike the arrow cell, errors here are not caught.
        /// </summary>
        public void Initialize()
        {
            this.WantsLayer = true;
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<TitleWithTextCellView, SettingsModelItem>();
                set.Bind(lblTitile).To(item => item.Title);
                set.Bind(lblSubTitle).To(item => item.SubTitle);
                // The button shows the same subtitle text as the label, so switching visibility
                // keeps the text.
                set.Bind(button).For(button => button.Title).To(item => item.SubTitle);
                set.Bind(button).To(item => item.SelectionCommand);
                set.Apply();
                separatorView.WantsLayer = true;
                separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
            });
            // Runs for each item the cell is given, as a table may reuse the cell for another row.
            this.BindingContext.DataContextChanged += (sender, e) =>
            {
                SettingsModelItem item= DataContext as SettingsModelItem;
                if (item != null)
                {
                    // Matched by exact text against localized resources. Any other subtitle shows
                    // the text label and hides the button.
                    if (item.SubTitle == AppResources.restore)
                    {
                        // Restore and remove each get the button, with its own border and title
                        // color.
                        lblSubTitle.Hidden = true;
                        button.Hidden = false;
                        ChangeSubtitleColor(Mac_Utility.GetColorFromHex("#0ba0c9"));
                    }
                    else if (item.SubTitle == AppResources.Remove)
                    {
                        lblSubTitle.Hidden = true;
                        button.Hidden = false;
                        ChangeSubtitleColor(Mac_Utility.GetColorFromHex("#e1151b"));
                    }
                    else
                    {
                        // The button stays hidden here, so a color set for an earlier row does not
                        // show.
                        lblSubTitle.Hidden = false;
                        button.Hidden = true;
                    }
                }

                    
            };

        }
      

        /// <summary>
        /// Gives the button a 1-point border and a matching title color; the layer is enabled first
        /// so Layer exists.
        /// </summary>
        public void ChangeSubtitleColor(NSColor color)
        {
            button.WantsLayer = true;
            button.Layer.BorderColor = color.CGColor;
            button.Layer.BorderWidth = 1;
            Mac_Utility.SetButtonTitleColor(button, color);
        }

        /// <summary>
        /// Disposes each connected outlet and nulls it, so a repeated call skips it.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (button != null)
            {
                button.Dispose();
                button = null;
            }
            if (lblSubTitle != null)
            {
                lblSubTitle.Dispose();
                lblSubTitle = null;
            }

            if (lblTitile != null)
            {
                lblTitile.Dispose();
                lblTitile = null;
            }
            if (separatorView != null)
            {
                separatorView.Dispose();
                separatorView = null;
            }
        }
    }
}
