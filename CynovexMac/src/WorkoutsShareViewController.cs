/*
 * Shows one workout's review screen on macOS. It combines summary figures bound from
 * WorkoutsShareViewModel through MvvmCross, per-split tables, an OxyPlot chart and a map page
 * loaded into a WebKit view. ViewDidLoad does all the setup in one guarded block: titles, layer
 * styling and bindings, an activity icon picked from the workout name, the map request, and the
 * table sources. For a single workout it wires two table sources; for a multisport workout it
 * wires one table fed with a list of prebuilt per-segment views. The Review, Maps and Charts tab
 * handlers then only hide or show panels and recolor the tab buttons. The map title text is built
 * once, on the first Maps visit, and the chart buttons tagged 1 to 6 choose what the plot draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using Cynovex;
using Cynovex.Code.ViewModels;
using Cynovex.Mac;
using HelpShift.Mac;
using MvvmCross.Binding.BindingContext;
using CoreGraphics;
using System.Windows.Input;
using OxyPlot;
using MvvmCross.Core.ViewModels;
using OxyPlot.Xamarin.Mac;
using System.IO;
using MvvmCross.Platform;
using WebKit;
using ObjCRuntime;

namespace CynoVex.Mac
{
	public partial class WorkoutsShareViewController : BaseViewController,IWebFrameLoadDelegate
    {
        #region Constructors


        /// <summary>
        /// One wrapper view per multisport segment, built in ViewDidLoad and handed to the
        /// multisport table source. It stays null for a workout that is not multisport.
        /// </summary>
        private List<NSView> multiSportViews;
        /// <summary>
        /// Assigned at the start of ViewDidLoad. Every tab handler and UpdateMapsTitle read it, so
        /// they depend on ViewDidLoad having got past that assignment.
        /// </summary>
        Cynovex.Code.ViewModels.WorkoutsShareViewModel currentViewModel;
        /// <summary>
        /// Created in ViewDidLoad inside GraphsView. ViewDidLayout keeps its frame equal to
        /// chartsView's frame.
        /// </summary>
        PlotView plotView;
		// Called when created from unmanaged code
		public WorkoutsShareViewController (IntPtr handle) : base (handle)
		{
            // Initialize has an empty body, so each constructor adds nothing beyond what the base
            // class sets up.
            Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public WorkoutsShareViewController (NSCoder coder) : base (coder)
		{
            Initialize ();
		}

		// Call to load from the XIB/NIB file
		public WorkoutsShareViewController () : base ("WorkoutsShareView", NSBundle.MainBundle)
		{
            // Loads the interface from the "WorkoutsShareView" nib in the main bundle.
            Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		//strongly typed view accessor
        public new WorkoutsShareView View
		{
			get {
				// This is a hard cast, so it throws if the view loaded from the nib is not a
				// WorkoutsShareView.
				return (WorkoutsShareView)base.View;
			}
		}
        /// <summary>
        /// Set on the first Maps tab activation so that UpdateMapsTitle builds the map title text
        /// only once per controller.
        /// </summary>
        bool isDataloaded;
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            
            // The root view is made layer-backed. The later Layer colour and border settings on
            // subviews rely on each of them also setting WantsLayer first.
            View.WantsLayer = true;
            try
            {
                // The `as` cast gives null if ViewModel is of another type. The next line would
                // then throw, and the catch at the end only logs it, leaving every later setup
                // step undone.
                currentViewModel = (ViewModel as WorkoutsShareViewModel);
                WorkOutModelItem workoutItem = currentViewModel.WorkoutItem;
                lblNumberOfLaps.StringValue = workoutItem.NoOfLaps;
                PaceOverTimeButton.Title = AppResources.Pace_over_Time;
                PaceOverDistanceButton.Title = AppResources.Pace_over_Distance;
                SpeedOverTimeButton.Title = AppResources.Speed_over_Time;
                SpeedOverDistanceButton.Title = AppResources.Speed_over_Distance;
                ElevaionOverTimeButton.Title = AppResources.Elevation_over_Time;
                ElevationOverDistanceButton.Title = AppResources.Elevation_over_Distance;

                mapsButton.Title = AppResources.Maps;
                chartsAndgraphsButton.Title = AppResources.Charts___Graphs;
                btnReview.Title = AppResources.review;

                runBackgroundView.WantsLayer = true;
                runBackgroundView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;
                runBackgroundView.Layer.BorderWidth = 1;
                runBackgroundView.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

                // The plot view is created with no frame here. It only gets a size once
                // ViewDidLayout copies chartsView's frame into it.
                plotView = new PlotView();
                GraphsView.AddSubview(plotView);

                plotView.Model = ((WorkoutsShareViewModel)ViewModel).PlotModel;
                // Passing true makes OxyPlot refresh the model's data before it redraws, not only
                // repaint.
                plotView.InvalidatePlot(true);

                // UpdateButtons resets all six chart buttons to white with black titles. It has to
                // run before the next lines, or it would undo the red highlight that marks Pace
                // over Time as the default chart.
                UpdateButtons();

                PaceOverTimeButton.WantsLayer = true;
                PaceOverTimeButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e1151b").CGColor;
                Mac_Utility.SetButtonTitleColor(PaceOverTimeButton, NSColor.White);

                // The spinner keeps running until MapsLoad receives the web view's finished-load
                // callback.
                mapsLoader.StartAnimation(this);

                btnShare.Activated += BtnShare_Activated;
                // Picks the activity icon, with run.png as the fallback. Checks run in order and
                // the first match wins, so a name containing both the swim and bike resource
                // strings gets swim.png. The swim and multisport tests are case-sensitive; the
                // later ones ignore case.
                string imageName = "run.png";
                var workout = ((WorkoutsShareViewModel)ViewModel).WorkoutItem;
                if (workout.WorkoutName.Contains(AppResources.Swim))
                {
                    imageName = "swim.png";
                }
                else if (workout.WorkoutName.Contains(AppResources.multisport))
                {
                    imageName = "mutlisport.png";
                }
                else if (workout.WorkoutName.Contains(AppResources.other, StringComparison.OrdinalIgnoreCase))
                {
                    // Only for "other" workouts, the file name decides the icon. For example, a
                    // FileName of "Co_123" contains "co" ignoring case and gives Chrono.png; a
                    // name without "co" gives Interval.png.
                    if (workout.FileName.Contains("co", StringComparison.OrdinalIgnoreCase))
                    {
                        imageName = "Chrono.png";
                    }
                    else
                    {
                        imageName = "Interval.png";
                    }
                }
                else if (workout.WorkoutName.Contains(AppResources.Bike, StringComparison.OrdinalIgnoreCase) || workout.WorkoutName.Contains(AppResources.cycle, StringComparison.OrdinalIgnoreCase))
                {
                    imageName = "bike.png";
                }

                activityTypeImageview.Image = NSImage.ImageNamed(imageName);
            
                // ReadHtml receives the workout's records JSON before the map page request is
                // issued below.
                TIMapHtml.ReadHtml(((WorkoutsShareViewModel)ViewModel).WorkoutItem.RecordsJson);
                // The scheme is joined to the resource folder, and the page path is appended
                // after it. Spaces are then escaped as %20 because NSUrl rejects a file URL that
                // contains raw spaces.
                NSUrl mapsFilePath = new NSUrl(("file://" + Mvx.Resolve<ICynovexHelpService>().getResourceFolderPath() + "/Maps/index.html").Replace(" ", "%20"));
                // The delegate is assigned before LoadRequest so that the didFinishLoadForFrame
                // callback exported as MapsLoad is not missed and can stop the spinner.
                webView.FrameLoadDelegate = this;
                webView.MainFrame.LoadRequest(new NSUrlRequest(mapsFilePath));

                // The three tab buttons and the no-GPS review button get the same light grey
                // one-point border.
                chartsAndgraphsButton.WantsLayer = true;
                chartsAndgraphsButton.Layer.BorderColor = NSColor.LightGray.CGColor;
                chartsAndgraphsButton.Layer.BorderWidth = 1.0f;

                btnReview.WantsLayer = true;
                btnReview.Layer.BorderColor = NSColor.LightGray.CGColor;
                btnReview.Layer.BorderWidth = 1.0f;

                mapsButton.WantsLayer = true;
                mapsButton.Layer.BorderColor = NSColor.LightGray.CGColor;
                mapsButton.Layer.BorderWidth = 1.0f;

                btnReviewWithoutGPS.WantsLayer = true;
                btnReviewWithoutGPS.Layer.BorderColor = NSColor.LightGray.CGColor;
                btnReviewWithoutGPS.Layer.BorderWidth = 1.0f;

                // btnReview gets the selected-tab colour while Maps and Charts keep their default,
                // so Review appears as the active tab on first display.
                btnReview.WantsLayer = true;
                btnReview.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#f0f7f9").CGColor;

                btnReviewWithoutGPS.WantsLayer = true;
                btnReviewWithoutGPS.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#f0f7f9").CGColor;

                // The tab handlers are wired here; btnShare was wired earlier, at the top of the
                // block.
                mapsButton.Activated += MapsButton_Activated;

                chartsAndgraphsButton.Activated += ChartsAndgraphsButton_Activated;

                btnReview.Activated += BtnReview_Activated;

                btnShare.Title = AppResources.Share;

                // backButton is bound to the view model's BackCommand, so navigation back is left
                // to the view model.
                this.CreateBinding(backButton).To<WorkoutsShareViewModel>(vm => vm.BackCommand).Apply();
                this.CreateBinding(dateLabel).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.DateString).Apply();
                this.CreateBinding(runLabel).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.WorkoutName).Apply();
                this.CreateBinding(timeLabel).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.StartTime).Apply();

                // These four controls bind Hidden to IsDataAvailable through the converter
                // registered as "Inverse", so they show and hide together when that flag changes.
                this.CreateBinding(btnReviewWithoutGPS).For(view => view.Hidden).To<WorkoutsShareViewModel>(vm => vm.IsDataAvailable).WithConversion("Inverse").Apply();
                this.CreateBinding(btnReview).For(view => view.Hidden).To<WorkoutsShareViewModel>(vm => vm.IsDataAvailable).WithConversion("Inverse").Apply();

                this.CreateBinding(mapsButton).For(view => view.Hidden).To<WorkoutsShareViewModel>(vm => vm.IsDataAvailable).WithConversion("Inverse").Apply();

                this.CreateBinding(chartsAndgraphsButton).For(view => view.Hidden).To<WorkoutsShareViewModel>(vm => vm.IsDataAvailable).WithConversion("Inverse").Apply();

                //Multisport view switching 
                if (currentViewModel.WorkoutItem.WorkoutName != AppResources.multisport)
                {
                    // Single-workout layout: the multisport container is hidden, and the with-GPS
                    // and without-GPS review views follow IsDataAvailable through the same
                    // converter as the tab buttons.
                    multisportcustomView.Hidden = true;
                    this.CreateBinding(cvWorkoutReview).For(view => view.Hidden).To<WorkoutsShareViewModel>(vm => vm.IsDataAvailable).WithConversion("Inverse").Apply();
                    this.CreateBinding(cvWithoutGPS).For(view => view.Hidden).To<WorkoutsShareViewModel>(vm => vm.IsDataAvailable).WithConversion("Inverse").Apply();
                }
                else
                {
                    // Multisport layout: both single-workout review views are hidden for good, and
                    // the segment list container is shown.
                    cvWorkoutReview.Hidden = true;
                    cvWithoutGPS.Hidden = true;
                    multisportcustomView.Hidden = false;
                }
              

                // Summary panel: each title and value label is bound to the matching WorkoutItem
                // property. Units labels for calories and totals come from a resource string or
                // the view-model-level TotalDistanceUnits.
                this.CreateBinding(lblActiveTimeTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.ActiveTimeTitle).Apply();
                this.CreateBinding(lblActiveTime).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.ActiveTimeWithMilliSec).Apply();
                this.CreateBinding(lblTotalDurationTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.TotalDurationTitle).Apply();
                this.CreateBinding(lblTotalDuration).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.DurationWithMilliSec).Apply();
                this.CreateBinding(lblTotalCaloriesTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.TotalCaloriesTitle).Apply();
                this.CreateBinding(lblTotalCalories).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.Calorie).Apply();
                lblTotalCaloriesUnits.StringValue = AppResources.Kcalories;
                this.CreateBinding(lblTotalDistanceTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.TotalDistanceTitle).Apply();
                this.CreateBinding(lblTotalDistance).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.Distance).Apply();
                this.CreateBinding(lblTotalDistanceUnits).To<WorkoutsShareViewModel>(vm => vm.TotalDistanceUnits).Apply();
                this.CreateBinding(lblAveragePaceTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.AveragePaceTitle).Apply();
                this.CreateBinding(lblAveragePace).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.AveragePace).Apply();
                this.CreateBinding(lblAveragePaceUnits).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.PaceUnits).Apply();
                this.CreateBinding(lblBestPaceUnits).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.PaceUnits).Apply();
                this.CreateBinding(lblBestPaceTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.BestPaceTitle).Apply();
                this.CreateBinding(lblBestPace).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.BestPace).Apply();
                this.CreateBinding(lblAverageSpeedTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.AverageSpeedTitle).Apply();
                this.CreateBinding(lblAverageSpeed).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.AverageSpeed).Apply();
                this.CreateBinding(lblMaxSpeedTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.MaxSpeedTitle).Apply();
                this.CreateBinding(lblMaxSpeed).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.MaxSpeed).Apply();
                this.CreateBinding(lblAverageSpeedUnits).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.SpeedUnits).Apply();
                this.CreateBinding(lblMaxSpeedUnits).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.SpeedUnits).Apply();
                this.CreateBinding(lblMaxAscent).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.Ascent).Apply();
                this.CreateBinding(lblMaxAscentTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.AscentTitle).Apply();
                this.CreateBinding(lblDescent).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.Descent).Apply();
                this.CreateBinding(lblDescentTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.DescentTitle).Apply();
                this.CreateBinding(lblNumberOfLaps).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.NoOfLaps).Apply();
                this.CreateBinding(lblNumberOfLapsTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.NoOfLapsTitle).Apply();
                this.CreateBinding(lblBestLapTime).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.BestLapTime).Apply();
                this.CreateBinding(lblBestLapTimeTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.BestLapTimeTitle).Apply();
                this.CreateBinding(lblAscentUnits).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.ElevationUnits).Apply();
                this.CreateBinding(lblDscentUnits).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.ElevationUnits).Apply();

                                //Review No GPS View bindings

                this.CreateBinding(lblActiveTimeNoGpsValue).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.ActiveTimeWithMilliSec).Apply();
                // The no-GPS panel reuses the same WorkoutItem properties as the GPS panel, so
                // both always show the same values.
                this.CreateBinding(lblActiveTimeNoGpsTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.ActiveTimeTitle).Apply();
                this.CreateBinding(lblDurationNoGpsTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.TotalDurationTitle).Apply();
                this.CreateBinding(lblDurationNoGpsValue).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.DurationWithMilliSec).Apply();

                this.CreateBinding(lblLapsNoGpsValue).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.NoOfLaps).Apply();
                this.CreateBinding(lblLapsNoGpsTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.NoOfLapsTitle).Apply();
                this.CreateBinding(lblLapTimeNoGpsValue).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.BestLapTime).Apply();
                this.CreateBinding(lblLapTimeNoGpsTitle).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.BestLapTimeTitle).Apply();

                //Review With GPS

                tbvReviewWithGPS.RegisterNib(WorkoutReviewCell.Nib, WorkoutReviewCell.Key);
                // All three tables register the same WorkoutReviewCell nib, use static contents
                // and never show a selection highlight.
                tbvReviewWithGPS.UsesStaticContents = true;
                tbvReviewWithGPS.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

                tbvReviewWithoutGPS.RegisterNib(WorkoutReviewCell.Nib, WorkoutReviewCell.Key);
                tbvReviewWithoutGPS.UsesStaticContents = true;
                tbvReviewWithoutGPS.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

                multisportTableView.RegisterNib(WorkoutReviewCell.Nib, WorkoutReviewCell.Key);
                multisportTableView.UsesStaticContents = true;
                multisportTableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

                // Maps and Charts panels start hidden, so the first visible panel is the review
                // one chosen above.
                mapsCustomView.Hidden = true;
                GraphsView.Hidden = true;

                // The header text is assigned from the resource first and the binding is applied
                // afterwards. The view model's LapNumberTitle or LapSegmentTitle then replaces the
                // static text whenever the binding supplies a value.
                lblLapIndex.StringValue = lblLapTimeNoGps.StringValue = AppResources.lap.ToUpper();
                this.CreateBinding(lblLapTime).To<WorkoutsShareViewModel>(vm => vm.LapSegmentTitle).Apply();
                this.CreateBinding(lblLapTimeNoGps).To<WorkoutsShareViewModel>(vm => vm.LapSegmentTitle).Apply();

                this.CreateBinding(lblLapIndex).To<WorkoutsShareViewModel>(vm => vm.LapNumberTitle).Apply();

                this.CreateBinding(lblLapIndexNoGps).To<WorkoutsShareViewModel>(vm => vm.LapNumberTitle).Apply();
                // Only the no-GPS lap index header is centred; the GPS one keeps its nib
                // alignment.
                lblLapIndexNoGps.Alignment = NSTextAlignment.Center;

                lblSplitTime.StringValue = lblSplitTimeNoGps.StringValue = AppResources.split_time.ToUpper();

                this.CreateBinding(lblSplitTime).To<WorkoutsShareViewModel>(vm => vm.SplitTimeTitle).Apply();

                this.CreateBinding(lblSplitTimeNoGps).To<WorkoutsShareViewModel>(vm => vm.SplitTimeTitle).Apply();


                // Column headers shared by the GPS and no-GPS tables get the same uppercased
                // resource text, so the two tables always match.
                lblDistance.StringValue = lblDistancenoGps.StringValue = AppResources.distance.ToUpper();

                lblPace.StringValue = lblPaceNoGps.StringValue = AppResources.pace.ToUpper();

                lblSpeed.StringValue = lblSpeedNoGps.StringValue = AppResources.speed.ToUpper();

                lblCalories.StringValue = lblCaloriesNoGps.StringValue = AppResources.Calories.ToUpper();

                // Share stays hidden on every view, as sharing to the social sites is off.
                btnShare.Hidden = true;
                // Dark grey strip behind the map title. It stays hidden on screen and is shown
                // only while BtnShare_Activated captures the map image.
                mapsTitleLabel.WantsLayer = true;
                mapsTitleLabel.BackgroundColor = NSColor.Clear;
                mapsTitleBgView.WantsLayer = true;
                mapsTitleBgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

                // Both map labels start empty and are filled by UpdateMapsTitle on the first Maps
                // tab visit.
                mapsTitleLabel.StringValue = mapsLocationLabel.StringValue = "";

                // Relies on multisportcustomView.Hidden having been set by the branch above.
                // Hidden means a single workout.
                if (multisportcustomView.Hidden)
                {
                    // Both tables are bound to the same SplitList, each paired with its own static
                    // review container, so the GPS and no-GPS views list identical splits.
                    WorkoutsReviewTableViewSource tableSource = new WorkoutsReviewTableViewSource(tbvReviewWithGPS, cvStaticReview);
                    this.CreateBinding(tableSource).For(s => s.WorkoutsItemSource).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.SplitList).Apply();
                    tbvReviewWithGPS.Source = tableSource;

                    WorkoutsReviewTableViewSource tableSourceNoGps = new WorkoutsReviewTableViewSource(tbvReviewWithoutGPS, cvStaticReviewNoGps);
                    this.CreateBinding(tableSourceNoGps).For(s => s.WorkoutsItemSource).To<WorkoutsShareViewModel>(vm => vm.WorkoutItem.SplitList).Apply();
                    tbvReviewWithoutGPS.Source = tableSourceNoGps;
                }
                else
                {
                    // Builds one wrapper view per entry of workoutItemList, picking one of three
                    // layouts per entry: a transition view, a view for a segment without records
                    // JSON, or a GPS view.
                    multiSportViews = new List<NSView>();
                    foreach (var item in currentViewModel.workoutItemList)
                    {
                        NSView view = new NSView();
                        view.WantsLayer = true;
                        if (item.ShowTransition)
                        {
                            // Transition rows are a fixed 120 points tall and use the whole
                            // controller view's width. The other two kinds use the multisport
                            // container's width.
                            view.Frame = new CGRect(0, 0, View.Frame.Width, 120);
                            NSArray objects;
                            // The nib's top-level objects may list the custom view first or, when
                            // there are exactly two objects, second. The fallback below checks the
                            // second slot; with any other count a null view reaches the frame
                            // assignment and throws.
                            NSBundle.MainBundle.LoadNibNamed("TransitionCustomView", this, out objects);
                            TransitionCustomView transitionView = Runtime.GetNSObject(objects.ValueAt(0)) as TransitionCustomView;
                            if (transitionView == null && objects.Count == 2)
                            {
                                transitionView = Runtime.GetNSObject(objects.ValueAt(1)) as TransitionCustomView;
                            }
                            // The loaded view fills its wrapper exactly, so the wrapper height
                            // decides the row height.
                            transitionView.Frame = new CGRect(0, 0, view.Frame.Width,view.Frame.Height);
                            transitionView.LoadData(item);
                            view.AddSubview(transitionView);
                            multiSportViews.Add(view);
                        }
                        else if (string.IsNullOrWhiteSpace(item.RecordsJson))
                        {
                            // The height grows with the number of splits: 159 points plus 30 per
                            // split. For example, 4 splits give 159 + 120 = 279 points.
                            view.Frame = new CGRect(0, 0, multisportcustomView.Frame.Width, 159 + item.SplitList.Count * 30);
                            NSArray objects;
                            NSBundle.MainBundle.LoadNibNamed("WithoutGPSCustomView", this, out objects);
                            WithoutGPSCustomView withoutGPSView = Runtime.GetNSObject(objects.ValueAt(0)) as WithoutGPSCustomView;
                            if (withoutGPSView == null && objects.Count == 2)
                            {
                                withoutGPSView = Runtime.GetNSObject(objects.ValueAt(1)) as WithoutGPSCustomView;
                            }
                            withoutGPSView .Frame = new CGRect(0, 0, view.Frame.Width,view.Frame.Height);
                            // Unlike the transition view, this one also receives the view model
                            // along with its segment item.
                            withoutGPSView.LoadData(item, currentViewModel);
                            view.AddSubview(withoutGPSView);
                            multiSportViews.Add(view);
                        }
                        else
                        {
                            // GPS View

                            view.Frame = new CGRect(0, 0, multisportcustomView.Frame.Width, 259 + item.SplitList.Count * 32);
                         NSArray objects;
                            NSBundle.MainBundle.LoadNibNamed("WithGPSView", this, out objects);
                            WithGPSView withGPSView = Runtime.GetNSObject(objects.ValueAt(0)) as WithGPSView;
                            if (withGPSView == null && objects.Count == 2)
                            {
                                withGPSView = Runtime.GetNSObject(objects.ValueAt(1)) as WithGPSView;
                            }
                            withGPSView.Frame = new CGRect(0, 0, view.Frame.Width, view.Frame.Height);
                            withGPSView.LoadData(item, currentViewModel);
                            view.AddSubview(withGPSView);
                            multiSportViews.Add(view);
                        }
                    }
                    // This source is built from the finished view list rather than bound to a
                    // collection, so segments added to the view model later do not appear.
                    WorkoutsReviewTableViewSource tableSource = new WorkoutsReviewTableViewSource(multisportTableView, multiSportViews);
                    multisportTableView.Source = tableSource;
                }
        
            }
            catch (Exception e)
            {
                // Any failure during setup is only logged, with the class name, stack trace and
                // exception text run together.
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + e.StackTrace + e.ToString());
            }
        }
        public override void ViewDidLayout()
        {
            base.ViewDidLayout();
            // Runs on every layout pass, so the chart follows chartsView's frame when the window
            // resizes.
            plotView.Frame = chartsView.Frame;
        }
        private void UpdateButtons()
        {
            // Covers tags 1 to 6 inclusive. GraphsView must contain an NSButton for each of those
            // tags, or the cast or the WantsLayer call throws.
            for (var i = 1; i < 7; i++)
            {
                NSButton button = (NSButton)(GraphsView.ViewWithTag(i));
                button.WantsLayer = true;
                button.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#ffffff").CGColor;
                Mac_Utility.SetButtonTitleColor(button, NSColor.Black);
            }
        }
        void BtnReview_Activated(object sender, EventArgs e)
        {
            // Review tab: hides Share, Maps and Charts, then shows either the single-workout
            // review view or the multisport container, using the same exact name test as
            // ViewDidLoad.
            btnShare.Hidden = true;
            mapsCustomView.Hidden = true;
            GraphsView.Hidden = true;
            if (currentViewModel.WorkoutItem.WorkoutName != AppResources.multisport)
            {
                cvWorkoutReview.Hidden = false;
            }
            else
            {
                multisportcustomView.Hidden = false ;
            }
            (sender as NSButton).WantsLayer = true;
            (sender as NSButton).Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#f0f7f9").CGColor;

            mapsButton.WantsLayer = true;
            mapsButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#ffffff").CGColor;

            chartsAndgraphsButton.WantsLayer = true;
            chartsAndgraphsButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#ffffff").CGColor;
        }

        void ChartsAndgraphsButton_Activated(object sender, EventArgs e)
        {
            // Charts tab: hides every other panel and shows GraphsView only when the view model
            // reports data.
            cvWorkoutReview.Hidden = true;
            mapsCustomView.Hidden = true;
            multisportcustomView.Hidden = true;
            if (!currentViewModel.IsDataAvailable)
            {
                GraphsView.Hidden = true;
            }
            else
            {
                GraphsView.Hidden = false;
            }

            // The same three-colour scheme as the other tabs: the active tab gets the selected
            // colour, the others white.
            chartsAndgraphsButton.WantsLayer = true;
            chartsAndgraphsButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#f0f7f9").CGColor;

            mapsButton.WantsLayer = true;
            mapsButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#ffffff").CGColor;

            btnReview.WantsLayer = true;
            btnReview.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#ffffff").CGColor;

            btnShare.Hidden = true;
        }

        void UpdateMapsTitle()
        {

            // Both strings start empty so the catch block can still assign whatever was built
            // before a failure.
            var attrstring = new NSMutableAttributedString("");
            var fromTostring = new NSMutableAttributedString("");
            try
            {
                // One centred paragraph style is shared by both labels and is applied after all
                // pieces are appended, so it covers the whole text.
                NSMutableParagraphStyle style = new NSMutableParagraphStyle();
                style.Alignment = NSTextAlignment.Center;

                // First line order: distance, units, "in", hours and label, minutes and label,
                // seconds and label, with one space between each. Numbers and connectors are white
                // bold 17-point; unit words use ControlHighlight at the label's own font.
                attrstring = new NSMutableAttributedString(currentViewModel.Distance);
                attrstring.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, new NSRange(0, attrstring.Length));
                attrstring.AddAttribute(NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(17), new NSRange(0, attrstring.Length));

                var distanceUnits = new NSMutableAttributedString(currentViewModel.MapsDistanceUnits);
                distanceUnits.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.ControlHighlight, new NSRange(0, distanceUnits.Length));

                var inString = new NSMutableAttributedString(AppResources.in_value);
                inString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, new NSRange(0, inString.Length));
                inString.AddAttribute(NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(17), new NSRange(0, inString.Length));

                var hoursAttr = new NSMutableAttributedString(currentViewModel.MapsHours);
                hoursAttr.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, new NSRange(0, hoursAttr.Length));
                hoursAttr.AddAttribute(NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(17), new NSRange(0, hoursAttr.Length));

                var hoursString = new NSMutableAttributedString(AppResources.hours);
                hoursString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.ControlHighlight, new NSRange(0, hoursString.Length));

                var minutesattr = new NSMutableAttributedString(currentViewModel.MapsMinutes);
                minutesattr.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, new NSRange(0, minutesattr.Length));
                minutesattr.AddAttribute(NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(17), new NSRange(0, minutesattr.Length));

                var minutestring = new NSMutableAttributedString(AppResources.minutes);
                minutestring.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.ControlHighlight, new NSRange(0, minutestring.Length));

                var secondattr = new NSMutableAttributedString(currentViewModel.MapsSeconds);
                secondattr.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, new NSRange(0, secondattr.Length));
                secondattr.AddAttribute(NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(17), new NSRange(0, secondattr.Length));

                var secondsString = new NSMutableAttributedString(AppResources.seconds);
                secondsString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.ControlHighlight, new NSRange(0, secondsString.Length));

                attrstring.Append(new NSAttributedString(" "));
                attrstring.Append(distanceUnits);
                attrstring.Append(new NSAttributedString(" "));

                attrstring.Append(inString);
                attrstring.Append(new NSAttributedString(" "));

                attrstring.Append(hoursAttr);
                attrstring.Append(new NSAttributedString(" "));

                attrstring.Append(hoursString);
                attrstring.Append(new NSAttributedString(" "));

                attrstring.Append(minutesattr);
                attrstring.Append(new NSAttributedString(" "));

                attrstring.Append(minutestring);
                attrstring.Append(new NSAttributedString(" "));

                attrstring.Append(secondattr);
                attrstring.Append(new NSAttributedString(" "));

                attrstring.Append(secondsString);

                attrstring.AddAttribute(NSStringAttributeKey.ParagraphStyle, style, new NSRange(0, attrstring.Length));
                mapsTitleLabel.AttributedStringValue = attrstring;

                // Second line: from-location, the To word and to-location. The locations use
                // ControlHighlight and the To word is white bold.
                fromTostring = new NSMutableAttributedString(currentViewModel.MapsFromLocation);
                fromTostring.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.ControlHighlight, new NSRange(0, fromTostring.Length));

                var toLocation = new NSMutableAttributedString(currentViewModel.MapsToLocation);
                toLocation.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.ControlHighlight, new NSRange(0, toLocation.Length));

                var toString = new NSMutableAttributedString(AppResources.To);
                toString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.White, new NSRange(0, toString.Length));
                toString.AddAttribute(NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(17), new NSRange(0, toString.Length));

                fromTostring.Append(new NSMutableAttributedString(" "));
                fromTostring.Append(toString);
                fromTostring.Append(new NSMutableAttributedString(" "));
                fromTostring.Append(toLocation);
                fromTostring.AddAttribute(NSStringAttributeKey.ParagraphStyle, style, new NSRange(0, fromTostring.Length));
                mapsLocationLabel.AttributedStringValue = fromTostring;
            }
            catch (Exception e)
            {
                // On failure the labels show the pieces reached so far, possibly still empty, and
                // the error is logged.
                mapsTitleLabel.AttributedStringValue = attrstring;
                mapsLocationLabel.AttributedStringValue = fromTostring;
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + e.StackTrace + e.ToString());
            }
        }
        void MapsButton_Activated(object sender, EventArgs e)
        {
            // Maps tab: shows mapsCustomView with its title strip hidden, hides every other panel
            // and resets the tab colours.
            mapsTitleBgView.Hidden = true;
            cvWorkoutReview.Hidden = true;
            GraphsView.Hidden = true;
            mapsCustomView.Hidden = false;
            multisportcustomView.Hidden = true;
            mapsButton.WantsLayer = true;
            mapsButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#f0f7f9").CGColor;

            chartsAndgraphsButton.WantsLayer = true;
            chartsAndgraphsButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#ffffff").CGColor;
            

            btnReview.WantsLayer = true;
            btnReview.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#ffffff").CGColor;

            btnShare.Hidden = true;

            // CheckInternet is called on every Maps visit, not only the first.
            currentViewModel.CheckInternet();

            // Because the flag is never cleared, the map title keeps the text built on the first
            // visit for the rest of this controller's life.
            if (!isDataloaded)
            {
                isDataloaded = true;
                UpdateMapsTitle();
            }
        }

        void BtnShare_Activated(object sender, EventArgs e)
        {
            try
            {
                // The title strip is shown only for the capture, so it appears in the shared
                // image, then hidden again before the command runs.
                mapsTitleBgView.Hidden = false;
                var bounds = mapsCustomView.Bounds;
                // CacheDisplay renders the view's current contents into a bitmap sized to its
                // bounds. The PNG bytes are stored on the view model before ShareWorkoutsCommand
                // runs, so the command sees the new image.
                var bmp = mapsCustomView.BitmapImageRepForCachingDisplayInRect(bounds);
                mapsCustomView.CacheDisplay(bounds, bmp);
                var imageData = bmp.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png, null);
                (ViewModel as WorkoutsShareViewModel).ImageBytes = imageData.ToArray();
                mapsTitleBgView.Hidden = true;
                (ViewModel as WorkoutsShareViewModel).ShareWorkoutsCommand.Execute();
            }
            catch (Exception exc)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + exc.StackTrace + exc.ToString());
            }
        }

        /// <summary>
        /// The Export attribute maps this method to the WebFrameLoadDelegate finished-load
        /// selector. The web view calls it because this controller was made its FrameLoadDelegate
        /// in ViewDidLoad.
        /// </summary>
        [Export("webView:didFinishLoadForFrame:")]
        public void MapsLoad(WebView sender, WebFrame forFrame)
        {
            try
            {
                mapsLoader.StopAnimation(this);
            }
            catch (Exception)
            {
                Mvx.Resolve<ILoggerService>().Debug("Exception in webView:didFinishLoadForFrame:");
            }
        }

        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            // The web view's managed wrapper is disposed each time the view disappears.
            webView.Dispose();
        }

        /// <summary>
        /// Handler for the six chart buttons. The button's tag, 1 to 6, is passed to DrawCommand to
        /// choose what to plot.
        /// </summary>
        partial void ChartsGraphsAction(NSObject sender)
        {
            var button = sender as NSButton;

            (ViewModel as WorkoutsShareViewModel).DrawCommand.Execute(button.Tag);
            // The model is refreshed and redrawn after DrawCommand has changed it.
            plotView.InvalidatePlot(true);

            // All six buttons are reset before the sender is painted red with a white title, so
            // exactly one chart button shows as selected.
            UpdateButtons();

            button.WantsLayer = true;
            button.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e1151b").CGColor;
            Mac_Utility.SetButtonTitleColor(button, NSColor.White);
        }
    }
}
