/*
 * A comparison-list cell shows one WorkOutModelItem as a radio-style button with its workout name,
 * plus time and date labels. It is tied to either the left or the right selection flag, depending
 * on whether the owning table's Tag is 1. Bindings are built only once a data context arrives, so
 * tableView must already be set by then. Clicking viewButton flips the matching flag on
 * currentItem, clears the other side's flag and runs the item's WorkoutSelectionCommand. The
 * IsSelected setter swaps the button image so the radio graphic follows the bound flag.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using MvvmCross.Binding.BindingContext;
using Cynovex;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Messenger;

namespace CynoVex.Mac
{
    [Register("CompareWorkoutCell")]
    public class CompareWorkoutCell : BaseTableCellView
	{
		// Called when created from unmanaged code
		public CompareWorkoutCell (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public CompareWorkoutCell (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public static readonly NSNib Nib = new NSNib ("CompareWorkoutCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("CompareWorkoutCell");
		public NSTableView tableView;
		public WorkOutModelItem currentItem;
        bool _isSelected = false;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                // The getter returns the field that was just assigned, so true shows
                // radioButton_On and false shows radioButton_Off.
                if (IsSelected)
                {
                    checkButton.Image = NSImage.ImageNamed("radioButton_On");
                }
                else
                {
                    checkButton.Image = NSImage.ImageNamed("radioButton_Off");
                }
            }
        }
		void Initialize ()
		{
			WantsLayer = true;
			// DelayBind defers this block until a binding context is set; reading tableView.Tag
			// inside it throws if tableView is still null at that point.
			this.DelayBind (() => {
                var set = this.CreateBindingSet<CompareWorkoutCell, WorkOutModelItem>();
                // Only Tag 1 selects the left-side flags; any other Tag, including 0, uses the
                // right-side flags.
                if (tableView.Tag == 1)
                {
                    set.Bind(checkButton).For("State").To(item => item.IsLeftItemSelected);
                }
                else
                {
                    set.Bind(checkButton).For("State").To(item => item.IsRightItemSelected);
                }

                set.Bind(checkButton).For(v => v.Title).To(item => item.WorkoutName);
                set.Bind(timeLabel).For(v => v.StringValue).To(item => item.StartTime);
                set.Bind(dateLabel).For(v => v.StringValue).To(item => item.DateMonthString);
                if (tableView.Tag == 1)
                {
                    // IsSelected is bound to the same flag as the button State, so the radio image
                    // changes together with the state.
                    set.Bind(this).For(v => v.IsSelected).To(item => item.IsLeftItemSelected);
                }
                else
                {
                    set.Bind(this).For(v => v.IsSelected).To(item => item.IsRightItemSelected);

                }
                set.Apply();
                checkButton.Cell.ImageScale = NSImageScale.ProportionallyUpOrDown;

			separator2.WantsLayer = true;
			separator1.WantsLayer = true;
			
			separator2.Layer.BackgroundColor = separator1.Layer.BackgroundColor = NSColor.Gray.CGColor;
                // The toggle is wired to viewButton, not checkButton, so clicks on the view button
                // drive the selection.
                viewButton.Activated += CheckButton_Activated;
            });
		}
        void CheckButton_Activated(object sender, EventArgs e)
        {
            try
            {
                // currentItem is a separate field from the binding context; while it is null a
                // click changes nothing.
                if (currentItem != null)
                {
                    if (tableView.Tag == 1)
                    {
                        // The opposite flag is always cleared first. For example, in the left
                        // table with Left=false and Right=true, one click leaves Right=false and
                        // Left=true, and a second click leaves both false.
                        currentItem.IsRightItemSelected = false;
                        if (!currentItem.IsLeftItemSelected)
                        {
                            currentItem.IsLeftItemSelected = true;

                        }
                        else
                        {
                            currentItem.IsLeftItemSelected = false;

                        }
                    }
                    else
                    {
                        currentItem.IsLeftItemSelected = false;

                        if (!currentItem.IsRightItemSelected)
                        {
                            currentItem.IsRightItemSelected = true;

                        }
                        else
                        {
                            currentItem.IsRightItemSelected = false;
                        }
                    }
                    // The command receives the item only after its flags have been updated, so the
                    // handler sees the new selection.
                    if (currentItem.WorkoutSelectionCommand != null)
                    {
                        currentItem.WorkoutSelectionCommand.Execute(currentItem);
                    }

                    Mac_Utility.SetButtonTitleColor(checkButton, NSColor.Black);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the type name, stack trace and message, then
                // swallowed, so a failed click does not propagate.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        [Outlet]
        NSButton checkButton { get; set; }

        [Outlet]
        NSTextField dateLabel { get; set; }

        [Outlet]
        NSView separator1 { get; set; }

        [Outlet]
        NSView separator2 { get; set; }

        [Outlet]
        NSTextField timeLabel { get; set; }

        [Outlet]
        NSButton viewButton { get; set; }

        /// <summary>
        /// Each outlet is disposed and nulled, and null outlets are skipped, so calling this again
        /// does nothing more.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (viewButton != null)
            {
                viewButton.Dispose();
                viewButton = null;
            }

            if (checkButton != null)
            {
                checkButton.Dispose();
                checkButton = null;
            }

            if (dateLabel != null)
            {
                dateLabel.Dispose();
                dateLabel = null;
            }

            if (separator1 != null)
            {
                separator1.Dispose();
                separator1 = null;
            }

            if (separator2 != null)
            {
                separator2.Dispose();
                separator2 = null;
            }

            if (timeLabel != null)
            {
                timeLabel.Dispose();
                timeLabel = null;
            }
        }
    }
}
