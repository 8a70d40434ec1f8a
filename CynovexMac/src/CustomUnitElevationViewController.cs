/*
 * Launch setup screen where the user picks imperial or metric units for elevation, tied to
 * CustomUnitElevationViewModel. ViewDidLoad binds the next and back buttons to the view model's
 * GoCommand and BackCommand. It paints the background, progress bar and unit buttons and fills
 * texts from AppResources. The two button actions write the chosen unit into the view model's
 * CustomElevation and repaint the pair, so the chosen button takes the selected colour and the
 * other the unselected one. ViewDidLoad picks the same pair from the stored value.
 */
using System;

using Foundation;
using AppKit;
using System.Linq;
using Cynovex;
using Cynovex.Code.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Mac.Views;
using MvvmCross.Platform.Core;
using MvvmCross.Binding.Mac.Binding;
using Cynovex.Code.ViewModels.LaunchModels;

namespace CynoVex.Mac
{
	[MvvmCross.Core.ViewModels.MvxViewFor (typeof (CustomUnitElevationViewModel))]
    [Register ("CustomUnitElevationViewController")]
    public class CustomUnitElevationViewController : BaseViewController
    {
        public CustomUnitElevationViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CustomUnitElevationViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public CustomUnitElevationViewController() : base("CustomUnitElevationView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

		#region Props
		/// <summary>
		/// Direct cast of base.View; throws InvalidCastException if the nib's view is not a
		/// CustomUnitElevationView.
		/// </summary>
		public new CustomUnitElevationView View
		{
			get { return (CustomUnitElevationView)base.View; }
		}
		#endregion

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Do any additional setup after loading the view, typically from a nib.

			View.WantsLayer = true;
			View.Layer.BackgroundColor = NSColor.White.CGColor;

			var bindingSet = this.CreateBindingSet<CustomUnitElevationViewController, CustomUnitElevationViewModel>();

			// Binding by the string name Activated makes a click on the button execute the named
			// view model command.
			bindingSet.Bind(btnNext).For("Activated").To("GoCommand");
			bindingSet.Bind(btnBack).For("Activated").To("BackCommand");

			// None of the bindings above take effect until Apply is called on the set.
			bindingSet.Apply();

			_bgView.WantsLayer = true;
			_bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#e2e2e2").CGColor;

			// Hard cast: a view model of another type throws InvalidCastException here rather than
			// yielding null.
			var launchVM = (CustomUnitElevationViewModel)ViewModel;
			// Initial colours mirror the stored unit; if CustomElevation is neither Imperial nor
			// Metric, neither branch runs and the unit buttons get no layer colour here.
			if (launchVM.CustomElevation == UserInfo.Unit.Imperial)
			{
				_btnImperial.WantsLayer = true;
				_btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#0ba0c9").CGColor;
	
				_btnMetric.WantsLayer = true;
				_btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#747474").CGColor;
			}
			else if (launchVM.CustomElevation == UserInfo.Unit.Metric)
			{
				_btnImperial.WantsLayer = true;
				_btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#747474").CGColor;

				_btnMetric.WantsLayer = true;
				_btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#0ba0c9").CGColor;
			}

			launchSetupTitleView.CreateView(ViewModel, false);


			progressIndicator.WantsLayer = true;
			progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#25b45a").CGColor;

			// Titles are assigned here, before the white title colour calls below.
			updateLanguage ();				

			Mac_Utility.SetButtonTitleColor (btnNext, NSColor.White);
			Mac_Utility.SetButtonTitleColor (_btnImperial, NSColor.White);
			Mac_Utility.SetButtonTitleColor (_btnMetric, NSColor.White);

        }

        /// <summary>
        /// Sets every visible text from AppResources; it only assigns strings and touches no
        /// colours or bindings.
        /// </summary>
        public void updateLanguage()
        {
			lblHeading.StringValue = AppResources.Units_for_elevation;
            btnNext.Title= AppResources.Next;
            btnBack.Title=  AppResources.Back;
                _btnImperial.Title = AppResources.Imperial;
                _btnMetric.Title = AppResources.Metric; 
        }

        /// <summary>
        /// Writes Imperial into the view model first, then repaints: the imperial button takes the
        /// selected colour and the metric button the unselected one, as in ViewDidLoad's Imperial
        /// branch.
        /// </summary>
        [Action("btnImperialSelected:")]
        void btnImperialSelected(NSObject sender)
        {
			((CustomUnitElevationViewModel)ViewModel).CustomElevation = UserInfo.Unit.Imperial;
			
			_btnImperial.WantsLayer = true;
			_btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#0ba0c9").CGColor;

			_btnMetric.WantsLayer = true;
			_btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#747474").CGColor;
			

		}

        /// <summary>
        /// Mirror of btnImperialSelected: stores Metric and swaps the two button colours.
        /// </summary>
        [Action("btnMetricSelected:")]
        void btnMetricSelected(NSObject sender)
        {
			((CustomUnitElevationViewModel)ViewModel).CustomElevation = UserInfo.Unit.Metric;
 
			_btnMetric.WantsLayer = true;
			_btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#0ba0c9").CGColor;

			_btnImperial.WantsLayer = true;
			_btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex ("#747474").CGColor;
			

        }

        [Outlet]
        LaunchSetupTitleView launchSetupTitleView { get; set; }

        [Outlet]
        AppKit.NSView _bgView { get; set; }

        [Outlet]
        AppKit.NSButton _btnImperial { get; set; }

        [Outlet]
        AppKit.NSButton _btnMetric { get; set; }

        [Outlet]
        AppKit.NSButton btnBack { get; set; }

        [Outlet]
        AppKit.NSButton btnNext { get; set; }

        [Outlet]
        AppKit.NSTextField lblHeading { get; set; }

        [Outlet]
        AppKit.NSView progressIndicator { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and nulls it, so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (launchSetupTitleView != null) {
                launchSetupTitleView.Dispose ();
                launchSetupTitleView = null;
            }

            if (_bgView != null) {
                _bgView.Dispose ();
                _bgView = null;
            }

            if (_btnImperial != null) {
                _btnImperial.Dispose ();
                _btnImperial = null;
            }

            if (_btnMetric != null) {
                _btnMetric.Dispose ();
                _btnMetric = null;
            }

            if (btnBack != null) {
                btnBack.Dispose ();
                btnBack = null;
            }

            if (btnNext != null) {
                btnNext.Dispose ();
                btnNext = null;
            }

            if (lblHeading != null) {
                lblHeading.Dispose ();
                lblHeading = null;
            }

            if (progressIndicator != null) {
                progressIndicator.Dispose ();
                progressIndicator = null;
            }
        }
    }
}
