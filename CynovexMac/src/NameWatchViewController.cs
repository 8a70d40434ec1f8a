/*
 * Controller for the setup step where the user names a watch, loaded from the NameWatchView nib.
 * ViewDidLoad takes the NameWatchViewModel from the base class and fills the placeholder and the
 * watch-ID label from it. It binds the name field and the Next and Back buttons to the model,
 * applies colours and localized text, and moves keyboard focus to the name field. Next is enabled
 * only while the model's IsNext is true.
 */
using System;
using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Cynovex;
using Cynovex.Code.ViewModels;
using MvvmCross.Core.ViewModels;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(NameWatchViewModel))]
    [Register("NameWatchViewController")]
	public class NameWatchViewController : BaseViewController
    {
        NameWatchViewModel currentViewmodel;
        public NameWatchViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public NameWatchViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public NameWatchViewController() : base("NameWatchView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
            
        }

        public new NameWatchView View
        {
            get { return (NameWatchView)base.View; }
        }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
            // The as-cast gives null for any other view model type, and the next line would then
            // throw, so this controller needs a NameWatchViewModel.
            currentViewmodel = base.ViewModel as NameWatchViewModel;
            _txtName.Cell.PlaceholderString = currentViewmodel.DisplayName;

            View.WantsLayer = true;
            View.Layer.BackgroundColor = NSColor.White.CGColor;

            // Label text is Your_watch_ID_is_, a space, CynoVex_Ironman, then the ID with no
            // separator between the last two.
            watchIDTextLabel.StringValue = AppResources.Your_watch_ID_is_ + " "+ AppResources.CynoVex_Ironman + currentViewmodel.WatchID;

			// WatchName is bound through the converter registered as "Nullable". "Activated" is
			// the text field's action, fired on Return, so pressing Return runs GoCommand just as
			// the Next button does.
			MvxFluentBindingDescriptionSet<NameWatchViewController, NameWatchViewModel> set = this.CreateBindingSet<NameWatchViewController, NameWatchViewModel>();
            set.Bind(_txtName).To(vm => vm.WatchName).WithConversion ("Nullable");
            set.Bind(_btnNext).For(button => button.Enabled).To(vm => vm.IsNext);
			set.Bind(_btnNext).To("GoCommand");
            set.Bind(_btnBack).To("BackCommand");
			set.Bind(_txtName).For("Activated").To("GoCommand");
            set.Apply();

            _bgView.WantsLayer = true;
            _bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;

            _txtName.WantsLayer = true;
            _txtName.Layer.BackgroundColor = NSColor.Clear.CGColor;

            updateLanguage();

			_progressIndicator.WantsLayer = true;
			_progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;

            // Sent through PerformSelector with a zero delay, so makeFirstResponder: runs on a
            // later pass of the run loop, after view loading finishes, and focuses the name field
            // in the app delegate's window.
            AppDelegate.appDelegate._window.PerformSelector(new ObjCRuntime.Selector("makeFirstResponder:"), _txtName, 0.0);

			launchSetupTitleView.CreateView (ViewModel, false);
			Mac_Utility.SetButtonTitleColor (_btnNext, NSColor.White);
        }

        /// <summary>
        /// Reads the current AppResources strings, so calling it again after a language change
        /// refreshes the heading and both button titles.
        /// </summary>
        public void updateLanguage() { 
               _lblHeading.StringValue = AppResources.Name_your_watch;
            _btnNext.Title = AppResources.Next;
            _btnBack.Title = AppResources.Back;
        }

        [Outlet]
        NSView _bgView { get; set; }

        [Outlet]
        NSButton _btnBack { get; set; }

        [Outlet]
        NSButton _btnNext { get; set; }

        [Outlet]
        NSTextField _lblHeading { get; set; }

        [Outlet]
        NSView _progressIndicator { get; set; }

        [Outlet]
        NSTextField _txtName { get; set; }

        [Outlet]
        LaunchSetupTitleView launchSetupTitleView { get; set; }

        [Outlet]
        NSTextField watchIDTextLabel { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears the reference, so a second call does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_bgView != null)
            {
                _bgView.Dispose();
                _bgView = null;
            }

            if (_btnBack != null)
            {
                _btnBack.Dispose();
                _btnBack = null;
            }

            if (_btnNext != null)
            {
                _btnNext.Dispose();
                _btnNext = null;
            }

            if (_lblHeading != null)
            {
                _lblHeading.Dispose();
                _lblHeading = null;
            }

            if (_progressIndicator != null)
            {
                _progressIndicator.Dispose();
                _progressIndicator = null;
            }

            if (_txtName != null)
            {
                _txtName.Dispose();
                _txtName = null;
            }

            if (launchSetupTitleView != null)
            {
                launchSetupTitleView.Dispose();
                launchSetupTitleView = null;
            }

            if (watchIDTextLabel != null)
            {
                watchIDTextLabel.Dispose();
                watchIDTextLabel = null;
            }
        }
	}
}
