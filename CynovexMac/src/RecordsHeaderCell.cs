/*
 * Table cell view for a records header row that shows the item's Title in its one label. Both
 * native constructors run the same setup, and the static nib and key let a table create the cell
 * by identifier.
 */
using Foundation;
using AppKit;
using System;
using MvvmCross.Binding.BindingContext;


namespace CynoVex.Mac
{
	[Register("RecordsHeaderCell")]
	public class RecordsHeaderCell : BaseTableCellView
	{
		public RecordsHeaderCell(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public RecordsHeaderCell(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
			// DelayBind postpones the binding set until a DataContext is first assigned, which
			// RecordsTableViewSource does in GetViewForItem.
			this.DelayBind(() =>
			{
			  	var set = this.CreateBindingSet<RecordsHeaderCell, Cynovex.Code.DataModels.RecordsModelItem>();
				set.Bind(titleLabel).To(item => item.Title);
				set.Apply();
			});
		}

		#region Data
		public static readonly NSNib Nib = new NSNib("RecordsHeaderCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString("RecordsHeaderCell");
		#endregion
		#region Controls
		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }
		#endregion
		void ReleaseDesignerOutlets()
		{
			if (titleLabel != null)
			{
				titleLabel.Dispose();
				titleLabel = null;
			}
		}
	}
}
