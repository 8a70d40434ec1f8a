/*
 * Table cell for a training page row that shows a TrainingPageModelItem's Title in moduleTitle and
 * repaints its layer background from the item's IsSelected, once MvvmCross supplies a data context
 * through DelayBind. currentItem must be non-null before binding runs and before IsSelected is
 * set, because SetupBindings and the IsSelected setter both read its CellType and HeaderType
 * without a null check.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.DataModels;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
    public partial class TrainingPageCellView : BaseTableCellView
    {
        /// <summary>
        /// Nib and Key are static so the controller can register this one nib under one identifier
        /// on each table that shows these cells.
        /// </summary>
        public static readonly NSNib Nib = new NSNib("TrainingPageCellView", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("TrainingPageCellView");

        public TrainingPageModelItem currentItem;
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;

                // Add-page cells get their own light tint when selected and return early, so the
                // header rules below never touch them.
                if (currentItem.CellType == SettingsCellType.PageAddCell)
                {

                    if (value == true)
                    {
                        WantsLayer = true;
                        Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#f0f7f9").CGColor;
                    }
                    else
                    {
                        WantsLayer = true;
                        Layer.BackgroundColor = NSColor.White.CGColor;

                    }

                    return;
                }

                // Only HeaderType 0 rows change colour with selection, so the tint SetupBindings
                // gives HeaderType 1 rows is not overwritten here.
                if (currentItem.HeaderType == 0)
                {
                    if (value == true)
                    {
                        WantsLayer = true;
                        Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;
                    }
                    else
                    {
                        WantsLayer = true;
                        Layer.BackgroundColor = NSColor.White.CGColor;
                    }
                }
            }
        }

        public TrainingPageCellView(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TrainingPageCellView(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        public void Initialize()
        {
            WantsLayer = true;
            // DelayBind runs SetupBindings only once a data context exists, so the bindings target
            // the item given to this cell.
            this.DelayBind (SetupBindings);
        }

        void SetupBindings()
        {
            var set = this.CreateBindingSet<TrainingPageCellView, TrainingPageModelItem>();

            set.Bind(moduleTitle).To(item => item.Title);
            // Routing the item's IsSelected into this view's IsSelected setter makes the
            // background follow the model's selection.
            set.Bind(this).For(view => view.IsSelected).To(item => item.IsSelected);

            set.Apply();

            // Applied after the bindings, so header rows keep the accent text and tint set here.
            if (currentItem.HeaderType == 1){
                moduleTitle.TextColor = Mac_Utility.GetColorFromHex("#0ba0c9");

                WantsLayer = true;
                Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#f0f7f9").CGColor;
            }

        }
    }
}
