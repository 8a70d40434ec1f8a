/*
 * Two nib-backed AppKit views used to show a workout with GPS: a scroll view that passes wheel
 * events up the responder chain instead of scrolling itself, and a view whose LoadData copies
 * ready-made strings into its label outlets and sets up a splits table. The strings come from
 * three places: some column headers from the WorkoutsShareViewModel, other headers from
 * AppResources, and most titles, values and units from the WorkOutModelItem. The table gets tag 4,
 * a registered cell nib, and a WorkoutsReviewTableViewSource that receives SplitList before it is
 * attached. LoadData needs the outlets already connected by the nib loader, and
 * ReleaseDesignerOutlets disposes them and sets them to null.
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
    /// <summary>
    /// Scroll view that hands wheel scrolling on to the next responder.
    /// </summary>
    [Register("MultiSportScrollView")]
    public class MultiSportScrollView : NSScrollView
    {
        /// <summary>
        /// Used when AppKit wraps an existing native object, for example one made while a nib
        /// loads; it passes the handle to the base class and adds no setup of its own.
        /// </summary>
        public MultiSportScrollView(IntPtr handle) : base(handle) { }

        /// <summary>
        /// Base is not called, so this scroll view does not move its own content on wheel input.
        /// </summary>
        public override void ScrollWheel(NSEvent theEvent)
        {
            // Scroll wheel events are handed to the next responder, so an enclosing view scrolls
            // instead of this one.
            NextResponder.ScrollWheel(theEvent);
        }
    }


    /// <summary>
    /// Shows a workout with GPS: the values of the view without GPS plus climb, descent, pace,
    /// speed, calories and distance.
    /// </summary>
    [Register("WithGPSView")]
    public class WithGPSView : MvxView
    {
        #region CTORS
        /// <summary>
        /// Both constructors end in Initialize, so any setup added there applies whether the view
        /// is wrapped from a handle or decoded from a nib.
        /// </summary>
        public WithGPSView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Export binds this constructor to the Objective-C initializer that the nib loader calls
        /// when it decodes the view from an archive.
        /// </summary>
        [Export("initWithCoder:")]
        public WithGPSView(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        #endregion
        /// <summary>
        /// Runs during construction, before the nib loader has connected the outlets, so code here
        /// cannot use any of the outlet properties.
        /// </summary>
        void Initialize()
        {
        }

        /// <summary>
        /// Outlets must be connected before this runs. A failure is logged and skips every later
        /// assignment, including the table setup at the end.
        /// </summary>
        public void LoadData(WorkOutModelItem loadItem, WorkoutsShareViewModel ViewModel)
        {
            try
            {
                // The lap, lap segment and split time column headers come from the view model. The
                // distance, pace, speed and calories headers come from AppResources and are
                // upper-cased with the current culture, so a resource "pace" appears as "PACE".
                lapTitle.StringValue = ViewModel.LapNumberTitle;
                lapTimeTitle.StringValue = ViewModel.LapSegmentTitle;
                splitTimeTitle.StringValue = ViewModel.SplitTimeTitle;
                distanceTitle.StringValue = AppResources.distance.ToUpper();
                paceTitle.StringValue = AppResources.pace.ToUpper();
                speedTitle.StringValue = AppResources.speed.ToUpper();
                caloriesTitle.StringValue = AppResources.Calories.ToUpper();


                // NSImage.ImageNamed looks the name up among the app's images and returns null
                // when none matches, which leaves the image view empty instead of failing.
                sportImageView.Image = NSImage.ImageNamed(loadItem.SportImageName);
                sportTitle.StringValue = loadItem.SportName;
                // Climb and descent share ElevationUnits, so both show the same unit.
                descentUnit.StringValue = loadItem.ElevationUnits;
                ascentUnits.StringValue = loadItem.ElevationUnits;

                // All values below arrive as ready-made strings from the item. No numbers are
                // formatted or converted here, so any change to rounding or units has to be made
                // where the item is built.
                bestLapTimeValue.StringValue = loadItem.BestLapTime;
                noOflapsvalue.StringValue = loadItem.NoOfLaps;
                descentValue.StringValue = loadItem.Descent;
                ascentValue.StringValue = loadItem.Ascent;

                // These titles also come from the item and not from AppResources. Each label
                // therefore shows whatever text the item carries for the current sport.
                bestLapTimeTitle.StringValue = loadItem.BestLapTimeTitle;
                noOflapsTitle.StringValue = loadItem.NoOfLapsTitle;
                descentTitle.StringValue = loadItem.DescentTitle;
                ascentTitle.StringValue = loadItem.AscentTitle;

                // Pace fields are grouped by metric: title, value, then the unit that is shared
                // with best pace.
                averagePaceTitle.StringValue = loadItem.AveragePaceTitle;
                averagePaceValue.StringValue = loadItem.AveragePace;
                // Average and best pace share PaceUnits; average and max speed share SpeedUnits.
                averagePaceUnits.StringValue = loadItem.PaceUnits;
                bestPaceUnits.StringValue = loadItem.PaceUnits;
                bestPaceValue.StringValue = loadItem.BestPace;
                bestPaceTitle.StringValue = loadItem.BestPaceTitle;

                // Max speed and average speed both show SpeedUnits, so a change to the item's unit
                // string updates both labels together.
                maxSpeedValue.StringValue = loadItem.MaxSpeed;
                maxSpeedTitle.StringValue = loadItem.MaxSpeedTitle;
                maxSpeedUnits.StringValue = loadItem.SpeedUnits;
                averageSpeedUnits.StringValue = loadItem.SpeedUnits;
                averageSpeedValue.StringValue = loadItem.AverageSpeed;
                averageSpeedTitle.StringValue = loadItem.AverageSpeedTitle;

                activeTimeTitle.StringValue = loadItem.ActiveTimeTitle;
                // Active time uses ActiveTimeWithMilliSec here, not the total duration value.
                activeTimeValue.StringValue = loadItem.ActiveTimeWithMilliSec;
                // Total duration uses the millisecond-precision string, to match the active time
                // value set just above.
                totalDurationTitle.StringValue = loadItem.TotalDurationTitle;
                totalDurationValue.StringValue = loadItem.DurationWithMilliSec;

                // The calorie title and value come from the item. Only the unit label below reads
                // AppResources.
                totalCaloriesTitle.StringValue = loadItem.TotalCaloriesTitle;
                totalCaloriesValue.StringValue = loadItem.Calorie;
                // The calorie unit comes from AppResources, not from the workout item.
                totalCaloriesUnits.StringValue = AppResources.Kcalories;

                // The distance title and value come from the item, but the unit label reads the
                // view model.
                totalDistanceTitle.StringValue = loadItem.TotalDistanceTitle;
                // Distance units come from the view model, while the distance value comes from the
                // item.
                totalDistanceUnits.StringValue = ViewModel.TotalDistanceUnits;
                totalDistanceValue.StringValue = loadItem.Distance;
                // Tag 4 marks this as the GPS table for the shared source type; the view without
                // GPS uses 5.
                withGPSTableView.Tag = 4;
                // The cell nib is registered under WorkoutReviewCell.Key before the source is
                // attached, so the key is already known when the table first asks the source for
                // rows.
                withGPSTableView.RegisterNib(WorkoutReviewCell.Nib, WorkoutReviewCell.Key);
                // This tells the table that its rows do not change, so it can keep the row views
                // it has made instead of recycling them.
                withGPSTableView.UsesStaticContents = true;
                // Clicking a split row draws no highlight.
                withGPSTableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
                // The source gets customStaticView too, and SplitList must be set before the
                // source is attached.
                WorkoutsReviewTableViewSource tableSource = new WorkoutsReviewTableViewSource(withGPSTableView, customStaticView);
                // If SplitList is empty, the table is set up normally and shows no rows.
                tableSource.WorkoutsItemSource = loadItem.SplitList;
                // The source is attached last, after the tag, the cell nib and the item list are
                // all in place, because the table may start asking it for rows from this point.
                withGPSTableView.Source = tableSource;

                // Scrolls back to the first split so a reused view does not keep an old scroll
                // position.
                withGPSTableView.ScrollRowToVisible(0);




            }

            catch (Exception e)
            {
                // The log message joins the type name, the stack trace and the exception text with
                // no separators, so it starts with "WithGPSView" run straight into the trace.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + e.StackTrace + e.ToString());
            }
        }

        /// <summary>
        /// Each property marked Outlet is connected by the nib loader under the property's own
        /// name. Renaming one breaks its link to the nib and leaves the property null.
        /// </summary>
        [Outlet]
        NSTextField activeTimeTitle { get; set; }

        [Outlet]
        NSTextField activeTimeValue { get; set; }

        [Outlet]
        NSTextField ascentTitle { get; set; }

        [Outlet]
        NSTextField ascentUnits { get; set; }

        [Outlet]
        NSTextField ascentValue { get; set; }

        [Outlet]
        NSTextField averagePaceTitle { get; set; }

        [Outlet]
        NSTextField averagePaceUnits { get; set; }

        [Outlet]
        NSTextField averagePaceValue { get; set; }

        [Outlet]
        NSTextField averageSpeedTitle { get; set; }

        [Outlet]
        NSTextField averageSpeedUnits { get; set; }

        [Outlet]
        NSTextField averageSpeedValue { get; set; }

        [Outlet]
        NSTextField bestLapTimeTitle { get; set; }

        [Outlet]
        NSTextField bestLapTimeValue { get; set; }

        [Outlet]
        NSTextField bestPaceTitle { get; set; }

        [Outlet]
        NSTextField bestPaceUnits { get; set; }

        [Outlet]
        NSTextField bestPaceValue { get; set; }

        [Outlet]
        NSTextField caloriesTitle { get; set; }

        /// <summary>
        /// customStaticView is only passed to the table source here; none of its content is set in
        /// this class.
        /// </summary>
        [Outlet]
        NSView customStaticView { get; set; }

        [Outlet]
        NSTextField descentTitle { get; set; }

        [Outlet]
        NSTextField descentUnit { get; set; }

        [Outlet]
        NSTextField descentValue { get; set; }

        [Outlet]
        NSTextField distanceTitle { get; set; }

        [Outlet]
        NSTextField lapTimeTitle { get; set; }

        [Outlet]
        NSTextField lapTitle { get; set; }

        [Outlet]
        NSTextField maxSpeedTitle { get; set; }

        [Outlet]
        NSTextField maxSpeedUnits { get; set; }

        [Outlet]
        NSTextField maxSpeedValue { get; set; }

        [Outlet]
        NSTextField noOflapsTitle { get; set; }

        [Outlet]
        NSTextField noOflapsvalue { get; set; }

        [Outlet]
        NSTextField paceTitle { get; set; }

        [Outlet]
        NSTextField speedTitle { get; set; }

        [Outlet]
        NSTextField splitTimeTitle { get; set; }

        /// <summary>
        /// sportImageView is the only outlet here that is not a text field or table; it shows the
        /// image named by SportImageName.
        /// </summary>
        [Outlet]
        NSImageView sportImageView { get; set; }

        [Outlet]
        NSTextField sportTitle { get; set; }

        [Outlet]
        NSTextField totalCaloriesTitle { get; set; }

        [Outlet]
        NSTextField totalCaloriesUnits { get; set; }

        [Outlet]
        NSTextField totalCaloriesValue { get; set; }

        [Outlet]
        NSTextField totalDistanceTitle { get; set; }

        [Outlet]
        NSTextField totalDistanceUnits { get; set; }

        [Outlet]
        NSTextField totalDistanceValue { get; set; }

        [Outlet]
        NSTextField totalDurationTitle { get; set; }

        [Outlet]
        NSTextField totalDurationValue { get; set; }

        /// <summary>
        /// withGPSTableView is the splits table that LoadData tags, registers and gives its source.
        /// </summary>
        [Outlet]
        NSTableView withGPSTableView { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets its property to null. The null checks mean a
        /// second call does nothing, and that outlets the nib never connected are skipped. If
        /// LoadData runs after this, its first label access throws, the catch logs it, and nothing
        /// is filled.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            // Each outlet is handled the same way: it is disposed only if set, then cleared so
            // later code sees null instead of a disposed object.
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

            if (ascentTitle != null)
            {
                ascentTitle.Dispose();
                ascentTitle = null;
            }

            if (ascentUnits != null)
            {
                ascentUnits.Dispose();
                ascentUnits = null;
            }

            if (ascentValue != null)
            {
                ascentValue.Dispose();
                ascentValue = null;
            }

            if (averagePaceTitle != null)
            {
                averagePaceTitle.Dispose();
                averagePaceTitle = null;
            }

            if (averagePaceUnits != null)
            {
                averagePaceUnits.Dispose();
                averagePaceUnits = null;
            }

            if (averagePaceValue != null)
            {
                averagePaceValue.Dispose();
                averagePaceValue = null;
            }

            if (averageSpeedTitle != null)
            {
                averageSpeedTitle.Dispose();
                averageSpeedTitle = null;
            }

            if (averageSpeedUnits != null)
            {
                averageSpeedUnits.Dispose();
                averageSpeedUnits = null;
            }

            if (averageSpeedValue != null)
            {
                averageSpeedValue.Dispose();
                averageSpeedValue = null;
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

            if (bestPaceTitle != null)
            {
                bestPaceTitle.Dispose();
                bestPaceTitle = null;
            }

            if (bestPaceUnits != null)
            {
                bestPaceUnits.Dispose();
                bestPaceUnits = null;
            }

            if (bestPaceValue != null)
            {
                bestPaceValue.Dispose();
                bestPaceValue = null;
            }

            if (caloriesTitle != null)
            {
                caloriesTitle.Dispose();
                caloriesTitle = null;
            }

            if (descentTitle != null)
            {
                descentTitle.Dispose();
                descentTitle = null;
            }

            if (descentUnit != null)
            {
                descentUnit.Dispose();
                descentUnit = null;
            }

            if (descentValue != null)
            {
                descentValue.Dispose();
                descentValue = null;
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

            if (maxSpeedTitle != null)
            {
                maxSpeedTitle.Dispose();
                maxSpeedTitle = null;
            }

            if (maxSpeedUnits != null)
            {
                maxSpeedUnits.Dispose();
                maxSpeedUnits = null;
            }

            if (maxSpeedValue != null)
            {
                maxSpeedValue.Dispose();
                maxSpeedValue = null;
            }

            if (noOflapsTitle != null)
            {
                noOflapsTitle.Dispose();
                noOflapsTitle = null;
            }

            if (noOflapsvalue != null)
            {
                noOflapsvalue.Dispose();
                noOflapsvalue = null;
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

            if (totalCaloriesTitle != null)
            {
                totalCaloriesTitle.Dispose();
                totalCaloriesTitle = null;
            }

            if (totalCaloriesUnits != null)
            {
                totalCaloriesUnits.Dispose();
                totalCaloriesUnits = null;
            }

            if (totalCaloriesValue != null)
            {
                totalCaloriesValue.Dispose();
                totalCaloriesValue = null;
            }

            if (totalDistanceTitle != null)
            {
                totalDistanceTitle.Dispose();
                totalDistanceTitle = null;
            }

            if (totalDistanceUnits != null)
            {
                totalDistanceUnits.Dispose();
                totalDistanceUnits = null;
            }

            if (totalDistanceValue != null)
            {
                totalDistanceValue.Dispose();
                totalDistanceValue = null;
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

            // The table is released before customStaticView, the other object passed to the table
            // source in LoadData.
            if (withGPSTableView != null)
            {
                withGPSTableView.Dispose();
                withGPSTableView = null;
            }

            // customStaticView is released last; like every other outlet, it is skipped when it
            // was never connected.
            if (customStaticView != null)
            {
                customStaticView.Dispose();
                customStaticView = null;
            }
        }
    }
}
