/*
 * Shows the auto-scroll settings: one label gets its text from resources, the other labels and the
 * back button are bound to the view model, and two combo boxes are filled from its picker lists. A
 * pick in either combo writes the chosen index into the view model, whose PropertyChanged event
 * then calls SaveSettings, so each choice is stored at once. ViewDidLoad must run before the
 * combos act, as it fills them, hooks their handlers and subscribes to PropertyChanged.
 */
using System;
using System.ComponentModel;
using Foundation;
using AppKit;
using Cynovex;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using CynoVex;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Binding.Mac;

namespace CynoVex.Mac
{
	[MvxViewFor(typeof(AutoScrollViewModel))]
	[Register("AutoScrollViewController")]
	public class AutoScrollViewController : BaseViewController
	{
		/// <summary>
		/// The same object as ViewModel, kept by ViewDidLoad for the combo handlers; it is null
		/// until then.
		/// </summary>
		Cynovex.Code.ViewModels.HomeModels.WatchSettings.AutoScrollViewModel currentViewModel;
		public new AutoScrollViewModel ViewModel => (AutoScrollViewModel)base.ViewModel;
		public AutoScrollViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
       
        [Export("initWithCoder:")]
        public AutoScrollViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

		public AutoScrollViewController() : base("AutoScrollView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		}


		public new AutoScrollView View
		{
			get
			{
				return (AutoScrollView)base.View;
			}
		}

		public override void ViewDidLoad()
		{
            try
            {
                base.ViewDidLoad();

                View.WantsLayer = true;
                currentViewModel = ViewModel as AutoScrollViewModel;
                lblAutoScroll.StringValue = AppResources.auto_scroll;

                this.CreateBinding(lblTitle).To((AutoScrollViewModel vm) => vm.Title).Apply();
                this.CreateBinding(lblScrollEvery).To((AutoScrollViewModel vm) => vm.ScrollEveryTitle).Apply();
                this.CreateBinding(btnBack).To((AutoScrollViewModel vm) => vm.BackCommand).Apply();

                // Clears any items the nib placed in the combo so the list mirrors
                // AutoScrollSpeedPickerData exactly; each entry shows the item's ToString text in
                // the same order, so a combo index equals a picker index.
                comboScrollEvery.RemoveAll();
                foreach (var item in ViewModel.AutoScrollSpeedPickerData)
                {
                    comboScrollEvery.Add(new NSString(item.ToString()));
                }
                comboScrollEvery.Activated += comboScrollEvery_Activated;
                // A negative index means no stored choice, and the combo then stays unselected
                // instead of being given a negative index.
                if (ViewModel.AutoScrollSpeedIndex >= 0)
                {
                    comboScrollEvery.SelectItem(ViewModel.AutoScrollSpeedIndex);
                }
                comboAutoScrollEN.RemoveAll();
                foreach (var item in ViewModel.OnOffPickerData)
                {
                    comboAutoScrollEN.Add(new NSString(item.ToString()));
                }
                comboAutoScrollEN.Activated += comboAutoScrollEN_Activated;
                if (ViewModel.AutoScrollModeIndex >= 0)
                {
                    comboAutoScrollEN.SelectItem(ViewModel.AutoScrollModeIndex);
                }

                // Subscribed last, so if any earlier step throws, the catch logs it and automatic
                // saving is never hooked up.
                ViewModel.PropertyChanged += Handle_PropertyChanged;
            }
            catch (Exception e)
            {
                // Logs the view's type name, the stack trace and the full exception text as one
                // string at Debug level.
                Mvx.Resolve<ILoggerService>().Debug($"{GetType().Name}{e.StackTrace}{e.ToString()}");
            }
		}

        void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the two index properties trigger a save; changes to Title or any other property
			// do not.
			if (e.PropertyName.Equals("AutoScrollModeIndex") || e.PropertyName.Equals("AutoScrollSpeedIndex"))
			{
                ViewModel.SaveSettings();
			}
		}

        void comboScrollEvery_Activated(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndex is an nint; when nothing is picked it is -1, which reaches the
                // view model unchanged.
                currentViewModel.AutoScrollSpeedIndex = (int)comboScrollEvery.SelectedIndex;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug($"{GetType().Name}{ex.StackTrace}{ex.ToString()}");
            }
        }
  
        void comboAutoScrollEN_Activated(object sender, EventArgs e)
        {
            currentViewModel.AutoScrollModeIndex = (int)comboAutoScrollEN.SelectedIndex;
        }

		[Outlet]
		CustomBackView btnBack { get; set; }

		[Outlet]
		AppKit.NSComboBox comboAutoScrollEN { get; set; }

		[Outlet]
		AppKit.NSComboBox comboScrollEvery { get; set; }

		[Outlet]
		AppKit.NSTextField lblAutoScroll { get; set; }

		[Outlet]
		AppKit.NSTextField lblScrollEvery { get; set; }

		[Outlet]
		AppKit.NSTextField lblTitle { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (comboAutoScrollEN != null)
			{
				comboAutoScrollEN.Dispose();
				comboAutoScrollEN = null;
			}

			if (comboScrollEvery != null)
			{
				comboScrollEvery.Dispose();
				comboScrollEvery = null;
			}

			if (lblAutoScroll != null)
			{
				lblAutoScroll.Dispose();
				lblAutoScroll = null;
			}

			if (lblScrollEvery != null)
			{
				lblScrollEvery.Dispose();
				lblScrollEvery = null;
			}

			if (lblTitle != null)
			{
				lblTitle.Dispose();
				lblTitle = null;
			}

			if (btnBack != null)
			{
				btnBack.Dispose();
				btnBack = null;
			}
		}
	}
}
