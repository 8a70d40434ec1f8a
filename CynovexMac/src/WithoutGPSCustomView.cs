/*
 * Fills a workout summary panel with a table of splits. LoadData takes column titles from the view
 * model and from localized AppResources strings, takes the sport, time and lap values from a
 * WorkOutModelItem, and gives the item's SplitList to a WorkoutsReviewTableViewSource that builds
 * rows from the WorkoutReviewCell nib. Although the class is an MvxView, every label is assigned
 * directly rather than bound, so the panel shows values as they were when LoadData ran. Outlets
 * come from the nib and must be connected before LoadData; ReleaseDesignerOutlets disposes and
 * clears them.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Mac.Views;
using MvvmCross.Platform;
using Cynovex;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
    [Register("WithoutGPSCustomView")]
    public class WithoutGPSCustomView : MvxView
    {
        #region CTORS
        public WithoutGPSCustomView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public WithoutGPSCustomView(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Unlike the two nib constructors, the parameterless one calls Initialize, which has an
        /// empty body.
        /// </summary>
        public WithoutGPSCustomView()
        {
            Initialize();
        }
        #endregion

        void Initialize()
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

        }

        /// <summary>
        /// loadItem supplies the sport, the time and lap figures and the split list, while
        /// ViewModel supplies the lap, lap segment and split-time titles. A null argument or an
        /// unconnected outlet throws inside the try and is only logged, leaving everything assigned
        /// up to that point in place.
        /// </summary>
        public void LoadData(WorkOutModelItem loadItem,WorkoutsShareViewModel ViewModel)
        {
            try
            {
                // Gives this view a Core Animation backing layer.
                WantsLayer = true;

                lapTitle.StringValue = ViewModel.LapNumberTitle;
                lapTimeTitle.StringValue = ViewModel.LapSegmentTitle;
                splitTimeTitle.StringValue = ViewModel.SplitTimeTitle;
                // These four titles come from localized resource strings and are upper-cased using
                // the current culture, so a value such as "Pace" shows as "PACE".
                distanceTitle.StringValue = AppResources.distance.ToUpper();
                paceTitle.StringValue = AppResources.pace.ToUpper();
                speedTitle.StringValue = AppResources.speed.ToUpper();
                caloriesTitle.StringValue = AppResources.Calories.ToUpper();

                // The image name comes from the item; if no bundle image has that name, ImageNamed
                // returns null and the image view shows nothing.
                sportImageView.Image = NSImage.ImageNamed(loadItem.SportImageName);
                sportTitle.StringValue = loadItem.SportName;

                activeTimeTitle.StringValue = loadItem.ActiveTimeTitle;
                totalDurationTitle.StringValue = loadItem.TotalDurationTitle;
                noOfLapsTitle.StringValue = loadItem.NoOfLapsTitle;
                bestLapTimeTitle.StringValue = loadItem.BestLapTimeTitle;


                activeTimeValue.StringValue = loadItem.ActiveTimeWithMilliSec;
                // Active time leaves out the paused time that the total duration counts.
                totalDurationValue.StringValue = loadItem.DurationWithMilliSec;
                noOfLapsValue.StringValue = loadItem.NoOfLaps;
                bestLapTimeValue.StringValue = loadItem.BestLapTime;

                withoutGPSTableview.Tag = 5;
                // The cell nib is registered under WorkoutReviewCell.Key before any source is
                // attached, so rows requested with that key can be created from it.
                withoutGPSTableview.RegisterNib(WorkoutReviewCell.Nib, WorkoutReviewCell.Key);
                // Marks the table's contents as static, so AppKit may keep the row views it has
                // built instead of asking the source for them again.
                withoutGPSTableview.UsesStaticContents = true;
                withoutGPSTableview.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
                // A new source is built on every call and given both the table and
                // customStaticView; the split list is assigned before the source is set on the
                // table, so the first load already sees the rows.
                WorkoutsReviewTableViewSource tableSource = new WorkoutsReviewTableViewSource(withoutGPSTableview, customStaticView);
                tableSource.WorkoutsItemSource = loadItem.SplitList;
                withoutGPSTableview.Source = tableSource;
                // Copies the table's frame values onto its enclosing scroll view. The table frame
                // is measured in its clip view, while the scroll view frame is measured in this
                // view, so a table at (0,0) sized 400×300 places the scroll view at this view's
                // origin with that size.
                withoutGPSTableview.EnclosingScrollView.Frame = new CGRect(withoutGPSTableview.Frame.X, withoutGPSTableview.Frame.Y, withoutGPSTableview.Frame.Width, withoutGPSTableview.Frame.Height);



            }

            catch (Exception e)
            {
                // Logs the type name, stack trace and exception text together and swallows the
                // exception, as the transition panel does.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + e.StackTrace + e.ToString());
            }
        }

        [Outlet]
        NSTextField activeTimeTitle { get; set; }

        [Outlet]
        NSTextField activeTimeValue { get; set; }

        [Outlet]
        NSTextField bestLapTimeTitle { get; set; }

        [Outlet]
        NSTextField bestLapTimeValue { get; set; }

        [Outlet]
        NSTextField caloriesTitle { get; set; }

        /// <summary>
        /// Used only as the second argument to the table source; this class reads it nowhere else.
        /// </summary>
        [Outlet]
        NSView customStaticView { get; set; }

        [Outlet]
        NSTextField distanceTitle { get; set; }

        [Outlet]
        NSTextField lapTimeTitle { get; set; }

        [Outlet]
        NSTextField lapTitle { get; set; }

        [Outlet]
        NSTextField noOfLapsTitle { get; set; }

        [Outlet]
        NSTextField noOfLapsValue { get; set; }

        [Outlet]
        NSTextField paceTitle { get; set; }

        [Outlet]
        NSTextField speedTitle { get; set; }

        [Outlet]
        NSTextField splitTimeTitle { get; set; }

        [Outlet]
        NSImageView sportImageView { get; set; }

        [Outlet]
        NSTextField sportTitle { get; set; }

        [Outlet]
        NSTextField totalDurationTitle { get; set; }

        [Outlet]
        NSTextField totalDurationValue { get; set; }

        [Outlet]
        NSTableView withoutGPSTableview { get; set; }

        /// <summary>
        /// Disposes and nulls each of the 19 outlets, including the table and customStaticView that
        /// the table source was given.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (customStaticView != null)
            {
                customStaticView.Dispose();
                customStaticView = null;
            }

            if (activeTimeTitle != null)
            {
                activeTimeTitle.Dispose();
                activeTimeTitle = null;
            }

            if (activeTimeValue != null)
            {
                activeTimeValue.Dispose();
                activeTimeValue = null;
            }

            if (bestLapTimeTitle != null)
            {
                bestLapTimeTitle.Dispose();
                bestLapTimeTitle = null;
            }

            if (bestLapTimeValue != null)
            {
                bestLapTimeValue.Dispose();
                bestLapTimeValue = null;
            }

            if (caloriesTitle != null)
            {
                caloriesTitle.Dispose();
                caloriesTitle = null;
            }

            if (distanceTitle != null)
            {
                distanceTitle.Dispose();
                distanceTitle = null;
            }

            if (lapTimeTitle != null)
            {
                lapTimeTitle.Dispose();
                lapTimeTitle = null;
            }

            if (lapTitle != null)
            {
                lapTitle.Dispose();
                lapTitle = null;
            }

            if (noOfLapsTitle != null)
            {
                noOfLapsTitle.Dispose();
                noOfLapsTitle = null;
            }

            if (noOfLapsValue != null)
            {
                noOfLapsValue.Dispose();
                noOfLapsValue = null;
            }

            if (paceTitle != null)
            {
                paceTitle.Dispose();
                paceTitle = null;
            }

            if (speedTitle != null)
            {
                speedTitle.Dispose();
                speedTitle = null;
            }

            if (splitTimeTitle != null)
            {
                splitTimeTitle.Dispose();
                splitTimeTitle = null;
            }

            if (sportImageView != null)
            {
                sportImageView.Dispose();
                sportImageView = null;
            }

            if (sportTitle != null)
            {
                sportTitle.Dispose();
                sportTitle = null;
            }

            if (totalDurationTitle != null)
            {
                totalDurationTitle.Dispose();
                totalDurationTitle = null;
            }

            if (totalDurationValue != null)
            {
                totalDurationValue.Dispose();
                totalDurationValue = null;
            }

            if (withoutGPSTableview != null)
            {
                withoutGPSTableview.Dispose();
                withoutGPSTableview = null;
            }
        }
    }
}
