/*
 * Shows a side-by-side comparison of two workouts on macOS. ViewDidLoad styles the separator and
 * title views, then binds each label, the back button and both axis drop-downs to
 * WorkoutsCompareGraphViewModel through MvvmCross. It also hosts an OxyPlot PlotView inside
 * graphsView. When the view model raises a PlotModel change, the plot redraws, and each layout
 * pass resizes it to fill graphsView. ViewDidLoad must run first, because it creates plotView and
 * CurrentViewModel, and the later handlers and layout use both.
 */
using System;
using AppKit;
using Foundation;
using Cynovex;
using Cynovex.Code.ViewModels;
using System.ComponentModel;
using OxyPlot.Xamarin.Mac;
using MvvmCross.Binding.BindingContext;
using System.Linq;
using System.Drawing;

namespace CynoVex.Mac
{
    public partial class WorkoutsCompareGraphViewController : BaseViewController
    {
        /// <summary>
        /// Created in code rather than the XIB, so nothing sizes it automatically; ViewDidLayout
        /// keeps its frame in step with graphsView.
        /// </summary>
        PlotView plotView;
        /// <summary>
        /// Set by an "as" cast in ViewDidLoad, so it is null if the bound view model is of another
        /// type; the image selection below dereferences it.
        /// </summary>
        WorkoutsCompareGraphViewModel CurrentViewModel;


		#region Constructors

