/*
 * Drives the birthdate step of a setup flow. After the view loads, it styles the controls, binds
 * the Next, Back and info buttons to view-model commands, and wires three dropdowns for month, day
 * and year. Each dropdown pairs a button with a table. The button's title is bound to the view
 * model's current value, and the table's source is bound to the view model's list of choices. The
 * three click actions keep at most one table visible, using each table's scroll view Hidden flag
 * as its open or closed state. A PropertyChanged handler re-applies the white title styling
 * whenever a bound dropdown title changes.
 */
using System;
using Cynovex.Code.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Cynovex;
using Foundation;
using AppKit;
using CoreGraphics;
using System.ComponentModel;

namespace CynoVex.Mac
{
	/// <summary>
	/// MvvmCross presents this controller for BirthdateViewModel. It is registered under its class
	/// name so native code and the nib can create it.
	/// </summary>
	[MvvmCross.Core.ViewModels.MvxViewFor(typeof(BirthdateViewModel))]
	[Register ("BirthdateViewController")]
	public class BirthdateViewController : BaseViewController
	{
		public BirthdateViewController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public BirthdateViewController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Instances created in code load the "BirthdateView" nib from the main bundle. The other
		/// two constructors serve native-handle and nib-decoding creation, and all three run
		/// Initialize.
		/// </summary>
		public BirthdateViewController () : base("BirthdateView",NSBundle.MainBundle)
		{
			Initialize ();
		}
		/// <summary>
		/// Typed copy of ViewModel, set in ViewDidLoad and handed to each dropdown source. It is
		/// null until the view has loaded.
		/// </summary>
		BirthdateViewModel model;

		#region View lifecycle
		void Initialize()
		{
		}

		/// <summary>
		/// Hides the base View behind a typed cast, so an InvalidCastException is thrown if the
		/// loaded root view is not a BirthdateView.
		/// </summary>
		public new BirthdateView View {
			get {
				return (BirthdateView)base.View; 
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// A view needs a layer before Layer.BackgroundColor can be set, and the same pattern
			// is repeated for each button below.
			View.WantsLayer = true;
			View.Layer.BackgroundColor = NSColor.White.CGColor;
			model = (BirthdateViewModel)ViewModel;
			// All three lists start closed. The click actions read these Hidden flags as the only
			// record of which list is open.
			_tbleMnthDropDown.EnclosingScrollView.Hidden = true;
			_tbleDayDropDown.EnclosingScrollView.Hidden = true;
			_tbleYearDropDown.EnclosingScrollView.Hidden = true;

			_btnMnthDropDown.WantsLayer = true;
			_btnMnthDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			_tbleMnthDropDown.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0");
		
			_btnDayDropDown.WantsLayer = true;
			_btnDayDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			_tbleDayDropDown.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0");

			_btnYearDropDown.WantsLayer = true;
			_btnYearDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			_tbleYearDropDown.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0");

			_bgView.WantsLayer = true;
			_bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;

			launchSetupTitleView.CreateView (ViewModel,false);

			var set = this.CreateBindingSet<BirthdateViewController, BirthdateViewModel> ();
			set.Bind (this.btnNext).To (vm => vm.GoCommand);
			set.Bind (this.btnNext).For (v => v.Enabled).To (vm => vm.IsNext);
			set.Bind (this.btnBack).To (vm => vm.BackCommand);
			set.Bind (this.infoButton).To (vm=>vm.ShowInfoCommand);

			// None of the bindings in the set take effect until Apply runs. From then on, Next is
			// enabled only while IsNext is true.
			set.Apply ();
			infoButton.Title = AppResources.Why_do_we_need_this_information;

			#region Binding Drop Down
			//Month
			var dateDataSource = new DropDownTableViewSource(_tbleMnthDropDown, model, "BirthDayMonth");
			// The source's item list follows PickerMonth and the button title follows
			// CurrentMonth. The source also receives the view model and the key "BirthDayMonth".
			// The day and year blocks below repeat this pattern with their own lists, current
			// values and keys.
			this.CreateBinding (dateDataSource)
				.For (s => s.DropdownTabsItemSource)
				.To<BirthdateViewModel> (vm => vm.PickerMonth)
				.Apply ();
			this.CreateBinding (this._btnMnthDropDown)
				.For (s => s.Title)
				.To<BirthdateViewModel> (vm => vm.CurrentMonth)
				.Apply ();
			// The source is attached to the table only after its binding has been applied and has
			// pushed in the current list.
			_tbleMnthDropDown.Source = dateDataSource;

			//Day
			dateDataSource = new DropDownTableViewSource(_tbleDayDropDown, model, "BirthDayDate");
			this.CreateBinding (dateDataSource)
				.For (s => s.DropdownTabsItemSource)
				.To<BirthdateViewModel> (vm => vm.PickerDay)
				.Apply ();
			this.CreateBinding (this._btnDayDropDown)
				.For (s => s.Title)
				.To<BirthdateViewModel> (vm => vm.CurrentDay)
				.Apply ();
			_tbleDayDropDown.Source = dateDataSource;

			//Year
			dateDataSource = new DropDownTableViewSource(_tbleYearDropDown, model, "BirthDayYear");
			this.CreateBinding (dateDataSource)
				.For (s => s.DropdownTabsItemSource)
				.To<BirthdateViewModel> (vm => vm.PickerYear)
				.Apply ();
			this.CreateBinding (this._btnYearDropDown)
				.For (s => s.Title)
				.To<BirthdateViewModel> (vm => vm.CurrentYear)
				.Apply ();
			_tbleYearDropDown.Source = dateDataSource;
			// Fills the heading and the navigation button titles from localized resources. It
			// leaves the bound dropdown titles untouched.
			updateLanguage ();
			#endregion
			progressIndicator.WantsLayer = true;
			progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;
			// These calls run after the Title bindings have set the initial text, so the styling
			// is applied to the bound titles.
			Mac_Utility.SetButtonTitleColor (_btnMnthDropDown, NSColor.White);
			Mac_Utility.SetButtonTitleColor (_btnDayDropDown, NSColor.White);
			Mac_Utility.SetButtonTitleColor (_btnYearDropDown, NSColor.White);
			Mac_Utility.SetButtonTitleColor (btnNext, NSColor.White);

			((BaseViewModel)ViewModel).PropertyChanged += Handle_PropertyChanged;
		}

		/// <summary>
		/// Each change to CurrentMonth, CurrentDay or CurrentYear re-applies the white title
		/// styling to the matching button, and other property names are ignored. A null
		/// PropertyName throws inside Equals; that exception, or any failure in the styling, is
		/// caught and logged instead of propagated.
		/// </summary>
		void Handle_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			try
			{
				if (e.PropertyName.Equals ("CurrentMonth")) {
					Mac_Utility.SetButtonTitleColor (_btnMnthDropDown, NSColor.White);
				} else if (e.PropertyName.Equals ("CurrentDay")) {
					Mac_Utility.SetButtonTitleColor (_btnDayDropDown, NSColor.White);
				} else if (e.PropertyName.Equals ("CurrentYear")) {
					Mac_Utility.SetButtonTitleColor (_btnYearDropDown, NSColor.White);
				} 
			}
			catch(Exception ex)
			{
				// The log text is the type name followed directly by the stack trace and then the
				// full exception text.
				MvvmCross.Platform.Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString ());
			}
		}

