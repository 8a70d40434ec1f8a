/*
 * Shows a table of watch settings for WatchSettingsDynamicViewModel. ViewDidLoad registers four
 * cell nibs under their keys and wraps the table in a SettingsTableViewSource built with the view
 * model. It binds that source's items and selection command, and binds the back button and title.
 * The source is attached to the table only after all of this, so the table never asks for cells
 * before it has items and registered nibs.
 */
using System;

using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(WatchSettingsDynamicViewModel))]
    [Register("WatchSettingsDynamicViewController")]
    public class WatchSettingsDynamicViewController : BaseViewController
    {
        public WatchSettingsDynamicViewController(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public WatchSettingsDynamicViewController(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        public WatchSettingsDynamicViewController() : base("WatchSettingsDynamicView", NSBundle.MainBundle)
        {
            this.Initialize();
        }

        private void Initialize()
        {
        }

        new public WatchSettingsDynamicView View
        {
            get { return (WatchSettingsDynamicView)base.View; }
        }

        [Outlet]
        NSButton btnBack { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        [Outlet]
        NSTableView settingsTableView { get; set; }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The nibs must be registered under their keys before the source is attached, since
            // cells are looked up by these keys.
            settingsTableView.RegisterNib(TitleWithArrowCellView.Nib, TitleWithArrowCellView.Key);
            settingsTableView.RegisterNib(TitleWithTextCellView.Nib, TitleWithTextCellView.Key);
            settingsTableView.RegisterNib(SettingsHeaderCellView.Nib, SettingsHeaderCellView.Key);
            settingsTableView.RegisterNib(TitleWithPickerCellView.Nib, TitleWithPickerCellView.Key);

            SettingsTableViewSource dataSource = new SettingsTableViewSource(this.settingsTableView, (BaseViewModel)ViewModel);
            // Binding SettingsItemSource lets the view model's item list reach the source, which
            // fills the rows.
            this.CreateBinding<SettingsTableViewSource>(dataSource).For(s => s.SettingsItemSource).To<WatchSettingsDynamicViewModel>(vm => vm.SettingsItemSource).Apply();

            // Row selection is sent to the view model's TableSelectionCommand.
            this.CreateBinding<SettingsTableViewSource>(dataSource).For(s => s.SelectionChangedCommand).To<WatchSettingsDynamicViewModel>(vm => vm.TableSelectionCommand).Apply();

            var bindingSet = this.CreateBindingSet<WatchSettingsDynamicViewController, WatchSettingsDynamicViewModel>();
            bindingSet.Bind(btnBack).To(vm => vm.BackCommand);
            // Hidden is bound through the "Inverse" converter, so an IsBackVisible of true gives
            // Hidden false. This binding is applied on its own, not through bindingSet.
            this.CreateBinding<NSButton>(btnBack).For(button => button.Hidden).To<WatchSettingsDynamicViewModel>(vm => vm.IsBackVisible).WithConversion("Inverse", null).Apply();
            bindingSet.Bind(lblTitle).For(v => v.StringValue).To(vm => vm.ViewName);
            bindingSet.Apply();
            // Attaching the source last means the table's first load sees the bound items.
            settingsTableView.Source = dataSource;
        }

        /// <summary>
        /// Each outlet is disposed and set to null, so a repeated call skips those already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (settingsTableView != null)
            {
                settingsTableView.Dispose();
                settingsTableView = null;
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
