/*
 * Mac view controller for the clock timer setting, which ties the ClockSettingsTimer nib view to
 * ClockSettingsTimerViewModel through MvvmCross. ViewDidLoad binds the title, the back button and
 * the hour, minute and second fields. It then fills the repeat and feedback combo boxes from the
 * view model's lists and selects the stored values. Finishing an edit in any time field and
 * choosing a combo box item both run SaveCommand, so each change is saved at once. The outlets are
 * connected from the nib, and ReleaseDesignerOutlets disposes and clears them.
 */
namespace CynoVex.Mac
{
	using System;
	using System.Collections.Generic;
	using CoreGraphics;
	using Foundation;
	using AppKit;

	using Cynovex;
	using MvvmCross.Binding.BindingContext;
	using Cynovex.Code.ViewModels.HomeModels.WatchSettings.Clock;
	using MvvmCross.Core.ViewModels;
    using MvvmCross.Platform;
	using System.Diagnostics;

	/// <summary>
	/// MvxViewFor lets MvvmCross choose this controller when ClockSettingsTimerViewModel is shown.
	/// </summary>
	[MvxViewFor(typeof(ClockSettingsTimerViewModel))]
	[Register("ClockSettingsTimerController")]
    public class ClockSettingsTimerController : BaseViewController
	{
		/// <summary>
		/// A typed copy of ViewModel taken in ViewDidLoad; the picker handlers read it, so they
		/// rely on ViewDidLoad having run.
		/// </summary>
		private ClockSettingsTimerViewModel currentViewModel;

		/// <summary>
		/// Used when the controller is unarchived from a nib.
		/// </summary>
		[Export("initWithCoder:")]
        public ClockSettingsTimerController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Used when the native side wraps an existing instance by its handle.
		/// </summary>
		public ClockSettingsTimerController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		/// <summary>
		/// Loads the "ClockSettingsTimer" nib from the main bundle.
		/// </summary>
		public ClockSettingsTimerController()
			: base("ClockSettingsTimer", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		}



		new public ClockSettingsTimer View
		{
			// Casts base.View, so the nib's root view must be a ClockSettingsTimer or the cast
			// throws.
			get { return (ClockSettingsTimer)base.View; }
		}
		#region methods
		public override void ViewDidLoad()
		{

			base.ViewDidLoad();


			// Any failure during setup is logged, and the steps after it are not run.
			try
			{
				#region generic settings

				// A backing layer is needed for the white background color to take effect.
				View.WantsLayer = true;
				View.Layer.BackgroundColor = NSColor.White.CGColor;
				// The "as" cast gives null if ViewModel is of another type.
				currentViewModel = ViewModel as ClockSettingsTimerViewModel;


				#endregion
				#region bindings

				this.CreateBinding(_titleLabel).To((ClockSettingsTimerViewModel vm) => vm.Title).Apply();

				this.CreateBinding(backButton).To((ClockSettingsTimerViewModel vm) => vm.BackCommand).Apply();

				// Each text field shows one part of the timer value from the view model.
				this.CreateBinding(_txtHour).To((ClockSettingsTimerViewModel vm) => vm.Hours).Apply();

				this.CreateBinding(_txtMinute).To((ClockSettingsTimerViewModel vm) => vm.Minutes).Apply();

				this.CreateBinding(_txtSecond).To((ClockSettingsTimerViewModel vm) => vm.Seconds).Apply();

				// The binding targets the text field's EditingEnded event, so finishing an edit
				// runs SaveCommand.
				this.CreateBinding(_txtHour).For("EditingEnded").To((ClockSettingsTimerViewModel vm) => vm.SaveCommand).Apply();

				this.CreateBinding(_txtMinute).For("EditingEnded").To((ClockSettingsTimerViewModel vm) => vm.SaveCommand).Apply();

				this.CreateBinding(_txtSecond).For("EditingEnded").To((ClockSettingsTimerViewModel vm) => vm.SaveCommand).Apply();

				#endregion


				#region localization


				// Static labels take their localized text from AppResources.
				this.timeTitleLabel.StringValue = AppResources.time;
				this.repeatTitleLabel.StringValue = AppResources.Repeat;
				this.feedbackTitleLabel.StringValue = AppResources.feedback;
				this.hoursLabel.StringValue = AppResources.hours;
				this.minutesLabel.StringValue = AppResources.minutes;
				this.secondsLabel.StringValue = AppResources.seconds;

				//Delete all the Values in the List then add it
				this._repeatPicker.RemoveAll();
                // Items are added as NSString in the view model's order, so an item's index equals
                // its list index.
                foreach (string value in currentViewModel.RepeatPickerData)
                {
                    this._repeatPicker.Add(new NSString(value));
                }

                // Choosing a repeat item writes its index back and saves.
                this._repeatPicker.Activated += RepeatPickerActivated;
                
                // Shows the stored repeat choice by its index.
                this._repeatPicker.SelectItem(currentViewModel.RepeatSelectedIndex);


				this._feedbackPicker.RemoveAll();
				foreach (string value in currentViewModel.FeedbackPickerData)
                {
                    this._feedbackPicker.Add(new NSString(value));
                }

                this._feedbackPicker.Activated += FeedbackPickerActivated;
                
                // The stored feedback text is found in the list with IndexOf to choose which item
                // to select.
                this._feedbackPicker.SelectItem(currentViewModel.FeedbackPickerData.IndexOf(currentViewModel.FeedbackSelected));

				#endregion
			}
			catch (Exception exc)
			{
				// The type name, stack trace and exception text go to the debug log.
				Mvx.Resolve<ILoggerService>().Debug(GetType().Name + exc.StackTrace + exc.ToString());
			}


		}


