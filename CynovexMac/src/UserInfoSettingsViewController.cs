/*
 * Shows the user info settings in a table with a title, a back button and an info button, all
 * driven by a UserInfoSettingsViewModel. ViewDidLoad makes the view and the table layer-backed,
 * giving the table a white background. It registers the date-of-birth and picker cell nibs, then
 * gives the table a SettingsTableViewSource whose items are bound to the view model. The title
 * label and both buttons get default-property bindings to the view model's Title, BackCommand and
 * ShowInfoCommand.
 */
using System;

using Foundation;
using AppKit;
using MvvmCross.Core.ViewModels;
using Cynovex;
using Cynovex.Code.ViewModels;
using MvvmCross.Binding.BindingContext;

namespace CynoVex.Mac
{
	[MvxViewFor(typeof(UserInfoSettingsViewModel))]
	[Register("UserInfoSettingsViewController")]
	public class UserInfoSettingsViewController : BaseViewController
	{
		#region Constructors

		// Called when created from unmanaged code
		public UserInfoSettingsViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public UserInfoSettingsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public UserInfoSettingsViewController() : base("UserInfoSettingsView", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#endregion

		//strongly typed view accessor
		public new UserInfoSettingsView View
		{
			get
			{
				return (UserInfoSettingsView)base.View;
			}
		}

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            infoButton.Title = AppResources.Why_do_we_need_this_information;
            // WantsLayer must be set before Layer is read, because a view that is not layer-backed
            // has no layer to color.
            View.WantsLayer = true;
            settingsTableView.WantsLayer = true;
            settingsTableView.Layer.BackgroundColor = NSColor.White.CGColor;

            // The source requests these nibs by the same keys for items whose CellType is
            // DOBPicker or Picker.
            settingsTableView.RegisterNib(TitleWithDOBPickerCellView.Nib, TitleWithDOBPickerCellView.Key);
            settingsTableView.RegisterNib(TitleWithPickerCellView.Nib, TitleWithPickerCellView.Key);

            // No view model is passed, so the source's ViewModel field stays null. Its
            // SelectionChangedCommand is not bound here either, so the source's null-conditional
            // Execute calls do nothing.
            SettingsTableViewSource tableSource = new SettingsTableViewSource(settingsTableView);
            this.CreateBinding(tableSource).For(s => s.SettingsItemSource).To<UserInfoSettingsViewModel>(vm => vm.SettingsItemSource).Apply();
            settingsTableView.Source = tableSource;

            this.CreateBinding(titleLabel).To<UserInfoSettingsViewModel>(vm => vm.Title).Apply();
            this.CreateBinding(backButton).To<UserInfoSettingsViewModel>(vm => vm.BackCommand).Apply();
            this.CreateBinding(infoButton).To<UserInfoSettingsViewModel>(vm => vm.ShowInfoCommand).Apply();
        }

        [Outlet]
        NSButton backButton { get; set; }

        [Outlet]
        NSButton infoButton { get; set; }

        [Outlet]
        NSTableView settingsTableView { get; set; }

        [Outlet]
        NSTextField titleLabel { get; set; }

        /// <summary>
        /// Every outlet is disposed and then set to null, so repeated calls skip anything already
        /// released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (backButton != null)
            {
                this.backButton.Dispose();
                this.backButton = null;
            }

            if (settingsTableView != null)
            {
                this.settingsTableView.Dispose();
                this.settingsTableView = null;
            }

            if (titleLabel != null)
            {
                this.titleLabel.Dispose();
                this.titleLabel = null;
            }

            if (infoButton != null){
                this.infoButton.Dispose();
                this.infoButton = null;
            }
        }
	}
}
