/*
 * Runs a language-picking setup screen. On load it colors its layer-backed views, fills the
 * heading and buttons with resource text, and binds Next and Back to the view model's commands and
 * titles. It also feeds the view model's Languages into a drop-down table and binds the drop-down
 * button's title to CurrentLanguage. The table's scroll view starts hidden and the drop-down
 * button toggles it. A CurrentLanguage change restyles that button and reloads the title view's
 * titles, and failures during load or in the handler are logged instead of thrown.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Cynovex;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;
using System.Linq.Expressions;
using System.ComponentModel;

namespace CynoVex.Mac
{
    [MvvmCross.Core.ViewModels.MvxViewFor(typeof(Cynovex.Code.ViewModels.LanguageViewModel))]
    [Register("LanguageViewController")]
    public class LanguageViewController : BaseViewController
    {
        /// <summary>
        /// Set in ViewDidLoad by casting ViewModel, so it is null whenever the view model is not a
        /// LanguageViewModel.
        /// </summary>
        LanguageViewModel currentViewModel;
        public LanguageViewController(IntPtr handle) : base(handle)
        {
            // Initialize has an empty body, so each constructor only does what its base
            // constructor does.
            Initialize();
        }

        [Export("initWithCoder:")]
        public LanguageViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "LanguageView" nib from the main bundle.
        /// </summary>
        public LanguageViewController() : base("LanguageView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Hides the base View with a typed one; the cast throws if the loaded root view is not a
        /// LanguageView.
        /// </summary>
        public new LanguageView View
        {
            get
            {
                return (LanguageView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            // Everything sits in one try, so the first exception skips all remaining setup and is
            // only logged.
            try
            {
                base.ViewDidLoad();

                // An NSView has no Layer until WantsLayer is true, so each view is made
                // layer-backed before its layer color is set.
                View.WantsLayer = true;
                View.Layer.BackgroundColor = NSColor.White.CGColor;

                currentViewModel = this.ViewModel as LanguageViewModel;
                //Set language
                lblHeading.StringValue = AppResources.Pick_a_Language;
                // These resource strings are the first text shown; the Title, BackButtonTitle and
                // NextButtonTitle bindings applied below replace them with view-model values.
                btnNext.Title = AppResources.Next;
                btnBack.Title = AppResources.Back;
                _btnDropDown.WantsLayer = true;
                _btnDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00A0CA").CGColor;
                this._bgView.WantsLayer = true;
                this._bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;

                launchSetupTitleView.WantsLayer = true;
                launchSetupTitleView.CreateView(this.ViewModel, false);
                Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);
				_tbleDropDown.WantsLayer = true;
				_tbleDropDown.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;
				progressIndicator.WantsLayer = true;
				progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;
				// The drop-down list starts hidden; btnDropDownClicked flips this flag.
				_tbleDropDown.EnclosingScrollView.Hidden = true;
				_tbleDropDown.BackgroundColor = NSColor.Clear;
				var set = this.CreateBindingSet<LanguageViewController, Cynovex.Code.ViewModels.LanguageViewModel>();
                set.Bind(btnNext).To(vm => vm.GoCommand);
                set.Bind(btnBack).To(vm => vm.BackCommand);
                set.Apply();

				this.CreateBinding(lblHeading).To((LanguageViewModel vm) => vm.Title).Apply();
				this.CreateBinding(btnBack).For(x => x.Title).To((LanguageViewModel vm) => vm.BackButtonTitle).Apply();
				this.CreateBinding(btnNext).For(x => x.Title).To((LanguageViewModel vm) => vm.NextButtonTitle).Apply();
				// The source gets the table, the view model and the "Language" key, and the
				// binding below pushes Languages into its DropdownTabsItemSource.
				DropDownTableViewSource source = new DropDownTableViewSource(this._tbleDropDown, currentViewModel, "Language");
				this.CreateBinding(source).For(s => s.DropdownTabsItemSource).To((LanguageViewModel vm) => vm.Languages).Apply();
                this.CreateBinding(this._btnDropDown).For(s => s.Title).To((LanguageViewModel vm) => vm.CurrentLanguage).Apply();
                // The table is given its source only after the item binding has been applied.
                _tbleDropDown.Source = source;
				Mac_Utility.SetButtonTitleColor(_btnDropDown, NSColor.White);
                // Uses currentViewModel directly, so a failed cast above throws here and ends
                // setup in the catch.
                currentViewModel.PropertyChanged += Handle_PropertyChanged;
                Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);
            }
            catch(Exception ex)
            {
                // Type name, stack trace and exception text are joined with no separator.
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name +  ex.StackTrace + ex.ToString());
            }

        }

		private void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try
			{
                // Exact, case-sensitive name match; a null PropertyName makes Equals throw, which
                // the catch logs.
                if (e.PropertyName.Equals("CurrentLanguage"))
                {
                    Mac_Utility.SetButtonTitleColor(_btnDropDown, NSColor.White);
                    launchSetupTitleView.LoadTitles();
                }
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
			}
		}

		#region Custom actions

		[Action("btnDropDownClicked:")]
		void btnDropDownClicked(Foundation.NSObject sender)
		{
			// Toggles the drop-down: a hidden list is shown and a shown list is hidden.
			if (_tbleDropDown.EnclosingScrollView.Hidden)
			{
				_tbleDropDown.EnclosingScrollView.Hidden = false;
			}
			else
			{
				_tbleDropDown.EnclosingScrollView.Hidden = true;
			}
		}
		#endregion

		#region Outlets

		[Outlet]
		NSView _bgView { get; set; }

		[Outlet]
		NSButton _btnDropDown { get; set; }

		[Outlet]
		NSTableView _tbleDropDown { get; set; }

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
		/// Disposes each non-null outlet and sets it to null, so a repeat call does nothing.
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

			if (_btnDropDown != null)
			{
				_btnDropDown.Dispose();
				_btnDropDown = null;
			}

			if (_tbleDropDown != null)
			{
				_tbleDropDown.Dispose();
				_tbleDropDown = null;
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

		#endregion
	}

   
}
