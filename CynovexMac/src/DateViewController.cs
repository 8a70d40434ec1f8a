/*
 * Drives a Mac date-entry screen bound to DateViewModel through MvvmCross, where the user picks a
 * month, day and year from three drop-downs. Each drop-down is a button whose title is bound to
 * the view model's current value, plus a table whose scroll view is shown or hidden and whose
 * DropDownTableViewSource is bound to the matching picker list. ViewDidLoad wires all bindings,
 * colours and sources once the outlets are connected. The three click actions share one rule:
 * opening any drop-down first closes the other two, so at most one table is visible. A view-model
 * PropertyChanged handler keeps the drop-down button titles white.
 */
using System;
using Foundation;
using AppKit;
using Cynovex;
using Cynovex.Code.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using System.Linq;

namespace CynoVex.Mac
{
	[MvvmCross.Core.ViewModels.MvxViewForAttribute(typeof(DateViewModel))]
	[Register("DateViewController")]
	public class DateViewController : BaseViewController
	{
		#region Constructors

		// Called when created from unmanaged code
		public DateViewController(IntPtr handle) : base(handle)
		{
			Initialize();

		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DateViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public DateViewController() : base("DateView", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize() {
			
		}

		#endregion

		//strongly typed view accessor
		public new DateView View
		{
			get
			{
				// Hides the base View with a typed accessor; the cast throws InvalidCastException
				// if the loaded root view is not a DateView.
				return (DateView)base.View;
			}
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.WantsLayer = true;
			View.Layer.BackgroundColor = NSColor.White.CGColor;
			var viewModel = (DateViewModel)this.ViewModel;
			var set = this.CreateBindingSet<DateViewController, DateViewModel>();

			// Next is enabled only while IsNext is true, and its click runs GoCommand; Back runs
			// BackCommand.
			set.Bind(btnNext).For(button => button.Enabled).To(vm => vm.IsNext);
			set.Bind(btnNext).To("GoCommand");
			set.Bind(btnBack).To("BackCommand");

			set.Apply();

			////// drop down values and states

			_tbleMnthDropDown.EnclosingScrollView.Hidden = true;
			// All three tables start hidden, which the click handlers read as "closed", so the
			// first click on any button opens its list.
			_tbleDayDropDown.EnclosingScrollView.Hidden = true;
			_tbleYearDropDown.EnclosingScrollView.Hidden = true;

			_bgView.WantsLayer = true;
			_bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;

			_btnMnthDropDown.WantsLayer = true;
			// #747474 is the closed-state colour for the drop-down buttons; the click handlers
			// switch a button to #00A0CA while its table is shown.
			_btnMnthDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

			_tbleMnthDropDown.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0");

			_btnDayDropDown.WantsLayer = true;
			_btnDayDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

			_tbleDayDropDown.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0");

			_btnYearDropDown.WantsLayer = true;
			_btnYearDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

			_tbleYearDropDown.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0");

			// Each table source gets this table, the shared view model and a different string key;
			// its items come from the binding applied just after it.
			var monthTableSource = new DropDownTableViewSource(_tbleMnthDropDown, viewModel, "CurrentDayMonth");

			var bindingSetMnth = this.CreateBinding(monthTableSource);
			bindingSetMnth.For(s => s.DropdownTabsItemSource).To<DateViewModel>(vm => vm.PickerMonth);
			bindingSetMnth.Apply();

			var monthSet = this.CreateBinding(_btnMnthDropDown);
			// The button title follows CurrentMonth, so whatever the view model holds as the
			// selected month is shown on the button.
			monthSet.For(s => s.Title).To<DateViewModel>(vm => vm.CurrentMonth);
			monthSet.Apply();

			_tbleMnthDropDown.Source = monthTableSource;

			var dayTableSource = new DropDownTableViewSource(_tbleDayDropDown, viewModel, "CurrentDayDate");

			var bindingSetDay = this.CreateBinding(dayTableSource);
			bindingSetDay.For(s => s.DropdownTabsItemSource).To<DateViewModel>(vm => vm.PickerDay);
			bindingSetDay.Apply();

			var daySet = this.CreateBinding(_btnDayDropDown);
			daySet.For(s => s.Title).To<DateViewModel>(vm => vm.CurrentDay);
			daySet.Apply();

			_tbleDayDropDown.Source = dayTableSource;

			var yearTableSource = new DropDownTableViewSource(_tbleYearDropDown, viewModel, "CurrentDayYear");

			var bindingSetYear = this.CreateBinding(yearTableSource);

			bindingSetYear.For(s => s.DropdownTabsItemSource).To<DateViewModel>(vm => vm.PickerYear);
			bindingSetYear.Apply();

			var yearSet = this.CreateBinding(_btnYearDropDown);
			yearSet.For(s => s.Title).To<DateViewModel>(vm => vm.CurrentYear);
			yearSet.Apply();

			_tbleYearDropDown.Source = yearTableSource;
		
			////// !drop down values and states!

			progressIndicator.WantsLayer = true;
			progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;

			updateLanguage();
			launchSetupTitleView.CreateView(this.ViewModel, false);

			Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);

			((BaseViewModel)this.ViewModel).PropertyChanged += Handle_PropertyChanged;

			// The white title colour is set once here, after the title bindings are applied;
			// Handle_PropertyChanged sets it again for a button each time its bound value changes.
			Mac_Utility.SetButtonTitleColor(_btnMnthDropDown, NSColor.White);
			Mac_Utility.SetButtonTitleColor(_btnDayDropDown, NSColor.White);
			Mac_Utility.SetButtonTitleColor(_btnYearDropDown, NSColor.White);
		}

		/// <summary>
		/// Reapplies the white title colour to whichever drop-down button's bound property changed;
		/// names other than CurrentMonth, CurrentDay and CurrentYear are ignored.
		/// </summary>
		void Handle_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			try
			{
				if(e.PropertyName.Equals("CurrentMonth")){
					Mac_Utility.SetButtonTitleColor(_btnMnthDropDown, NSColor.White);
				}else if (e.PropertyName.Equals("CurrentDay")) {
					Mac_Utility.SetButtonTitleColor(_btnDayDropDown, NSColor.White);
				}else if (e.PropertyName.Equals("CurrentYear")) {
					Mac_Utility.SetButtonTitleColor(_btnYearDropDown, NSColor.White);
				}
			}catch(Exception ex){
				// Any exception, including the NullReferenceException thrown when PropertyName is
				// null, is only logged through the resolved ILoggerService and not rethrown.
				Mvx.Resolve<ILoggerService> ().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
			}
		}

