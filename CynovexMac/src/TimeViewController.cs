/*
 * Drives a time-of-day setup screen where the user picks 12- or 24-hour format and chooses hour,
 * minute, second and meridian values from four drop-down lists. ViewDidLoad binds Next and Back to
 * view-model commands and caches the view model. It also hides every list, attaches a
 * DropDownTableViewSource to each, and binds each drop-down button's title to a matching
 * view-model property. The button actions then open one list at a time and recolor the buttons,
 * while the format buttons pass their Tag to TimeFormatCommand. The format handlers use the cached
 * view model, so they rely on ViewDidLoad having run first.
 */
using System;
using System.ComponentModel;

using AppKit;
using CoreGraphics;
using Foundation;

using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using Cynovex;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(TimeViewModel))]
    [Register("TimeViewController")]
    public partial class TimeViewController : BaseViewController
    {
        /// <summary>
        /// Typed copy of ViewModel, set in ViewDidLoad; it stays null until then, so btn12hSelected
        /// and btn24hSelected would throw if invoked earlier.
        /// </summary>
        private TimeViewModel currentViewModel;
        /// <summary>
        /// Used when the runtime wraps an existing native controller by its handle.
        /// </summary>
        public TimeViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Used when the controller is unarchived from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public TimeViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Creating the controller in code loads the "TimeView" nib from the main bundle.
        /// </summary>
        public TimeViewController() : base("TimeView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Hides the base View with a typed one; the cast throws InvalidCastException if the root
        /// view is not a TimeView, and ViewDidLoad reaches this before its try block.
        /// </summary>
        public new TimeView View
        {
            get { return (TimeView)base.View; }
        }

        /// <summary>
        /// Switches to 12-hour mode. It reveals the meridian button, sends _btn12h's Tag to
        /// TimeFormatCommand, and gives the two format buttons opposite fills. The meridian list
        /// itself stays hidden until its button is clicked.
        /// </summary>
        partial void btn12hSelected(Foundation.NSObject sender)
        {
            _btnMeridianDropDown.Hidden = false;
            currentViewModel.TimeFormatCommand.Execute(_btn12h.Tag);
            // AppKit views have no backing layer unless WantsLayer is true, so it is set before
            // Layer is touched.
            _btn12h.WantsLayer = true;
            _btn12h.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
            _btn24h.WantsLayer = true;
            _btn24h.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

        }

        /// <summary>
        /// Switches to 24-hour mode, which has no meridian choice. The meridian list is hidden
        /// together with its button, so no list stays open without a button to close it.
        /// </summary>
        partial void btn24hSelected(Foundation.NSObject sender)
        {
            _btnMeridianDropDown.Hidden = true;
            _tbleMeridianDropDown.EnclosingScrollView.Hidden = true;
            currentViewModel.TimeFormatCommand.Execute(_btn24h.Tag);
            _btn24h.WantsLayer = true;
            _btn24h.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
            _btn12h.WantsLayer = true;
            _btn12h.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
        }

        /// <summary>
        /// Toggles the hour list while keeping at most one list open. It first hides the minute,
        /// second and meridian lists and resets their buttons to "#747474". Then, if the hour list
        /// was hidden it opens and its button gets "#00A0CA"; otherwise it closes and its button
        /// returns to "#747474". For example, with the minute list open, a click here hides it and
        /// shows the hour list. The three handlers below follow the same pattern for their own
        /// list.
        /// </summary>
        partial void btnHourDropDownClicked(Foundation.NSObject sender)
        {
            _tbleMinDropDown.EnclosingScrollView.Hidden = true;
            _tbleSecDropDown.EnclosingScrollView.Hidden = true;
            _tbleMeridianDropDown.EnclosingScrollView.Hidden = true;
            _btnMinDropDown.WantsLayer = true;
            _btnMinDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnMeridianDropDown.WantsLayer = true;
            _btnMeridianDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnSecDropDown.WantsLayer = true;
            _btnSecDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;


            // The table's enclosing scroll view, not the table, is what is shown or hidden, so
            // that state decides whether this click opens or closes.
            if (_tbleHourDropDown.EnclosingScrollView.Hidden)
            {
                _btnHourDropDown.WantsLayer = true;
                _btnHourDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
                _tbleHourDropDown.EnclosingScrollView.Hidden = false;
            }
            else
            {
                _btnHourDropDown.WantsLayer = true;
                _btnHourDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                _tbleHourDropDown.EnclosingScrollView.Hidden = true;
            }

        }

        /// <summary>
        /// Same toggle as the hour handler, applied to the meridian list.
        /// </summary>
        partial void btnMeridianDropDownClicked(Foundation.NSObject sender)
        {
            _tbleHourDropDown.EnclosingScrollView.Hidden = true;
            _tbleSecDropDown.EnclosingScrollView.Hidden = true;
            _tbleMinDropDown.EnclosingScrollView.Hidden = true;
            _btnHourDropDown.WantsLayer = true;
            _btnHourDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnMinDropDown.WantsLayer = true;
            _btnMinDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnSecDropDown.WantsLayer = true;
            _btnSecDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;


            if (_tbleMeridianDropDown.EnclosingScrollView.Hidden)
            {
                _btnMeridianDropDown.WantsLayer = true;
                _btnMeridianDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
                _tbleMeridianDropDown.EnclosingScrollView.Hidden = false;
            }
            else
            {
                _btnMeridianDropDown.WantsLayer = true;
                _btnMeridianDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                _tbleMeridianDropDown.EnclosingScrollView.Hidden = true;
            }

        }

        /// <summary>
        /// Same toggle as the hour handler, applied to the minute list.
        /// </summary>
        partial void btnMinuteDropDownClicked(Foundation.NSObject sender)
        {
            _tbleHourDropDown.EnclosingScrollView.Hidden = true;
            _tbleSecDropDown.EnclosingScrollView.Hidden = true;
            _tbleMeridianDropDown.EnclosingScrollView.Hidden = true;
            _btnHourDropDown.WantsLayer = true;
            _btnHourDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnMeridianDropDown.WantsLayer = true;
            _btnMeridianDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnSecDropDown.WantsLayer = true;
            _btnSecDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            
            if (_tbleMinDropDown.EnclosingScrollView.Hidden)
            {
                _btnMinDropDown.WantsLayer = true;
                _btnMinDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
                _tbleMinDropDown.EnclosingScrollView.Hidden = false;
            }
            else
            {
                _btnMinDropDown.WantsLayer = true;
                _btnMinDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                _tbleMinDropDown.EnclosingScrollView.Hidden = true;
            }
        }

        /// <summary>
        /// Same toggle as the hour handler, applied to the second list.
        /// </summary>
        partial void btnSecondDropDownClicked(Foundation.NSObject sender)
        {
            _tbleHourDropDown.EnclosingScrollView.Hidden = true;
            _tbleMinDropDown.EnclosingScrollView.Hidden = true;
            _tbleMeridianDropDown.EnclosingScrollView.Hidden = true;
            _btnHourDropDown.WantsLayer = true;
            _btnHourDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnMinDropDown.WantsLayer = true;
            _btnMinDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            _btnMeridianDropDown.WantsLayer = true;
            _btnMeridianDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
          
            if (_tbleSecDropDown.EnclosingScrollView.Hidden)
            {
                _btnSecDropDown.WantsLayer = true;
                _btnSecDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
                _tbleSecDropDown.EnclosingScrollView.Hidden = false;
            }
            else
            {
                _btnSecDropDown.WantsLayer = true;
                _btnSecDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                _tbleSecDropDown.EnclosingScrollView.Hidden = true;
            }
        }


        /// <summary>
        /// Builds the screen in a fixed order. It applies command bindings, caches the view model,
        /// hides all lists, and styles the format buttons from the stored format. Each list then
        /// gets its source and bindings, followed by text, title colors and the change
        /// subscription.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.WantsLayer = true;
            View.Layer.BackgroundColor = NSColor.White.CGColor;

            _bgView.WantsLayer = true;
            _bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;
            
            // Any exception below is logged and swallowed. Every step after the one that failed is
            // skipped, including the PropertyChanged subscription at the end.
            try
            {
                var set = this.CreateBindingSet<TimeViewController, TimeViewModel>();
                set.Bind(btnNext).To("GoCommand");
                set.Bind(btnBack).To("BackCommand"); 
                set.Apply();

                // The cast throws if ViewModel is not a TimeViewModel. That lands in the catch,
                // leaving currentViewModel null and the rest of setup undone.
                currentViewModel = (TimeViewModel)this.ViewModel;
                _tbleHourDropDown.EnclosingScrollView.Hidden = true;
                _tbleMinDropDown.EnclosingScrollView.Hidden = true;
                _tbleSecDropDown.EnclosingScrollView.Hidden = true;
                _tbleMeridianDropDown.EnclosingScrollView.Hidden = true;

                // Mirrors btn12hSelected and btn24hSelected so the initial button state matches
                // the stored format without executing TimeFormatCommand.
                if (currentViewModel.Item.UserTimeFormat == Cynovex.Code.ViewModels.LaunchModels.UserInfo.TimeFormat.Meridiem)
                {
                    _btnMeridianDropDown.Hidden = false;
                    _btn12h.WantsLayer = true;
                    _btn12h.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
                    _btn24h.WantsLayer = true;
                    _btn24h.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                }
                else
                {
                    _btnMeridianDropDown.Hidden = true;
                    _tbleMeridianDropDown.EnclosingScrollView.Hidden = true;
                    _btn24h.WantsLayer = true;
                    _btn24h.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
                    _btn12h.WantsLayer = true;
                    _btn12h.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                }

                _btnHourDropDown.WantsLayer = true;
                _btnHourDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

                _tbleHourDropDown.WantsLayer = true;
                _tbleHourDropDown.Layer.BackgroundColor = NSColor.Blue.CGColor;
                _tbleHourDropDown.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0");

                // Each source is given its table, the view model and a key string. Its
                // DropdownTabsItemSource is bound to the matching Picker list, and the button's
                // title is bound to the matching Current value.
                var source = new DropDownTableViewSource(_tbleHourDropDown, currentViewModel, "TimeHour");
                this.CreateBinding(source).For(s => s.DropdownTabsItemSource).To<TimeViewModel>(vm => vm.PickerHour).Apply();
                this.CreateBinding(_btnHourDropDown).For(s => s.Title).To<TimeViewModel>(vm => vm.CurrentHour).Apply();
                // The source is assigned to the table only after its item binding is applied.
                _tbleHourDropDown.Source = source;

                _btnMinDropDown.WantsLayer = true;
                _btnMinDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

                _tbleMinDropDown.WantsLayer = true;
                _tbleMinDropDown.Layer.BackgroundColor = NSColor.Blue.CGColor;
                _tbleMinDropDown.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0");
                var minSource = new DropDownTableViewSource(_tbleMinDropDown, currentViewModel, "TimeMinute");
                this.CreateBinding(minSource).For(s => s.DropdownTabsItemSource).To<TimeViewModel>(vm => vm.PickerMinute).Apply();
                this.CreateBinding(_btnMinDropDown).For(s => s.Title).To<TimeViewModel>(vm => vm.CurrentMinute).Apply();
                _tbleMinDropDown.Source = minSource;


                _btnSecDropDown.WantsLayer = true;
                _btnSecDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

                _tbleSecDropDown.WantsLayer = true;
                _tbleSecDropDown.Layer.BackgroundColor = NSColor.Blue.CGColor;
                _tbleSecDropDown.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0");
                var secSource = new DropDownTableViewSource(_tbleSecDropDown, currentViewModel, "TimeSecond");
                this.CreateBinding(secSource).For(s => s.DropdownTabsItemSource).To<TimeViewModel>(vm => vm.PickerSecond).Apply();
                this.CreateBinding(_btnSecDropDown).For(s => s.Title).To<TimeViewModel>(vm => vm.CurrentSecond).Apply();
                _tbleSecDropDown.Source = secSource;

                _btnMeridianDropDown.WantsLayer = true;
                _btnMeridianDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;

                _tbleMeridianDropDown.WantsLayer = true;
                _tbleMeridianDropDown.Layer.BackgroundColor = NSColor.Blue.CGColor;
                _tbleMeridianDropDown.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0");
                var meridianSource = new DropDownTableViewSource(_tbleMeridianDropDown, currentViewModel, "TimeMeridian");
                this.CreateBinding(meridianSource).For(s => s.DropdownTabsItemSource).To<TimeViewModel>(vm => vm.PickerMeridian).Apply();
                this.CreateBinding(_btnMeridianDropDown).For(s => s.Title).To<TimeViewModel>(vm => vm.CurrentMeridian).Apply();
                _tbleMeridianDropDown.Source = meridianSource;

                progressIndicator.WantsLayer = true;
                progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;
                // Sets the heading and button texts from AppResources.
                updateLanguage();
                launchSetupTitleView.CreateView(ViewModel, false);
                Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);
                Mac_Utility.SetButtonTitleColor(_btn12h, AppKit.NSColor.White);
                Mac_Utility.SetButtonTitleColor(_btn24h, AppKit.NSColor.White);
                Mac_Utility.SetButtonTitleColor(_btnHourDropDown, AppKit.NSColor.White);
                Mac_Utility.SetButtonTitleColor(_btnMinDropDown, AppKit.NSColor.White);
                Mac_Utility.SetButtonTitleColor(_btnSecDropDown, AppKit.NSColor.White);
                Mac_Utility.SetButtonTitleColor(_btnMeridianDropDown, AppKit.NSColor.White);
                ((BaseViewModel)ViewModel).PropertyChanged += Handle_PropertyChanged;

            }
            catch (Exception ex)
            {
				// The logger is resolved from the MvvmCross container at the moment of failure. It
				// receives the type name, stack trace and full exception text joined into one
				// string.
				MvvmCross.Platform.Mvx.Resolve<ILoggerService>().Debug (this.GetType ().Name + ex.StackTrace + ex.ToString ());
            }
            

        }

        /// <summary>
        /// Runs on each view-model property change. For the four bound title properties it sets the
        /// matching drop-down button's title color to white again, the same call ViewDidLoad makes
        /// once. Other property names are ignored.
        /// </summary>
        void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null PropertyName would make Equals throw; that is caught and logged like any
            // other failure.
            try
            {
                if (e.PropertyName.Equals("CurrentHour"))
                {
                    Mac_Utility.SetButtonTitleColor(_btnHourDropDown, NSColor.White);
                }
                else if (e.PropertyName.Equals("CurrentMinute"))
                {
                    Mac_Utility.SetButtonTitleColor(_btnMinDropDown, NSColor.White);
                }
                else if (e.PropertyName.Equals("CurrentSecond"))
                {
                    Mac_Utility.SetButtonTitleColor(_btnSecDropDown, NSColor.White);
                }
                else if (e.PropertyName.Equals("CurrentMeridian"))
                {
                    Mac_Utility.SetButtonTitleColor(_btnMeridianDropDown, NSColor.White);  
                }
            }
            catch (Exception ex)
            {
                MvvmCross.Platform.Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
            

        }

        /// <summary>
        /// Public, so the texts can be refreshed again after ViewDidLoad, which calls it once.
        /// </summary>
        public void updateLanguage()
        {
            lblHeading.StringValue = AppResources.What_time_is_it;
            btnNext.Title = AppResources.Next;
            btnBack.Title = AppResources.Back;
        }

        /// <summary>
        /// Adds the NSDate's offset in seconds to the reference midnight it uses. For example, 90
        /// seconds gives that midnight plus one minute thirty seconds. The result's Kind is
        /// Unspecified.
        /// </summary>
        private DateTime Convert(NSDate date)
        {
            // NSDate has a base of 1/1/2001.
            return new DateTime(2001, 1, 1, 0, 0, 0).AddSeconds(date.SecondsSinceReferenceDate);
        }

        /// <summary>
        /// ToUniversalTime shifts Local or Unspecified values by the machine's offset before the
        /// difference from the UTC reference midnight is taken. Utc values are used as they are.
        /// </summary>
        private NSDate ConvertBack(DateTime date)
        {
            var seconds = (date.ToUniversalTime() - new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

            return NSDate.FromTimeIntervalSinceReferenceDate(seconds);

        }
    }
}
