/*
 * Runs the units step of a setup flow and keeps three unit buttons in step with UnitsViewModel.
 * ViewDidLoad binds Next and Back to view model commands and replays the saved unit through its
 * command. It then colours the buttons, sets the texts and builds the title view. The three nib
 * actions each run one unit command and recolour the buttons the same way. All of this works on
 * nib outlets and on ViewModel cast to UnitsViewModel, so the nib must be loaded and a
 * UnitsViewModel attached before ViewDidLoad or any action runs.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Cynovex;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.LaunchModels;

namespace CynoVex.Mac
{
    /// <summary>
    /// MvvmCross pairs this controller with UnitsViewModel through this attribute.
    /// </summary>
    [MvxViewFor(typeof(UnitsViewModel))]
    [Register("UnitsSelectViewController")]
    public class UnitsSelectViewController : BaseViewController
    {
        /// <summary>
        /// Loads the nib named "UnitsSelectView" from the main bundle; every constructor ends in
        /// Initialize, so anything added there runs however the controller is created.
        /// </summary>
        public UnitsSelectViewController () : base("UnitsSelectView", NSBundle.MainBundle)
        {
            Initialize ();
        }

        /// <summary>
        /// Used by the runtime when it wraps a native object that already exists.
        /// </summary>
        public UnitsSelectViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        /// <summary>
        /// The exported selector lets the controller be built when it is unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public UnitsSelectViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        
        }

        /// <summary>
        /// Hides the base View with a cast, so a root view of any other type throws
        /// InvalidCastException on first access.
        /// </summary>
        new public UnitsSelectView View {
            get { return (UnitsSelectView)base.View; }
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            // An AppKit view has no Layer until WantsLayer is true, so this line must come before
            // the colour is set.
            View.WantsLayer = true;
            View.Layer.BackgroundColor = NSColor.White.CGColor;

            // Next and Back go straight to the view model commands; the three unit buttons use nib
            // actions below.
            var set = this.CreateBindingSet<UnitsSelectViewController, UnitsViewModel>();

            // Clicking the bound button runs the command; Apply below is what makes both bindings
            // live.
            set.Bind(btnNext).To(viewModel => viewModel.GoCommand);
            set.Bind(btnBack).To(viewModel => viewModel.BackCommand);
            set.Apply();
            _bgView.WantsLayer = true;
            // The background view needs its own layer, just as the root view does, before it can
            // take a colour.
            _bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;

            // The saved unit is applied again through its command so the view model and the
            // buttons agree when the screen opens.
            var vm = (UnitsViewModel)this.ViewModel;
            
               
                    // Blue marks the chosen unit and grey the others. With none of the three units
                    // set, all buttons keep their nib colours.
                    if (vm.Item.UserUnits == UserInfo.Unit.Imperial)
                    {
                        // The saved unit goes through the command before any recolouring, which is
                        // the same order the click handlers use.
                        vm.ImperialCommand.Execute();
                        _btnImperial.WantsLayer = true;
                        _btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
                        _btnMetric.WantsLayer = true;
                        _btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                        _btnCustom.WantsLayer = true;
                        _btnCustom.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

                    }
                    else if (vm.Item.UserUnits == UserInfo.Unit.Metric)
                    {
                        vm.MetricCommand.Execute();
                        _btnImperial.WantsLayer = true;
                        _btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                        _btnMetric.WantsLayer = true;
                        _btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
                        _btnCustom.WantsLayer = true;
                        _btnCustom.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                    }
                    else if (vm.Item.UserUnits == UserInfo.Unit.UserDefined)
                    {
                        // Running GoCustomCommand on load can do more than mark a choice,
                        // depending on what that command does in the view model.
                        vm.GoCustomCommand.Execute();
                        _btnImperial.WantsLayer = true;
                        _btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                        _btnMetric.WantsLayer = true;
                        _btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                        _btnCustom.WantsLayer = true;
                        _btnCustom.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
                    }
               
            
            // The progress indicator is a plain NSView, so its fill colour is the whole of its
            // look and is fixed here.
            progressIndicator.WantsLayer = true;
            progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;
            // Text comes from AppResources, so updateLanguage can run again to show a new
            // language.
            updateLanguage();
            // The false passed here goes unchanged to LaunchSetupTitleView.CreateView.
            launchSetupTitleView.CreateView(this.ViewModel,false);
            // Title colours are set after the layers are prepared, on buttons whose backgrounds
            // are set above.
            Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);
            // The titles are set white once here; the handlers below change only backgrounds, so
            // the titles stay white after each click.
            Mac_Utility.SetButtonTitleColor(_btnImperial, NSColor.White);
            Mac_Utility.SetButtonTitleColor(_btnMetric, NSColor.White);
            Mac_Utility.SetButtonTitleColor(_btnCustom, NSColor.White);
        }

        public void updateLanguage()
        {
            // No outlet is null-checked, so calling this before the nib is loaded, or after
            // ReleaseDesignerOutlets, throws NullReferenceException.
            lblHeading.StringValue = AppResources.Which_units_do_you_use;
            btnNext.Title = AppResources.Next;
            btnBack.Title = AppResources.Back;
            _btnImperial.Title = AppResources.Imperial;
            _btnMetric.Title = AppResources.Metric;
            _btnCustom.Title = AppResources.Custom;
        }

        /// <summary>
        /// Each of the three unit actions runs its command first, then makes its own button blue
        /// and the other two grey, matching ViewDidLoad.
        /// </summary>
        [Action("btnCustomSelected:")]
        void btnCustomSelected(NSObject sender)
        {
            ((UnitsViewModel)ViewModel).GoCustomCommand.Execute();
            // Each button is made layer-backed again before it is coloured. If no unit was saved,
            // ViewDidLoad took no branch, so the buttons may have no layer until the first click.
            _btnCustom.WantsLayer = true;
            _btnCustom.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
            _btnMetric.WantsLayer = true;
            _btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnImperial.WantsLayer = true;
            _btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
        }
        /// <summary>
        /// The selector string must match the action connection in the nib; if either side is
        /// renamed alone, clicks no longer reach this method.
        /// </summary>
        [Action("btnImperialSelected:")]
        void btnImperialSelected(NSObject sender)
        {
            ((UnitsViewModel)ViewModel).ImperialCommand.Execute();
            _btnImperial.WantsLayer = true;
            _btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
            _btnMetric.WantsLayer = true;
            _btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnCustom.WantsLayer = true;
            _btnCustom.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;


        }
        /// <summary>
        /// The view model command runs first, so if it throws, the buttons keep their old colours.
        /// </summary>
        [Action("btnMetricSelected:")]
        void btnMetricSelected(NSObject sender)
        {
            ((UnitsViewModel)ViewModel).MetricCommand.Execute();
            _btnMetric.WantsLayer = true;
            _btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
            _btnImperial.WantsLayer = true;
            _btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnCustom.WantsLayer = true;
            _btnCustom.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
         }

        /// <summary>
        /// These outlets are filled when the nib loads and are null before that, so every method
        /// above depends on the nib having loaded.
        /// </summary>
        [Outlet]
        NSView _bgView { get; set; }

        [Outlet]
        NSButton _btnCustom { get; set; }

        [Outlet]
        NSButton _btnImperial { get; set; }

        [Outlet]
        NSButton _btnMetric { get; set; }

        [Outlet]
        NSButton btnBack { get; set; }

        [Outlet]
        NSButton btnNext { get; set; }

        /// <summary>
        /// The custom title view gets the view model through its CreateView method in ViewDidLoad.
        /// </summary>
        [Outlet]
        LaunchSetupTitleView launchSetupTitleView { get; set; }

        [Outlet]
        NSTextField lblHeading { get; set; }

        [Outlet]
        NSView progressIndicator { get; set; }

        /// <summary>
        /// Each outlet is disposed and then set to null, so a second call finds nothing left to
        /// release and does nothing.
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
            if (_btnCustom != null)
            {
                _btnCustom.Dispose();
                _btnCustom = null;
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