		/// <summary>
		/// Sets the heading and the Next and Back button titles from AppResources; ViewDidLoad
		/// calls it before the title view is created.
		/// </summary>
		public void updateLanguage()
		{

			lblHeading.StringValue = Cynovex.AppResources.What_is_todays_date;

			btnNext.Title = Cynovex.AppResources.Next;
			btnBack.Title = Cynovex.AppResources.Back;
		}

		/// <summary>
		/// Maps an NSDate onto a DateTime by adding its seconds since the Cocoa reference date,
		/// 2001-01-01 00:00, so 86400 seconds gives 2001-01-02 00:00; no time-zone conversion is
		/// applied and the result has an unspecified kind.
		/// </summary>
		DateTime Convert(NSDate date)
		{
			DateTime reference = new DateTime(2001, 1, 1, 0, 0, 0);
			return reference.AddSeconds(date.SecondsSinceReferenceDate);
		}

		/// <summary>
		/// Inverse of Convert: 2001-01-01 12:00 is 43200 seconds past the reference date, so it
		/// yields an NSDate with that interval; the DateTime's kind is not taken into account.
		/// </summary>
		NSDate ConvertBack(DateTime date)
		{
			DateTime reference = new DateTime(2001, 1, 1, 0, 0, 0);
			return NSDate.FromTimeIntervalSinceReferenceDate((date - reference).TotalSeconds);
		}

		[Outlet]
		private NSView _bgView { get; set; }

		[Outlet]
		private NSButton _btnDayDropDown { get; set; }

		[Outlet]
		private NSButton _btnMnthDropDown { get; set; }

		[Outlet]
		private NSButton _btnYearDropDown { get; set; }

		[Outlet]
		private NSTableView _tbleDayDropDown { get; set; }

		[Outlet]
		private NSTableView _tbleMnthDropDown { get; set; }

		[Outlet]
		private NSTableView _tbleYearDropDown { get; set; }

		[Outlet]
		private NSButton btnBack { get; set; }

		[Outlet]
		private NSButton btnNext { get; set; }

		[Outlet]
		private LaunchSetupTitleView launchSetupTitleView { get; set; }

		[Outlet]
		private NSTextField lblHeading { get; set; }

		[Outlet]
		private NSView progressIndicator { get; set; }