        private void RepeatPickerActivated(object sender, EventArgs e)
        {
            // sender is the combo box that raised the event.
            var comboBox = sender as NSComboBox;
            // SelectedIndex is an nint, so it is cast to int for the view model.
            currentViewModel.RepeatSelectedIndex = (int)comboBox.SelectedIndex;
            currentViewModel.SaveCommand.Execute(this);
        }

        private void FeedbackPickerActivated(object sender, EventArgs e)
        {
            var comboBox = sender as NSComboBox;
            // SelectedValue is null when nothing is chosen, and ?. then stores null.
            currentViewModel.FeedbackSelected = comboBox.SelectedValue?.ToString();
            currentViewModel.SaveCommand.Execute(this);
        }
		#endregion

		/// <summary>
		/// Each outlet is connected from the nib under its property name.
		/// </summary>
		[Outlet]
        private AppKit.NSComboBox _feedbackPicker { get; set; }
        [Outlet]
        private AppKit.NSComboBox _repeatPicker { get; set; }
        [Outlet]
        private AppKit.NSTextField _titleLabel { get; set; }
        [Outlet]
        private AppKit.NSTextField _txtHour { get; set; }
        [Outlet]
        private AppKit.NSTextField _txtMinute { get; set; }
        [Outlet]
        private AppKit.NSTextField _txtSecond { get; set; }
        [Outlet]
        private AppKit.NSButton backButton { get; set; }
        [Outlet]
        private AppKit.NSTextField feedbackTitleLabel { get; set; }
        [Outlet]
        private AppKit.NSTextField hoursLabel { get; set; }
        [Outlet]
        private AppKit.NSTextField minutesLabel { get; set; }
        [Outlet]
        private AppKit.NSTextField repeatTitleLabel { get; set; }
        [Outlet]
        private AppKit.NSTextField secondsLabel { get; set; }
        [Outlet]
        private AppKit.NSTextField timeTitleLabel { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null, skipping outlets that are already
        /// null.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (this._feedbackPicker != null) {
                this._feedbackPicker.Dispose ();
                this._feedbackPicker = null;
            }

            if (this._repeatPicker != null) {
                this._repeatPicker.Dispose ();
                this._repeatPicker = null;
            }

            if (this._titleLabel != null) {
                this._titleLabel.Dispose ();
                this._titleLabel = null;
            }

            if (this._txtHour != null) {
                this._txtHour.Dispose ();
                this._txtHour = null;
            }

            if (this._txtMinute != null) {
                this._txtMinute.Dispose ();
                this._txtMinute = null;
            }

            if (this._txtSecond != null) {
                this._txtSecond.Dispose ();
                this._txtSecond = null;
            }

            if (this.backButton != null) {
                this.backButton.Dispose ();
                this.backButton = null;
            }

            if (this.feedbackTitleLabel != null) {
                this.feedbackTitleLabel.Dispose ();
                this.feedbackTitleLabel = null;
            }

            if (this.hoursLabel != null) {
                this.hoursLabel.Dispose ();
                this.hoursLabel = null;
            }

            if (this.minutesLabel != null) {
                this.minutesLabel.Dispose ();
                this.minutesLabel = null;
            }

            if (this.repeatTitleLabel != null) {
                this.repeatTitleLabel.Dispose ();
                this.repeatTitleLabel = null;
            }

            if (this.secondsLabel != null) {
                this.secondsLabel.Dispose ();
                this.secondsLabel = null;
            }

            if (this.timeTitleLabel != null) {
                this.timeTitleLabel.Dispose ();
                this.timeTitleLabel = null;
            }
        }
    }

    /// <summary>
    /// Register exposes the class to Objective-C under this name, so the nib can create it as the
    /// controller's view.
    /// </summary>
    [Register ("ClockSettingsTimer")]
    public class ClockSettingsTimer : NSView
    {
        /// <summary>
        /// Used when the native side wraps an existing view by its handle.
        /// </summary>
        public ClockSettingsTimer (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        /// <summary>
        /// Used when the view is unarchived from the nib.
        /// </summary>
        [Export ("initWithCoder:")]
        public ClockSettingsTimer (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

		void Initialize()
		{
		}

    }
}
