/*
 * Shows a macOS page of title and value label pairs for a watch (battery, ephemeris, firmware,
 * GPS, device ID, Xlink and nickname), driven by an MvvmCross AboutWatchViewModel. ViewDidLoad
 * caches the view model, sets the upper-cased page title once, then binds the back control to a
 * command and each label to a view-model string property. When nickname editing ends, a view-model
 * command runs. Setup exceptions are caught and logged rather than rethrown, and
 * ReleaseDesignerOutlets disposes each outlet and clears its reference.
 */
using System;
using AppKit;
using Foundation;
using Cynovex;
using System.Linq;
using static MvvmCross.Platform.Mvx;
using MvvmCross.Binding.BindingContext;
using CoreGraphics;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using MvvmCross.Core.ViewModels;
using Cynovex.Mac;

namespace CynoVex.Mac
{
    /// <summary>
    /// MvxViewFor pairs this controller with AboutWatchViewModel for MvvmCross presentation, and
    /// Register exposes the class to Objective-C under this name so a XIB can instantiate it.
    /// </summary>
    [MvvmCross.Core.ViewModels.MvxViewFor(typeof(AboutWatchViewModel))]
    [Register("AboutWatchViewController")]
    public class AboutWatchViewController : BaseViewController
    {
        /// <summary>
        /// Stays null until ViewDidLoad; if ViewModel is not an AboutWatchViewModel, the cast there
        /// yields null and the first use throws inside the try block.
        /// </summary>
        AboutWatchViewModel currentViewModel = null;
        #region Constructors