		/// <summary>
		/// Toggles the day list: the month and year lists are closed and their buttons reset to the
		/// closed colour first, then the day list is opened if it was hidden or closed if it was
		/// shown.
		/// </summary>
		[Action("btnDateDropDownClicked:")]
		void btnDateDropDownClicked(Foundation.NSObject sender)
		{
			_btnMnthDropDown.WantsLayer = true;
			_btnMnthDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

			_btnYearDropDown.WantsLayer = true;
			_btnYearDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

			_tbleYearDropDown.EnclosingScrollView.Hidden = true;
			_tbleMnthDropDown.EnclosingScrollView.Hidden = true;

			// Example: with the month list open, clicking Day hides the month list, greys its
			// button, finds the day list hidden and shows it with a #00A0CA button; a second click
			// on Day closes it again.
			if (_tbleDayDropDown.EnclosingScrollView.Hidden)
			{
				_btnDayDropDown.WantsLayer = true;
				_btnDayDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
				_tbleDayDropDown.EnclosingScrollView.Hidden = false;
			}
			else
			{
				_btnDayDropDown.WantsLayer = true;
				_btnDayDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

				_tbleDayDropDown.EnclosingScrollView.Hidden = true;
			}
		}

		/// <summary>
		/// Same toggle as btnDateDropDownClicked with the roles swapped: the day and year lists are
		/// closed before the month list is flipped.
		/// </summary>
		[Action("btnMonthDropDownClicked:")]
		void btnMonthDropDownClicked(Foundation.NSObject sender)
		{
			_btnDayDropDown.WantsLayer = true;
			_btnDayDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

			_btnYearDropDown.WantsLayer = true;
			_btnYearDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

			_tbleYearDropDown.EnclosingScrollView.Hidden = true;
			_tbleDayDropDown.EnclosingScrollView.Hidden = true;

			if (_tbleMnthDropDown.EnclosingScrollView.Hidden)
			{
				_btnMnthDropDown.WantsLayer = true;
				_btnMnthDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
				_tbleMnthDropDown.EnclosingScrollView.Hidden = false;
			}
			else
			{
				_btnMnthDropDown.WantsLayer = true;
				_btnMnthDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

				_tbleMnthDropDown.EnclosingScrollView.Hidden = true;
			}
		}

		/// <summary>
		/// Same toggle for the year list, closing the month and day lists first.
		/// </summary>
		[Action("btnYearDropDownClicked:")]
		void btnYearDropDownClicked(Foundation.NSObject sender)
		{

			_btnMnthDropDown.WantsLayer = true;
			_btnMnthDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

			_btnDayDropDown.WantsLayer = true;
			_btnDayDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

			_tbleDayDropDown.EnclosingScrollView.Hidden = true;
			_tbleMnthDropDown.EnclosingScrollView.Hidden = true;

			if (_tbleYearDropDown.EnclosingScrollView.Hidden)
			{
				_btnYearDropDown.WantsLayer = true;
				_btnYearDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
				_tbleYearDropDown.EnclosingScrollView.Hidden = false;
			}
			else
			{
				_btnYearDropDown.WantsLayer = true;
				_btnYearDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

				_tbleYearDropDown.EnclosingScrollView.Hidden = true;
			}

		}

		/// <summary>
		/// Disposes each connected outlet and sets it to null; the null checks make a second call
		/// do nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{


			if (this.launchSetupTitleView != null)
			{
				this.launchSetupTitleView.Dispose();
				this.launchSetupTitleView = null;
			}

			if (this._bgView != null)
			{
				this._bgView.Dispose();
				this._bgView = null;
			}

			if (this._btnDayDropDown != null)
			{
				this._btnDayDropDown.Dispose();
				this._btnDayDropDown = null;
			}

			if (this._btnMnthDropDown != null)
			{
				this._btnMnthDropDown.Dispose();
				this._btnMnthDropDown = null;
			}

			if (this._btnYearDropDown != null)
			{
				this._btnYearDropDown.Dispose();
				this._btnYearDropDown = null;
			}

			if (this._tbleDayDropDown != null)
			{
				this._tbleDayDropDown.Dispose();
				this._tbleDayDropDown = null;
			}

			if (this._tbleMnthDropDown != null)
			{
				this._tbleMnthDropDown.Dispose();
				this._tbleMnthDropDown = null;
			}

			if (this._tbleYearDropDown != null)
			{
				this._tbleYearDropDown.Dispose();
				this._tbleYearDropDown = null;
			}

			if (this.btnBack != null)
			{
				this.btnBack.Dispose();
				this.btnBack = null;
			}

			if (this.btnNext != null)
			{
				this.btnNext.Dispose();
				this.btnNext = null;
			}


			if (this.lblHeading != null)
			{
				this.lblHeading.Dispose();
				this.lblHeading = null;
			}


			if (this.progressIndicator != null)
			{
				this.progressIndicator.Dispose();
				this.progressIndicator = null;
			}
		}
	}
}
