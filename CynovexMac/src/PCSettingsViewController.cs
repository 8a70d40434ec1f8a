/*
 * Shows the PC settings list in a table and saves the view model's settings when the view goes
 * away. ViewDidLoad registers the cell nibs and creates a SettingsTableViewSource over the table
 * outlet. It binds that source's item collection and selection command to the PCSettingsViewModel,
 * and only then installs it as the table's source. ViewDidDisappear runs the view model's
 * SaveCommand before the base handler.
 */
using System;

using Foundation;
using AppKit;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using Cynovex;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{

	[MvxViewFor(typeof(PCSettingsViewModel))]
	[Register("PCSettingsViewController")]
	public class PCSettingsViewController : BaseViewController
	{
		#region Constructors

		// Called when created from unmanaged code
		public PCSettingsViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public PCSettingsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public PCSettingsViewController() : base("PCSettingsView", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#endregion

		//strongly typed view accessor
		public new PCSettingsView View
		{
			get
			{
				return (PCSettingsView)base.View;
			}
		}

		public override void ViewDidLoad(){
			base.ViewDidLoad();

			// Each cell kind the source asks for by key must have its nib registered here, so that
			// MakeView can build it.
			settingsTableView.RegisterNib(TitleWithArrowCellView.Nib, TitleWithArrowCellView.Key);
			settingsTableView.RegisterNib(TitleWithSwitchCellView.Nib, TitleWithSwitchCellView.Key);
			settingsTableView.RegisterNib(TitleWithPickerCellView.Nib, TitleWithPickerCellView.Key);
			settingsTableView.RegisterNib(TitleWithTextCellView.Nib, TitleWithTextCellView.Key);

            // The source is built after the outlets are loaded, since its constructor and its
            // SettingsItemSource setter both use the table.
            SettingsTableViewSource tableSource = new SettingsTableViewSource(settingsTableView);
            this.CreateBinding(tableSource).For(s => s.SettingsItemSource).To<PCSettingsViewModel>(vm => vm.SettingsItemSource).Apply();

            this.CreateBinding(tableSource).For(s => s.SelectionChangedCommand).To<PCSettingsViewModel>(vm => vm.TableSelectionCommand).Apply();

			settingsTableView.Source = tableSource;
			title.StringValue = AppResources.PC_Settings;
		}

		/// <summary>
		/// The cast requires the bound view model to be a PCSettingsViewModel, and saving runs on
		/// every disappearance, not only on an explicit exit.
		/// </summary>
		public override void ViewDidDisappear(){
			((PCSettingsViewModel)ViewModel).SaveCommand.Execute();
			base.ViewDidDisappear();
		}

		[Outlet]
		NSTableView settingsTableView { get; set; }

		[Outlet]
		NSTextField title { get; set; }

		/// <summary>
		/// Each outlet is disposed and then nulled, so a second call finds nothing left to release.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (title != null)
			{
				title.Dispose();
				title = null;
			}

			if (settingsTableView != null)
			{
				settingsTableView.Dispose();
				settingsTableView = null;
			}
		}
	}
}
