/*
 * Binds a table cell's three text fields to a RecordsModelItem's Title, SubTitle and SubTitle1
 * through MvvmCross; both native constructors run the same setup.
 */
using System;
using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;

using Cynovex.Code.DataModels;

namespace CynoVex.Mac
{
	[Register ("CustomRecordsCell")]
	public partial class CustomRecordsCell : BaseTableCellView
	{
		public CustomRecordsCell (IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public CustomRecordsCell (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		void Initialize()
		{
			// DelayBind waits until the cell's data context is set before building and applying
			// the binding set.
			this.DelayBind(() =>
				{
					WantsLayer = true;
					var set = this.CreateBindingSet<CustomRecordsCell, RecordsModelItem>();

					set.Bind(titleLabel).To(item => item.Title);
					set.Bind(distanceLabel).To(item => item.SubTitle);
					set.Bind(dateLabel).To(item => item.SubTitle1);
					set.Apply();
				}
			);
		}
		/// <summary>
		/// Nib and Key reuse the registered class name.
		/// </summary>
		public static readonly NSNib Nib = new NSNib ("CustomRecordsCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("CustomRecordsCell");
	}
}