		// Called when created from unmanaged code
		public WorkoutsCompareGraphViewController(nint handle) : base(handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public WorkoutsCompareGraphViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public WorkoutsCompareGraphViewController() : base("WorkoutsCompareGraphView", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}
		#endregion

        //strongly typed view accessor
        public new WorkoutsCompareGraphView View
		{
			get {
				// The cast assumes the XIB's root view is a WorkoutsCompareGraphView; any other
				// root makes this throw.
				return (WorkoutsCompareGraphView)base.View;
			}
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad ();

			// A view must be layer-backed before its Layer is used; otherwise Layer can be null
			// and the colour assignments below would fail.
			View.WantsLayer = true;
            CurrentViewModel = ViewModel as WorkoutsCompareGraphViewModel;

            // WantsLayer is set before each Layer access below for the same reason: the layer
            // exists only once the view is layer-backed.
            customTitleView.WantsLayer = true;
            customTitleView.Layer.BackgroundColor = NSColor.LightGray.CGColor;
            customTitleView.Layer.BorderColor = NSColor.Gray.CGColor;
            customTitleView.Layer.BorderWidth = 1;

            distanceSeparator.WantsLayer = distanceSeparator1.WantsLayer = true;
            distanceSeparator.Layer.BackgroundColor = distanceSeparator1.Layer.BackgroundColor = NSColor.Gray.CGColor;

            durationSeparator.WantsLayer = durationSeparator1.WantsLayer = true;
            durationSeparator.Layer.BackgroundColor = durationSeparator1.Layer.BackgroundColor = NSColor.Gray.CGColor;

            caloriesSeparator.WantsLayer = caloriesSeparator1.WantsLayer = true;
            caloriesSeparator.Layer.BackgroundColor = caloriesSeparator1.Layer.BackgroundColor = NSColor.Gray.CGColor;

            workout1TimeSeparator.WantsLayer = true;
            workout1TimeSeparator.Layer.BackgroundColor = NSColor.LightGray.CGColor;
            workout1TimeSeparator1.WantsLayer = distanceSeparator1.WantsLayer = true;
            workout1TimeSeparator1.Layer.BackgroundColor = distanceSeparator1.Layer.BackgroundColor = NSColor.Gray.CGColor;

            workout2Separator.WantsLayer = durationSeparator1.WantsLayer = true;
            workout2Separator.Layer.BackgroundColor = durationSeparator1.Layer.BackgroundColor = NSColor.Gray.CGColor;

            workout2Separator1.WantsLayer = true;
            workout2Separator1.Layer.BackgroundColor = caloriesSeparator1.Layer.BackgroundColor = NSColor.Gray.CGColor;

            //Workout distance
            //1
            this.CreateBinding(distanceTitleLabel).To((WorkoutsCompareGraphViewModel vm) => vm.DistanceTitle).Apply();

            //Workout duration
            //1
            this.CreateBinding(durationTitleLabel).To((WorkoutsCompareGraphViewModel vm) => vm.DurationTitle).Apply();

            //Workout calories
            //1
            this.CreateBinding(caloriesTitleLabel).To((WorkoutsCompareGraphViewModel vm) => vm.CaloriesTitle).Apply();

            //Workout1
            this.CreateBinding(workout1TitleLabel).To((WorkoutsCompareGraphViewModel vm) => vm.Workout1Title).Apply();
            this.CreateBinding(workout1DistanceValue).To((WorkoutsCompareGraphViewModel vm) => vm.Workout1Distance).Apply();

            //Workout2
            this.CreateBinding(workout2TitleLabel).To((WorkoutsCompareGraphViewModel vm) => vm.Workout2Title).Apply();
            this.CreateBinding(workout2DistanceValue).To((WorkoutsCompareGraphViewModel vm) => vm.Workout2Distance).Apply();

            //Workout1
            this.CreateBinding(workout1DurationTitleLabel).To((WorkoutsCompareGraphViewModel vm) => vm.Workout1Title).Apply();
            this.CreateBinding(workout1DurationValue).To((WorkoutsCompareGraphViewModel vm) => vm.Workout1Duration).Apply();

            //Workout2
            this.CreateBinding(workout2DurationTitleLabel).To((WorkoutsCompareGraphViewModel vm) => vm.Workout2Title).Apply();
            this.CreateBinding(workout2DurationValue).To((WorkoutsCompareGraphViewModel vm) => vm.Workout2Duration).Apply();

            //Workout1
            this.CreateBinding(workout1CaloriesTitleLabel).To((WorkoutsCompareGraphViewModel vm) => vm.Workout1Title).Apply();
            this.CreateBinding(workout1CaloriesValue).To((WorkoutsCompareGraphViewModel vm) => vm.Workout1Calories).Apply();

            //Workout2
            this.CreateBinding(workout2CaloriesTitleLabel).To((WorkoutsCompareGraphViewModel vm) => vm.Workout2Title).Apply();
            this.CreateBinding(workout2CaloriesValue).To((WorkoutsCompareGraphViewModel vm) => vm.Workout2Calories).Apply();

            // Workout1Title feeds several labels (title, duration title, calories title and time
            // label), so one view-model change updates every section header for the first workout.
            this.CreateBinding(workout1TimeLabel).To((WorkoutsCompareGraphViewModel vm) => vm.Workout1Title).Apply();
            this.CreateBinding(workout1TimeValue).To((WorkoutsCompareGraphViewModel vm) => vm.Workout1StartTime).Apply();
            this.CreateBinding(workout1DateValue).To((WorkoutsCompareGraphViewModel vm) => vm.Workout1Date).Apply();

            this.CreateBinding(workout2TimeLabel).To((WorkoutsCompareGraphViewModel vm) => vm.Workout2Title).Apply();
            this.CreateBinding(workout2TimeValue).To((WorkoutsCompareGraphViewModel vm) => vm.Workout2StartTime).Apply();
            this.CreateBinding(workout2DateValue).To((WorkoutsCompareGraphViewModel vm) => vm.Workout2Date).Apply();

            // Binding an NSButton with no target property attaches BackCommand to its click.
            this.CreateBinding(backButton).To((WorkoutsCompareGraphViewModel vm) => vm.BackCommand).Apply();
            // Hidden takes IsDataAvailable directly, so the "no data" label hides when data
            // exists: IsDataAvailable true gives Hidden true, and false shows the message.
            this.CreateBinding(noGraphDataLabel).For((label) => label.Hidden).To((WorkoutsCompareGraphViewModel vm) => vm.IsDataAvailable).Apply();
            noGraphDataLabel.StringValue = AppResources.no_generated_data;

            plotView = new PlotView();
            graphsView.AddSubview(plotView);
            // The view model's PlotModel is attached once here; Handle_PropertyChanged later only
            // redraws this same plot view.
            plotView.Model = ((WorkoutsCompareGraphViewModel)ViewModel).PlotModel;
            // Passing true makes OxyPlot refresh series data as well as repaint.
            plotView.InvalidatePlot(true);


            string image1 = "", image2 = "";
            // The workout type is inferred from localized text in Workout1Title, so Workout1Title
            // must be non-null when the view loads. Run is tested before Bike, so a title
            // containing both words gets the run images. Both image views follow workout 1's type.
            if (CurrentViewModel.Workout1Title.Contains(AppResources.Run))
            {
                image1 = "Run_compare1.png";
                image2 = "run_compare.png";
            }
            else if (CurrentViewModel.Workout1Title.Contains(AppResources.Bike))
            {
                image1 = "bike.png";
                image2 = "Bike_compare.png";
            }
            else
            {
                image1 = "Chrono.png";
                image2 = "Chrono_compare.png";
            }
            workout1ImageView.Image = NSImage.ImageNamed(image1);
            workout2IMageView.Image = NSImage.ImageNamed(image2);

            _btnXaxisDropDown.WantsLayer = true;
            _btnXaxisDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;

            _tbleXaxisDropDown.WantsLayer = true;
            _tbleXaxisDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;
            // The axis list starts hidden; btnXaxisDropDownClicked toggles its scroll view to act
            // as a drop-down.
            _tbleXaxisDropDown.EnclosingScrollView.Hidden = true;
            // The string tag tells the shared DropDownTableViewSource which axis list it serves,
            // which matters because X and Y use the same source class with one view model.
            var xaxisTableViewSource = new DropDownTableViewSource(_tbleXaxisDropDown, CurrentViewModel,"CompareGraphXaxis");
            this.CreateBinding(xaxisTableViewSource).For(s => s.DropdownTabsItemSource).To((WorkoutsCompareGraphViewModel vm) => vm.XAxisPickerData).Apply();
            this.CreateBinding(_btnXaxisDropDown).For(s => s.Title).To((WorkoutsCompareGraphViewModel vm) => vm.CurrentXAxisTitle).Apply();
            // The source is assigned after its item binding is applied, so the table gets a source
            // already wired to XAxisPickerData.
            _tbleXaxisDropDown.Source = xaxisTableViewSource;

            _btnYaxisDropDown.WantsLayer = true;
            _btnYaxisDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;

            _tbleYaxisDropDown.WantsLayer = true;
            _tbleYaxisDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;
            _tbleYaxisDropDown.EnclosingScrollView.Hidden = true;
            // Same setup as the X axis, but tagged for the Y axis and fed from YAxisPickerData.
            var yaxisTableViewSource = new DropDownTableViewSource(_tbleYaxisDropDown, CurrentViewModel,"CompareGraphYaxis");
            this.CreateBinding(yaxisTableViewSource).For(s => s.DropdownTabsItemSource).To((WorkoutsCompareGraphViewModel vm) => vm.YAxisPickerData).Apply();
            this.CreateBinding(_btnYaxisDropDown).For(s => s.Title).To((WorkoutsCompareGraphViewModel vm) => vm.CurrentYAxisTitle).Apply();
            _tbleYaxisDropDown.Source = yaxisTableViewSource;

            ((WorkoutsCompareGraphViewModel)ViewModel).PropertyChanged += Handle_PropertyChanged;
        }

        /// <summary>
        /// Subscribed at the end of ViewDidLoad, after plotView exists. It reacts only to the
        /// "PlotModel" property name and ignores the other view-model changes.
        /// </summary>
        private void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("PlotModel"))
            {
                plotView.InvalidatePlot(true);
            }
        }

        public override void ViewDidLayout()
        {
            base.ViewDidLayout();

            // Runs on every layout pass, so resizing the window or graphsView keeps the plot
            // filling its container.
            plotView.Frame = graphsView.Bounds;
        }

        partial void btnXaxisDropDownClicked(NSObject sender)
        {
            // Shows the list if hidden and hides it if shown, so repeated clicks open and close
            // it.
            if (this._tbleXaxisDropDown.EnclosingScrollView.Hidden == true)
            {
                this._tbleXaxisDropDown.EnclosingScrollView.Hidden = false;
            }
            else
            {
                this._tbleXaxisDropDown.EnclosingScrollView.Hidden = true;
            }
        }

        partial void btnYaxisDropDownClicked(NSObject sender)
        {

            // Same toggle as the X-axis button, applied to the Y-axis list.
            if (this._tbleYaxisDropDown.EnclosingScrollView.Hidden == true)
            {
                this._tbleYaxisDropDown.EnclosingScrollView.Hidden = false;
            }
            else
            {
                this._tbleYaxisDropDown.EnclosingScrollView.Hidden = true;
            }
        }
    }
}
