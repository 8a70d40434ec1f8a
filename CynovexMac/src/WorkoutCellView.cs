/*
 * Table cell for one workout row. Once MvvmCross gives the cell its WorkOutModelItem, DelayBind
 * binds the checkbox and labels to that item and greys the separators. The bound IsSelected setter
 * tints the row and picks its activity icon, except on section headers. Mouse tracking set up in
 * DrawRect tints the row on hover. The More button sends currentItem to the item's own
 * MoreCommand.
 */
using System;
using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using System.Windows.Input;
using CoreGraphics;
using Newtonsoft.Json;
using System.Linq;
using Cynovex;

namespace CynoVex.Mac
{
	[Register("WorkoutCellView")]
	public partial class WorkoutCellView : BaseTableCellView
	{
		/// <summary>
		/// Assigned from outside this class; the IsSelected setter reads it directly, so it must be
		/// set before the binding first pushes IsSelected.
		/// </summary>
		public WorkOutModelItem currentItem;
		public WorkoutCellView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public WorkoutCellView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public static readonly NSNib Nib = new NSNib("WorkoutCellView", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString("WorkoutCellView");

		private bool _isSelected;
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				_isSelected = value;
				// Section header rows keep their background and icon, so only workout rows get the
				// selection tint and an icon.
				if (currentItem.HeaderType != WorkOutHeaderType.SectionHeader)
				{
					if (IsSelected)
					{
						this.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#f0f7f9").CGColor;
					}
					else
					{
						this.Layer.BackgroundColor = NSColor.Clear.CGColor;
					}
					// The checks run in order and the first match wins, so a name containing both
					// the Run and the Swim texts gets run.png. These three matches are
					// case-sensitive, unlike the check for 'other'.
					if (currentItem.WorkoutName.Contains(AppResources.Run))
					{
						currentItem.Image = "run.png";
					}
					else if (currentItem.WorkoutName.Contains(AppResources.Swim))
					{
						currentItem.Image = "swim.png";
					}
					else if (currentItem.WorkoutName.Contains(AppResources.multisport))
					{
						currentItem.Image = "mutlisport.png";
					}
					else if (currentItem.WorkoutName.Contains(AppResources.other, StringComparison.OrdinalIgnoreCase))
					{
						// Any file name containing 'co' in any case, such as 'SCORE.fit', gets the
						// Chrono icon; every other 'other' workout gets Interval.
						if (currentItem.FileName.Contains("co", StringComparison.OrdinalIgnoreCase))
						{
							currentItem.Image = "Chrono.png";
						}
						else
						{
							currentItem.Image = "Interval.png";
						}
					}
					else
					{
						// Bike is the fallback for names that match none of the four texts.
						currentItem.Image = "bike.png";
					}
					image.Image = NSImage.ImageNamed(currentItem.Image);
				}
			}
		}

		public void Initialize()
		{
			this.WantsLayer = true;
			// Binding waits until the cell is given its data context, so all of the set-up below
			// runs then and not in the constructor.
			this.DelayBind(() =>
			{
				var set = this.CreateBindingSet<WorkoutCellView, WorkOutModelItem>();
				set.Bind(selectCheckBox).For("State").To(item => item.IsWorkoutSelected);
				set.Bind(lblTitle).To(item => item.WorkoutName);
				set.Bind(lblTime).To(item => item.StartTime);
				set.Bind(lblDuration).To(item => item.DurationString);
				set.Bind(lblDistance).To(item => item.Distance);
				set.Bind(lblCalories).To(item => item.Calorie);
				set.Bind(lblDate).To(item => item.FormattedDateString);

				// The target is the cell's own IsSelected, so each change of item.IsSelected runs
				// the setter above.
				set.Bind(this).For(view => view.IsSelected).To(item => item.IsSelected);
				set.Apply();
				this.moreButton.Title = AppResources.more;
				separator4.WantsLayer = true;
				separator4.Layer.BackgroundColor = NSColor.Gray.CGColor;

				separator1.WantsLayer = true;
				separator1.Layer.BackgroundColor = NSColor.Gray.CGColor;

				separator2.WantsLayer = true;
				separator2.Layer.BackgroundColor = NSColor.Gray.CGColor;

				separator3.WantsLayer = true;
				separator3.Layer.BackgroundColor = NSColor.Gray.CGColor;

				separator.WantsLayer = true;
				separator.Layer.BackgroundColor = NSColor.Gray.CGColor;

				cellSeparatorView.WantsLayer = true;
				cellSeparatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
				moreButton.Activated += (sender, e) =>
				{
					// The null-conditional skips the command when no item is set; otherwise the
					// item itself is the command parameter.
					currentItem?.MoreCommand.Execute(currentItem);
				};

			});
		}

		NSTrackingArea trackingArea;

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			// The tracking area is replaced on every redraw and covers the cell in its own
			// coordinates; hover events arrive only while the app's window is key.
			if (trackingArea != null)
			{
				RemoveTrackingArea(trackingArea);
			}
			trackingArea = new NSTrackingArea(Bounds, 
			                                                NSTrackingAreaOptions.MouseEnteredAndExited 
			                                                | NSTrackingAreaOptions.ActiveInKeyWindow, 
			                                                this, null);
			AddTrackingArea(trackingArea);
		}
		     
		public override void MouseEntered(NSEvent theEvent)
		{
			this.WantsLayer = true;
			// Hover uses the same tint as a selected row, and WantsLayer is set first so that
			// Layer exists.
			this.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#f0f7f9").CGColor;
			base.MouseEntered(theEvent);
		}

		public override void MouseExited(NSEvent theEvent)
		{
			this.WantsLayer = true;
			this.Layer.BackgroundColor = NSColor.Clear.CGColor;
			base.MouseExited(theEvent);
		}
	}
}
