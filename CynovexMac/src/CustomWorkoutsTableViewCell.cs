/*
 * Shows one custom-workout row: a layer-backed cell whose four labels bind to a
 * CustomWorkoutsModelItem's Title, Target, Mile and Repeat once the table source sets its data
 * context, with light gray separators.
 */
using System;

using Foundation;
using AppKit;
using Cynovex;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using MvvmCross.Binding.Bindings.Target.Construction;

namespace CynoVex.Mac
{
    public partial class CustomWorkoutsTableViewCell : BaseTableCellView
    {
		public static readonly NSNib Nib = new NSNib("CustomWorkoutsTableViewCell", NSBundle.MainBundle);
		/// <summary>
		/// The table source passes Key to MakeView, so it must match the cell identifier set in the
		/// nib.
		/// </summary>
		public static readonly NSString Key = new NSString("CustomWorkoutsTableViewCell");
		public CustomWorkoutsModelItem currentItem;
		public CustomWorkoutsTableViewCell(IntPtr handle) : base(handle)
		{
			WantsLayer = true;
			// DelayBind holds BindItem until the cell's DataContext is set.
			this.DelayBind(BindItem);
		}

		[Export("initWithCoder:")]
		public CustomWorkoutsTableViewCell(NSCoder coder) : base(coder)
		{
			WantsLayer = true;
			this.DelayBind(BindItem);
		}

		void BindItem()
        { 
            var set = this.CreateBindingSet<CustomWorkoutsTableViewCell, CustomWorkoutsModelItem>();
            set.Bind(segmentLabel).To(item => item.Title);
            set.Bind(targetLabel).To(item => item.Target);
            set.Bind(mileLabel).To(item => item.Mile);
            set.Bind(repeatLabel).To(item => item.Repeat);
            set.Apply();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
            // Layer stays null until WantsLayer is set, so each view is made layer-backed before
            // its color is assigned.
            seperatorView1.WantsLayer = true;
            seperatorView2.WantsLayer = true;
            seperatorView1.Layer.BackgroundColor = NSColor.LightGray.CGColor;
            seperatorView2.Layer.BackgroundColor = NSColor.LightGray.CGColor;
		}
    }
}