		#endregion
		public void updateLanguage()
		{
			lblHeading.StringValue= Cynovex.AppResources.When_is_your_birthday;
			btnNext.Title = Cynovex.AppResources.Next;
			btnBack.Title = Cynovex.AppResources.Back;
		}

		/// <summary>
		/// Adds the NSDate's seconds since its reference date, 2001-01-01 at midnight, to that same
		/// DateTime. For example, 86400 seconds gives 2001-01-02 00:00. The result's Kind is
		/// Unspecified, so no time-zone shift is applied.
		/// </summary>
		DateTime Convert(NSDate date)
		{
			return new DateTime (2001, 1, 1, 0, 0, 0).AddSeconds (date.SecondsSinceReferenceDate);
		}

		/// <summary>
		/// Inverse of Convert: the seconds between the date and 2001-01-01 at midnight become the
		/// NSDate interval. For example, 2001-01-01 12:00 gives 43200, and dates before the
		/// reference give negative intervals.
		/// </summary>
		NSDate ConvertBack(DateTime date)
		{
			return NSDate.FromTimeIntervalSinceReferenceDate ((date - new DateTime (2001, 1, 1, 0, 0, 0)).TotalSeconds);
		}

		#region Designer Outlets
		/// <summary>
		/// Outlets are connected from the nib, and ViewDidLoad dereferences each one without a null
		/// check.
		/// </summary>
		[Outlet]
		AppKit.NSView _bgView { get; set; }

		[Outlet]
		AppKit.NSButton _btnDayDropDown { get; set; }

		[Outlet]
		AppKit.NSButton _btnMnthDropDown { get; set; }

		[Outlet]
		AppKit.NSButton _btnYearDropDown { get; set; }

		[Outlet]
		AppKit.NSTableView _tbleDayDropDown { get; set; }

		[Outlet]
		AppKit.NSTableView _tbleMnthDropDown { get; set; }

		[Outlet]
		AppKit.NSTableView _tbleYearDropDown { get; set; }

		[Outlet]
		AppKit.NSButton btnBack { get; set; }

		[Outlet]
		AppKit.NSButton btnNext { get; set; }

		[Outlet]
		AppKit.NSButton infoButton { get; set; }

		[Outlet]
		LaunchSetupTitleView launchSetupTitleView { get; set; }

		[Outlet]
		AppKit.NSTextField lblHeading { get; set; }