        // Called when created from unmanaged code
        public AboutWatchViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public AboutWatchViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public AboutWatchViewController() : base("AboutWatchView", NSBundle.MainBundle)
        {
            // All three constructors end in the same Initialize call, whichever way the controller
            // is created.
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        //strongly typed view accessor
        public new AboutWatchView View
        {
            get
            {
                // Throws InvalidCastException if the nib's root view is not an AboutWatchView; the
                // new modifier hides the base View so callers get the typed view.
                return (AboutWatchView)base.View;
            }
        }
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Makes the root view layer-backed.
            View.WantsLayer = true;
            currentViewModel = this.ViewModel as AboutWatchViewModel;
            // All setup shares one try, so an exception partway through leaves every later binding
            // and the nickname handler unapplied.
            try
            {
                // Read once rather than bound, so later Title changes are not shown; a null Title
                // throws here, before any binding is made.
                lblTitile.StringValue = currentViewModel.Title.ToUpper();
                // Apply is what makes each fluent binding take effect; without it the description
                // is built but never attached.
                this.CreateBinding(btnBack).To<AboutWatchViewModel>(vm => vm.BackCommand).Apply();

                // Each section follows the same pattern: one label bound to a Title property and
                // its partner to the matching SubTitle property.
                this.CreateBinding(lblBatteryPercentageTitle).To<AboutWatchViewModel>(vm => vm.BatteryTitle).Apply();
                this.CreateBinding(lblBatteryPercentageValue).To<AboutWatchViewModel>(vm => vm.BatterySubTitle).Apply();

                this.CreateBinding(lblEphTitle).To<AboutWatchViewModel>(vm => vm.EphemerisTitle).Apply();
                this.CreateBinding(lblEphValue).To<AboutWatchViewModel>(vm => vm.EphemerisSubTitle).Apply();

                this.CreateBinding(lblFWVersionTitle).To<AboutWatchViewModel>(vm => vm.FirmwareTitle).Apply();
                this.CreateBinding(lblFWVersionValue).To<AboutWatchViewModel>(vm => vm.FirmwareSubTitle).Apply();

                this.CreateBinding(lblGpsTitle).To<AboutWatchViewModel>(vm => vm.GPSTitle).Apply();
                this.CreateBinding(lblGpsValue).To<AboutWatchViewModel>(vm => vm.GPSSubTitle).Apply();

                this.CreateBinding(lblDeviceIDTitle).To<AboutWatchViewModel>(vm => vm.DeviceIDTitle).Apply();
                this.CreateBinding(lblDeviceIDValue).To<AboutWatchViewModel>(vm => vm.DeviceIDSubTitle).Apply();

                this.CreateBinding(lblXlinkVersionTitle).To<AboutWatchViewModel>(vm => vm.XlinkTitle).Apply();
                this.CreateBinding(lblXlinkVersionValue).To<AboutWatchViewModel>(vm => vm.XlinkSubTitle).Apply();

                this.CreateBinding(lblNickNameTitle).To<AboutWatchViewModel>(vm => vm.NickNameTitle).Apply();
                // The nickname value label is the only bound field that also gets an editing
                // handler below.
                this.CreateBinding(lblNickNameValue).To<AboutWatchViewModel>(vm => vm.NickNameSubTitle).Apply();

                // Subscribed each time ViewDidLoad runs; the handler reads the cached
                // currentViewModel rather than ViewModel.
                lblNickNameValue.EditingEnded += (sender, e) =>
                {
                    // The command is passed no argument.
                    currentViewModel.NickNameChangedCommnad.Execute();
                };
            }
            catch (Exception ex)
            {
                // The logger is resolved through MvvmCross's static Resolve only when an error
                // occurs; the message joins the type name, stack trace and full exception text
                // with no separators.
                Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Each [Outlet] property is connected by name from the AboutWatchView XIB.
        /// </summary>
        [Outlet]
        CustomBackView btnBack { get; set; }

        [Outlet]
        NSTextField lblBatteryPercentageTitle { get; set; }

        [Outlet]
        NSTextField lblBatteryPercentageValue { get; set; }

        [Outlet]
        NSTextField lblDeviceIDTitle { get; set; }

        [Outlet]
        NSTextField lblDeviceIDValue { get; set; }

        [Outlet]
        NSTextField lblEphTitle { get; set; }

        [Outlet]
        NSTextField lblEphValue { get; set; }

        [Outlet]
        NSTextField lblFWVersionTitle { get; set; }

        [Outlet]
        NSTextField lblFWVersionValue { get; set; }

        [Outlet]
        NSTextField lblGpsTitle { get; set; }

        [Outlet]
        NSTextField lblGpsValue { get; set; }

        [Outlet]
        NSTextField lblNickNameTitle { get; set; }

        [Outlet]
        NSTextField lblNickNameValue { get; set; }

        /// <summary>
        /// Holds the page title set directly in ViewDidLoad, not through a binding.
        /// </summary>
        [Outlet]
        NSTextField lblTitile { get; set; }

        [Outlet]
        NSTextField lblXlinkVersionTitle { get; set; }

        [Outlet]
        NSTextField lblXlinkVersionValue { get; set; }

        /// <summary>
        /// Each outlet is null-checked before Dispose and then cleared, so calling this again skips
        /// outlets already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnBack != null)
            {
                btnBack.Dispose();
                btnBack = null;
            }

            if (lblBatteryPercentageTitle != null)
            {
                lblBatteryPercentageTitle.Dispose();
                lblBatteryPercentageTitle = null;
            }

            if (lblBatteryPercentageValue != null)
            {
                lblBatteryPercentageValue.Dispose();
                lblBatteryPercentageValue = null;
            }

            if (lblDeviceIDTitle != null)
            {
                lblDeviceIDTitle.Dispose();
                lblDeviceIDTitle = null;
            }

            if (lblDeviceIDValue != null)
            {
                lblDeviceIDValue.Dispose();
                lblDeviceIDValue = null;
            }

            if (lblEphTitle != null)
            {
                lblEphTitle.Dispose();
                lblEphTitle = null;
            }

            if (lblEphValue != null)
            {
                lblEphValue.Dispose();
                lblEphValue = null;
            }

            if (lblFWVersionTitle != null)
            {
                lblFWVersionTitle.Dispose();
                lblFWVersionTitle = null;
            }

            if (lblFWVersionValue != null)
            {
                lblFWVersionValue.Dispose();
                lblFWVersionValue = null;
            }

            if (lblGpsTitle != null)
            {
                lblGpsTitle.Dispose();
                lblGpsTitle = null;
            }

            if (lblGpsValue != null)
            {
                lblGpsValue.Dispose();
                lblGpsValue = null;
            }

            if (lblNickNameTitle != null)
            {
                lblNickNameTitle.Dispose();
                lblNickNameTitle = null;
            }

            if (lblTitile != null)
            {
                lblTitile.Dispose();
                lblTitile = null;
            }

            if (lblXlinkVersionTitle != null)
            {
                lblXlinkVersionTitle.Dispose();
                lblXlinkVersionTitle = null;
            }

            if (lblXlinkVersionValue != null)
            {
                lblXlinkVersionValue.Dispose();
                lblXlinkVersionValue = null;
            }

            // The nickname value field is released last, after the Xlink pair, unlike its
            // declaration order.
            if (lblNickNameValue != null)
            {
                lblNickNameValue.Dispose();
                lblNickNameValue = null;
            }
        }
    }
}
