/*
 * Shows the screen where the user picks imperial or metric units for speed and stores the choice
 * in CustomUnitViewModel.CustomSpeed. ViewDidLoad binds Next and Back to view model commands by
 * property name and colors the two unit buttons from the current CustomSpeed. It then fills in
 * localized text through updateLanguage. The two action handlers set CustomSpeed and repaint both
 * buttons with the same pair of colors ViewDidLoad uses, so the highlighted button follows the
 * value chosen here.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.WeakSubscription;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.LaunchModels;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(CustomUnitViewModel))]
    [Register("CustomUnitViewController")]
    public class CustomUnitViewController : BaseViewController
    {
        #region Constructors

        public CustomUnitViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CustomUnitViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public CustomUnitViewController() : base("CustomUnitView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        #endregion

        /// <summary>
        /// Typed access to the root view; the cast throws if the nib's root view is not a
        /// CustomUnitView.
        /// </summary>
        public new CustomUnitView View {
            get {
                return (CustomUnitView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.WantsLayer = true;
			View.Layer.BackgroundColor = NSColor.White.CGColor;

            // The paths in this binding set are strings resolved at run time, so renaming
            // GoCommand or BackCommand on the view model breaks the binding without a compile
            // error.
            var set = this.CreateBindingSet<CustomUnitViewController, CustomUnitViewModel>();
            set.Bind(btnNext).To("GoCommand");
            set.Bind(btnBack).To("BackCommand");
            set.Apply();

			_bgView.WantsLayer = true;
			_bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;

            // The cast throws InvalidCastException if the bound view model is of another type.
            var vm = (CustomUnitViewModel)ViewModel;
            // For example, with CustomSpeed = Metric, _btnImperial gets #747474 and _btnMetric
            // gets #0ba0c9. If CustomSpeed is neither value, neither button gets a layer
            // background here.
            if (vm.CustomSpeed == UserInfo.Unit.Imperial)
            {
                _btnImperial.WantsLayer = true;
                _btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
                _btnMetric.WantsLayer = true;
                _btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            }
            else if (vm.CustomSpeed == UserInfo.Unit.Metric) 
            {
                _btnImperial.WantsLayer = true;
                _btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                _btnMetric.WantsLayer = true;
                _btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
            }

            progressIndicator.WantsLayer = true;
            progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;
            // Runs after the bindings and colors are set and before the title color is applied to
            // the buttons below.
            updateLanguage();

            // The extra false argument differs from the connect watch screen, which calls
            // CreateView with the view model alone.
            launchSetupTitleView.CreateView(ViewModel, false);
            // btnBack is left out, so it keeps its default title color.
            Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);
            Mac_Utility.SetButtonTitleColor(_btnImperial, NSColor.White);
            Mac_Utility.SetButtonTitleColor(_btnMetric, NSColor.White);
        }

        /// <summary>
        /// Public and limited to text, so calling it again rewrites every localized string without
        /// touching bindings or colors.
        /// </summary>
        public void updateLanguage()
        {
            lblHeading.StringValue = Cynovex.AppResources.Units_for_speed;

            btnNext.Title = Cynovex.AppResources.Next;
            btnBack.Title = Cynovex.AppResources.Back;
            _btnImperial.Title = Cynovex.AppResources.Imperial;
            _btnMetric.Title = Cynovex.AppResources.Metric;
        }

        [Outlet]
        NSView _bgView { get; set; }

        [Outlet]
        NSButton _btnImperial { get; set; }

        [Outlet]
        NSButton _btnMetric { get; set; }

        [Outlet]
        NSButton btnBack { get; set; }

        [Outlet]
        NSButton btnNext { get; set; }

        [Outlet]
        LaunchSetupTitleView launchSetupTitleView { get; set; }

        [Outlet]
        NSTextField lblHeading { get; set; }

        [Outlet]
        NSView progressIndicator { get; set; }

        /// <summary>
        /// The selector string must match the action name wired in the nib. The handler writes
        /// Imperial into the view model first, then gives _btnImperial the highlight color and
        /// _btnMetric the other color.
        /// </summary>
        [Action("btnImperialSelected:")]
        void btnImperialSelected(NSObject sender) {
            ((CustomUnitViewModel)ViewModel).CustomSpeed = UserInfo.Unit.Imperial;
            _btnImperial.WantsLayer = true;
            _btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
            _btnMetric.WantsLayer = true;
            _btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
        }
        /// <summary>
        /// Mirror of btnImperialSelected: it stores Metric and swaps the two button colors.
        /// </summary>
        [Action("btnMetricSelected:")]
        void btnMetricSelected(NSObject sender)
        {
            ((CustomUnitViewModel)ViewModel).CustomSpeed = UserInfo.Unit.Metric;
            _btnMetric.WantsLayer = true;
            _btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
            _btnImperial.WantsLayer = true;
            _btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
        }

        /// <summary>
        /// Disposes each connected outlet and nulls it; a null check skips outlets that were never
        /// connected or were already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (launchSetupTitleView != null)
            {
                launchSetupTitleView.Dispose();
                launchSetupTitleView = null;
            }

            if (_bgView != null)
            {
                _bgView.Dispose();
                _bgView = null;
            }

            if (_btnImperial != null)
            {
                _btnImperial.Dispose();
                _btnImperial = null;
            }

            if (_btnMetric != null)
            {
                _btnMetric.Dispose();
                _btnMetric = null;
            }

            if (btnBack != null)
            {
                btnBack.Dispose();
                btnBack = null;
            }

            if (btnNext != null)
            {
                btnNext.Dispose();
                btnNext = null;
            }

            if (lblHeading != null)
            {
                lblHeading.Dispose();
                lblHeading = null;
            }

            if (progressIndicator != null)
            {
                progressIndicator.Dispose();
                progressIndicator = null;
            }
        }

    }
}
