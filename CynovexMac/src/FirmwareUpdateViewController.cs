/*
 * Drives the firmware-update screen. ViewDidLoad binds the Next button, the heading, the subtitle
 * and the visibility of the images and time-estimate label to the FirmwareUpdateViewModel, then
 * styles layers and localizes text. ViewDidAppear asks the view model to check for updates.
 * PropertyChanged events from the view model are handled in code to toggle the title view's logout
 * control and show a failure icon. ViewWillDisappear tells the view model to clear its current
 * view before the base class runs. currentViewModel, cast once in ViewDidLoad, is the state the
 * later handlers share.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.ViewModels;
using MvvmCross.Core.ViewModels;

namespace CynoVex.Mac
{
    [MvvmCross.Core.ViewModels.MvxViewFor(typeof(FirmwareUpdateViewModel))]
    [Register("FirmwareUpdateViewController")]
    public partial class FirmwareUpdateViewController : BaseViewController
    {
        /// <summary>
        /// Set in ViewDidLoad by an as-cast, so it is null before that and also null if the bound
        /// view model is another type; ViewWillDisappear checks for that null.
        /// </summary>
        FirmwareUpdateViewModel currentViewModel;
		public FirmwareUpdateViewController(IntPtr handle) : base(handle)
        {
			Initialize();
        }

        [Export("initWithCoder:")]
        public FirmwareUpdateViewController(NSCoder coder) : base(coder)
        {
			Initialize();
        }

        /// <summary>
        /// Loads the interface from the FirmwareUpdateView nib in the main bundle; the IntPtr and
        /// NSCoder constructors cover native and archive creation.
        /// </summary>
        public FirmwareUpdateViewController() : base("FirmwareUpdateView", NSBundle.MainBundle)
        {
			Initialize();
        }

		void Initialize()
        {
            
        }

        /// <summary>
        /// Typed accessor hiding the base View; the cast throws InvalidCastException if the loaded
        /// view is not a FirmwareUpdateView.
        /// </summary>
        public new FirmwareUpdateView View
        {
            get { return (FirmwareUpdateView)base.View; }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();   

            currentViewModel = ViewModel as FirmwareUpdateViewModel;
            // A view gets a backing layer only once WantsLayer is true, so this must precede any
            // use of Layer; the same pairing repeats below for each coloured view.
            View.WantsLayer = true;
            View.Layer.BackgroundColor = NSColor.White.CGColor;

            var set = this.CreateBindingSet<FirmwareUpdateViewController, FirmwareUpdateViewModel>();
            // GoCommand is bound by its string name, so renaming it in the view model is not
            // caught at compile time.
            set.Bind(btnNext).To("GoCommand");
            set.Bind(btnNext).For(v => v.Enabled).To(vm => vm.IsNextButtonEnable);

            set.Bind(lblHeading).To(vm => vm.Title);
            set.Bind(unplug_watchLabel).To(vm => vm.SubTitle);

            // With IsFirmwareUpdate true, the subtitle and update image are hidden and
            // successImage takes its Hidden value through the Inverse converter; the time estimate
            // hides once IsNextButtonEnable becomes true.
            set.Bind(successImage).For(s => s.Hidden).To(vm => vm.IsFirmwareUpdate).WithConversion("Inverse");
            set.Bind(unplug_watchLabel).For(s => s.Hidden).To(vm => vm.IsFirmwareUpdate);
            set.Bind(lblTimeEstimation).For(s => s.Hidden).To(vm => vm.IsNextButtonEnable);
            set.Bind(FirmwareUpdateImg).For(s => s.Hidden).To(vm => vm.IsFirmwareUpdate);



            // None of the bindings declared above take effect until Apply runs.
            set.Apply();

            bgView.WantsLayer = true;
            bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;
            progressindicator.WantsLayer = true;
            progressindicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;

            // Sets the Next title and estimate text directly from resources, while the button's
            // command and Enabled state come from the bindings.
            updateLanguage();

            launchSetupTitleView.CreateView(ViewModel, true);
            titleBgView.WantsLayer = true;
            titleBgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#575757").CGColor;
            Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);
            ((BaseViewModel)ViewModel).PropertyChanged += Handle_PropertyChanged;

        }


        /// <summary>
        /// Covers view-model changes the bindings do not handle; it is subscribed at the end of
        /// ViewDidLoad. Any exception, such as one from a null currentViewModel, is caught and
        /// logged with the type name and stack trace instead of propagating.
        /// </summary>
        void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Keeps the title view's logout control enabled exactly when the Next button is
                // enabled.
                if (e.PropertyName.Equals("IsNextButtonEnable"))
                {
                    if (currentViewModel.IsNextButtonEnable)
                    {
                        launchSetupTitleView.EnableLogoutView(true);

                    }
                    else 
                    {
                        launchSetupTitleView.EnableLogoutView(false);

                    }
                }
                if (e.PropertyName.Equals("IsUpdateSuccess"))
                {
                    // Only a failure changes the image, to failedIcon; on success the image set in
                    // the nib stays, and nothing restores it if the property later turns true.
                    if (!currentViewModel.IsUpdateSuccess)
                    {
                        successImage.Image = NSImage.ImageNamed("failedIcon");
                    }

                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<Cynovex.ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }

        }
        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
        // The update check starts each time the view appears, after the base call, not once on
        // load.
        currentViewModel.CheckFirmwareUpdates();
        }
		public  void updateLanguage()
		{	
            btnNext.Title = Cynovex.AppResources.Next;
            lblTimeEstimation.StringValue = Cynovex.AppResources.update_estimation;
		}
		public override void ViewWillDisappear()
        {
			// Guards against ViewDidLoad never having set the cached view model, or its cast
			// having failed.
			if (currentViewModel != null)
			{
                currentViewModel.ClearCurrentView();
			}

			base.ViewWillDisappear();
		
        }
    }
}
