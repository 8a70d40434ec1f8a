/*
 * Table cell view showing one workout split as a row of seven text fields. When an item is given
 * as DataContext, the deferred binding set maps the lap number, lap time, split time, distance,
 * pace, speed and calories onto their labels. The static nib and key let the review table source
 * create cells by identifier. ReleaseDesignerOutlets disposes each connected label and clears its
 * reference.
 */
using Foundation;
using AppKit;
using System;
using MvvmCross.Binding.BindingContext;


namespace CynoVex.Mac
{
	[Register("WorkoutReviewCell")]
	public class WorkoutReviewCell : BaseTableCellView
	{
		public WorkoutReviewCell(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public WorkoutReviewCell(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
			// The bindings are applied only once the first DataContext arrives;
			// WorkoutsReviewTableViewSource supplies one for every row after the first.
			this.DelayBind(() =>
			{
				var set = this.CreateBindingSet<WorkoutReviewCell, Cynovex.WorkoutSplit>();
				set.Bind(lblIndex).To(item => item.LapNumber);
				set.Bind(lblLapTime).To(item => item.LapFormattedTime);
				set.Bind(lblSplitTime).To(item => item.SplitTime);
				set.Bind(lblDistance).To(item => item.Distance);
				set.Bind(lblPace).To(item => item.Pace);
				set.Bind(lblSpeed).To(item => item.Speed);
				set.Bind(lblCalories).To(item => item.Calories);
				set.Apply();
			});
		}
		#region Data

		/// <summary>
		/// Nib loaded from the main bundle under the registered class name; Key is the identifier
		/// the table source passes to MakeView.
		/// </summary>
		public static readonly NSNib Nib = new NSNib("WorkoutReviewCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString("WorkoutReviewCell");
		#endregion

		#region Controls
		[Outlet]
		AppKit.NSTextField lblCalories { get; set; }

		[Outlet]
		AppKit.NSTextField lblDistance { get; set; }

		[Outlet]
		AppKit.NSTextField lblIndex { get; set; }

		[Outlet]
		AppKit.NSTextField lblLapTime { get; set; }

		[Outlet]
		AppKit.NSTextField lblPace { get; set; }

		[Outlet]
		AppKit.NSTextField lblSpeed { get; set; }

		[Outlet]
		AppKit.NSTextField lblSplitTime { get; set; }
		#endregion

		/// <summary>
		/// Each label is checked for null before Dispose, so outlets that were never connected are
		/// skipped.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (lblCalories != null)
			{
				lblCalories.Dispose();
				lblCalories = null;
			}

			if (lblDistance != null)
			{
				lblDistance.Dispose();
				lblDistance = null;
			}

			if (lblIndex != null)
			{
				lblIndex.Dispose();
				lblIndex = null;
			}

			if (lblLapTime != null)
			{
				lblLapTime.Dispose();
				lblLapTime = null;
			}

			if (lblPace != null)
			{
				lblPace.Dispose();
				lblPace = null;
			}

			if (lblSpeed != null)
			{
				lblSpeed.Dispose();
				lblSpeed = null;
			}

			if (lblSplitTime != null)
			{
				lblSplitTime.Dispose();
				lblSplitTime = null;
			}
		}
	}
}
