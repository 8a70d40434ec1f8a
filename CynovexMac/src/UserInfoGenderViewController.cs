/*
 * Drives the gender screen for UserInfoGenderViewModel. ViewDidLoad binds the back button, the
 * gender label and the title to the view model. It then fills the combo box from PickerGender and
 * selects the stored Gender index. The changedGender action writes the selected index back, so
 * Gender is a position in PickerGender and both must keep the same order.
 */
using System;

using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(UserInfoGenderViewModel))]
    [Register("UserInfoGenderViewController")]
    public class UserInfoGenderViewController : BaseViewController
    {
        public UserInfoGenderViewController(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public UserInfoGenderViewController(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        public UserInfoGenderViewController() : base("UserInfoGenderView", NSBundle.MainBundle)
        {
            this.Initialize();
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// The cast throws if the loaded root view is not a UserInfoGenderView.
        /// </summary>
        new public UserInfoGenderView View
        {
            get { return (UserInfoGenderView)base.View; }
        }

        [Outlet]
        NSButton btnBack { get; set; }

        [Outlet]
        NSComboBox comboGender { get; set; }

        [Outlet]
        NSTextField lblSex { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.View.WantsLayer = true;
            this.View.Layer.BackgroundColor = NSColor.White.CGColor;
            var set= this.CreateBindingSet<UserInfoGenderViewController, UserInfoGenderViewModel>();
            //Back Button
            set.Bind(btnBack).To(vm => vm.BackCommand);
            //Gender Label
            set.Bind(lblSex).For(v => v.StringValue).To(vm => vm.GenderTitle);
            //Title
            set.Bind(lblTitle).For(v => v.StringValue).To(vm => vm.ViewName);
            // None of the bindings declared above are active until Apply runs.
            set.Apply();

            // This cast relies on the view model being a UserInfoGenderViewModel, as declared by
            // MvxViewFor.
            UserInfoGenderViewModel vmModel = (UserInfoGenderViewModel)this.ViewModel;

            // Clearing the list first means the combo box holds exactly the PickerGender entries,
            // even if it already held items.
            comboGender.RemoveAll();
            foreach (string g in vmModel.PickerGender)
            {
                comboGender.Add(new NSString(g));
            }
            // For example, a Gender of 1 selects the second PickerGender entry.
            comboGender.SelectItem(vmModel.Gender);

            View.Layer.BackgroundColor = NSColor.White.CGColor;
        }

        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, and that -1 would be stored in Gender.
        /// </summary>
        [Action("changedGender:")]
        void changedGender(NSObject sender)
        {
            ((UserInfoGenderViewModel)this.ViewModel).Gender=(int)this.comboGender.SelectedIndex;
        }

        /// <summary>
        /// Each outlet is set to null after it is disposed, so a second call skips it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnBack != null)
            {
                btnBack.Dispose();
                btnBack = null;
            }

            if (comboGender != null)
            {
                comboGender.Dispose();
                comboGender = null;
            }

            if (lblSex != null)
            {
                lblSex.Dispose();
                lblSex = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }
        }
    }
}
