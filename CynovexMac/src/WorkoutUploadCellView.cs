/*
 * Cell in the upload list. Once its WorkOutModelItem arrives, it binds the checkbox's title and
 * state to the item. It also feeds IsAlreadyUploaded into IsUploaded, whose setter shows the
 * uploaded image and locks the checkbox.
 */
using System;
using MvvmCross.Binding.BindingContext;
using Foundation;
using AppKit;
using Cynovex;

namespace CynoVex.Mac
{
	[Register("WorkoutUploadCellView")]
	public partial class WorkoutUploadCellView : BaseTableCellView
	{
		public WorkoutUploadCellView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public WorkoutUploadCellView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
			this.WantsLayer = true;
			this.DelayBind(() =>
			{
				var set = this.CreateBindingSet<WorkoutUploadCellView, WorkOutModelItem>();
				// Both bindings target the one checkbox: its label comes from HeaderTitle and its
				// State from IsWorkoutSelected.
				set.Bind(checkBox).For(view => view.Title).To(item => item.HeaderTitle);
				set.Bind(checkBox).For("State").To(item => item.IsWorkoutSelected);
				// The target is this view's own property, so each change of IsAlreadyUploaded runs
				// the IsUploaded setter again and refreshes the image and the checkbox.
				set.Bind(this).For(view => view.IsUploaded).To(item => item.IsAlreadyUploaded);
				set.Apply();
			});
		}
		public static readonly NSNib Nib = new NSNib("WorkoutUploadCellView", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString("WorkoutUploadCellView");

		private int _isUploaded;
		public int IsUploaded
		{
			get
			{
				return _isUploaded;
			}

			set
			{
				_isUploaded = value;
				// Uploaded rows show the status image and disable the checkbox; any other value
				// keeps the checkbox usable, so pending workouts can be picked, and clears the image.
				if (IsUploaded == 1)
				{
					uploadStatusImageView.Image = NSImage.ImageNamed("uploaded");
					checkBox.Enabled = false;
				}
				else
				{
					checkBox.Enabled = true;
					uploadStatusImageView.Image = null;
				}
			}
		}
	}
}