		[Outlet]
		AppKit.NSView progressIndicator { get; set; }
		#endregion

		/// <summary>
		/// Toggles the day list. The month and year lists are closed and their buttons reset to the
		/// idle color first, so at most one list shows. If the day list is closed, it opens and its
		/// button takes the highlight color; if it is open, it closes and the button returns to the
		/// idle color.
		/// </summary>
		[Action ("btnDateDropDownClicked:")]
		void btnDateDropDownClicked (Foundation.NSObject sender)
		{
			_btnMnthDropDown.WantsLayer = true;
			_btnMnthDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			_btnYearDropDown.WantsLayer = true;
			_btnYearDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			_tbleYearDropDown.EnclosingScrollView.Hidden = true;
			_tbleMnthDropDown.EnclosingScrollView.Hidden = true;

			if (_tbleDayDropDown.EnclosingScrollView.Hidden) {
				_btnDayDropDown.WantsLayer = true;
				_btnDayDropDown.Layer.BackgroundColor =  Mac_Utility.GetColorFromHex("#00A0CA").CGColor;

				_tbleDayDropDown.EnclosingScrollView.Hidden = false;
			} else {
				_btnDayDropDown.WantsLayer = true;
				_btnDayDropDown.Layer.BackgroundColor =  Mac_Utility.GetColorFromHex("#747474").CGColor;

				_tbleDayDropDown.EnclosingScrollView.Hidden = true;
			}
		}
		/// <summary>
		/// Performs the same toggle as the day action, applied to the month list, with the day and
		/// year lists closed first.
		/// </summary>
		[Action ("btnMonthDropDownClicked:")]
		void btnMonthDropDownClicked(Foundation.NSObject sender)
		{
			_btnDayDropDown.WantsLayer = true;
			_btnDayDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			_btnYearDropDown.WantsLayer = true;
			_btnYearDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			_tbleYearDropDown.EnclosingScrollView.Hidden = true;
			_tbleDayDropDown.EnclosingScrollView.Hidden = true;
			if (_tbleMnthDropDown.EnclosingScrollView.Hidden) {
				_btnMnthDropDown.WantsLayer = true;
				_btnMnthDropDown.Layer.BackgroundColor =  Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
				_tbleMnthDropDown.EnclosingScrollView.Hidden = false;
			} else {
				_btnMnthDropDown.WantsLayer = true;
				_btnMnthDropDown.Layer.BackgroundColor =  Mac_Utility.GetColorFromHex("#747474").CGColor;
				_tbleMnthDropDown.EnclosingScrollView.Hidden = true;
			}
		}

		/// <summary>
		/// Performs the same toggle, applied to the year list, with the month and day lists closed
		/// first.
		/// </summary>
		[Action ("btnYearDropDownClicked:")]
		void btnYearDropDownClicked(Foundation.NSObject sender)
		{
			_btnMnthDropDown.WantsLayer = true;
			_btnMnthDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			_btnDayDropDown.WantsLayer = true;
			_btnDayDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			_tbleDayDropDown.EnclosingScrollView.Hidden = true;
			_tbleMnthDropDown.EnclosingScrollView.Hidden = true;
			if (_tbleYearDropDown.EnclosingScrollView.Hidden) {
				_btnYearDropDown.WantsLayer = true;
				_btnYearDropDown.Layer.BackgroundColor =  Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
				_tbleYearDropDown.EnclosingScrollView.Hidden = false;
			} else {
				_btnYearDropDown.WantsLayer = true;
				_btnYearDropDown.Layer.BackgroundColor =  Mac_Utility.GetColorFromHex("#747474").CGColor;
				_tbleYearDropDown.EnclosingScrollView.Hidden = true;
			}
		}

		/// <summary>
		/// Disposes each connected outlet and sets its reference to null, so a repeated call finds
		/// only nulls and does nothing.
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

			if (_btnDayDropDown != null) {
				_btnDayDropDown.Dispose ();
				_btnDayDropDown = null;
			}

			if (_btnMnthDropDown != null) {
				_btnMnthDropDown.Dispose ();
				_btnMnthDropDown = null;
			}

			if (_btnYearDropDown != null) {
				_btnYearDropDown.Dispose ();
				_btnYearDropDown = null;
			}

			if (_tbleDayDropDown != null) {
				_tbleDayDropDown.Dispose ();
				_tbleDayDropDown = null;
			}

			if (_tbleMnthDropDown != null) {
				_tbleMnthDropDown.Dispose ();
				_tbleMnthDropDown = null;
			}

			if (_tbleYearDropDown != null) {
				_tbleYearDropDown.Dispose ();
				_tbleYearDropDown = null;
			}

			if (btnBack != null) {
				btnBack.Dispose ();
				btnBack = null;
			}

			if (btnNext != null) {
				btnNext.Dispose ();
				btnNext = null;
			}

			if (infoButton != null) {
				infoButton.Dispose ();
				infoButton = null;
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
