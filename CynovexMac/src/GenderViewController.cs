/*
 * Runs the gender step of setup. ViewDidLoad binds the Next, Back and info buttons to view-model
 * commands, styles the layers and highlights one of two buttons based on the stored Gender. The
 * male and female action handlers write the clicked button's Tag into GenderViewModel.Gender and
 * swap the highlight colours, keeping the view model and the highlighted button in step.
 * updateLanguage fills the heading and button titles from localized resources.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.ViewModels;
using MvvmCross.Core.ViewModels;

namespace CynoVex.Mac
{
    [MvvmCross.Core.ViewModels.MvxViewFor(typeof(GenderViewModel))]
    [Register("GenderViewController")]
    public partial class GenderViewController : BaseViewController
    {
        public GenderViewController(IntPtr handle) : base(handle)
        {
			Initialize();
        }

        [Export("initWithCoder:")]
        public GenderViewController(NSCoder coder) : base(coder)
        {
			Initialize();
        }

        /// <summary>
        /// Loads the interface from the GenderView nib in the main bundle.
        /// </summary>
        public GenderViewController() : base("GenderView", NSBundle.MainBundle)
        {
			Initialize();
        }

		void Initialize()
        {
                                              
        }

        public new GenderView View
        {
            get { return (GenderView)base.View; }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            View.WantsLayer = true;
            View.Layer.BackgroundColor = NSColor.White.CGColor;

            var set = this.CreateBindingSet<GenderViewController, GenderViewModel>();
            // Next and Back are bound by string command names, while the info button uses a typed
            // lambda that is checked at compile time.
            set.Bind(btnNext).To("GoCommand");
            set.Bind(btnBack).To("BackCommand");
            set.Bind(infoButton).To(vm => vm.ShowInfoCommand);

            set.Apply();


            // The info button's title is set here instead of in updateLanguage.
            infoButton.Title = Cynovex.AppResources.Why_do_we_need_this_information;
            _bgView.WantsLayer = true;
            _bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;
            // Direct cast, so a view model of another type throws here instead of yielding null.
            var viewModel = (GenderViewModel)ViewModel;
            // A Gender of 0 counts as nothing chosen, so the male button's Tag is stored and
            // highlighted; any other stored value is replaced with the female button's Tag.
            if (viewModel.Gender == 0)
            {
                // Tag is an nint set in the nib and cast to int, so the nib's tags define the
                // gender codes the view model receives.
                viewModel.Gender = (int)_btnMale.Tag;
                _btnMale.WantsLayer = true;
                _btnMale.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
                _btnFemale.WantsLayer = true;
                _btnFemale.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            }
            else
            {
                viewModel.Gender = (int)_btnFemale.Tag;
                _btnMale.WantsLayer = true;
                _btnMale.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                _btnFemale.WantsLayer = true;
                _btnFemale.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
                
            }
          
            progressIndicator.WantsLayer = true;
            progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;           
			updateLanguage();
            Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);
			Mac_Utility.SetButtonTitleColor(_btnMale, NSColor.White);
			Mac_Utility.SetButtonTitleColor(_btnFemale, NSColor.White);
            launchSetupTitleView.CreateView(ViewModel, false);
        }

        /// <summary>
        /// Nib action for the female button: stores its Tag, gives it the #0ba0c9 highlight and
        /// sets the male button to #747474.
        /// </summary>
        [Action("btnFemaleSelected:")]
        void btnFemaleSelected(NSObject sender)
        {
			var vm = (GenderViewModel)ViewModel;
            vm.Gender = (int)_btnFemale.Tag;
            _btnFemale.WantsLayer = true;
			_btnFemale.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
			_btnMale.WantsLayer = true;
			_btnMale.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

        }

        /// <summary>
        /// Same as btnFemaleSelected with the two buttons' roles swapped.
        /// </summary>
        [Action("btnMaleSelected:")]
        void btnMaleSelected(NSObject sender)
        {
			var vm = (GenderViewModel)ViewModel;
			vm.Gender = (int)_btnMale.Tag;
			_btnMale.WantsLayer = true;
			_btnMale.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
			_btnFemale.WantsLayer = true;
			_btnFemale.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
		}
		/// <summary>
		/// Sets only the heading and button titles.
		/// </summary>
		public void updateLanguage()
		{
			lblHeading.StringValue=Cynovex.AppResources.What_is_your_gender;
            btnNext.Title = Cynovex.AppResources.Next;
            btnBack.Title=Cynovex.AppResources.Back;
			_btnMale.Title=Cynovex.AppResources.Male;
			_btnFemale.Title=Cynovex.AppResources.Female;
		}
    }
}
