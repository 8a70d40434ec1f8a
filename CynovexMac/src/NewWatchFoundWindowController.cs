/*
 * Initialize builds the watch table from the view model's WatchesItemSource through a
 * WatchSelectTableViewSource. It fills the labels and button titles and routes the Cancel and
 * Connect buttons to the view model's commands. The view model is created there and also stored in
 * baseViewModel, and the buttons and separator are then coloured in code.
 */
using System;
using Foundation;
using AppKit;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Cynovex;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;

namespace CynoVex.Mac
{
	/// <summary>
	/// Window controller listing newly detected watches so the user can pick one and connect; only
	/// the constructor that loads the window runs Initialize.
	/// </summary>
	[Register("NewWatchFoundWindowController")]
	public class NewWatchFoundWindowController : BaseWindowController
	{
        /// <summary>
        /// Created in Initialize; the button handlers use it, so they work only after Initialize
        /// has run.
        /// </summary>
        Cynovex.Code.ViewModels.NewWatchFoundViewModel currentViewModel;
        public NewWatchFoundWindowController(IntPtr handle) : base(handle)
        {
		}

		[Export("initWithCoder:")]
		public NewWatchFoundWindowController(NSCoder coder) : base(coder)
		{
		}

		public NewWatchFoundWindowController() : base("NewWatchFoundWindow")
		{
			Initialize();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

        public new NewWatchFoundWindow Window
		{
			get
			{
				return (NewWatchFoundWindow)base.Window;
			}
		}

        void Initialize()
        {
            currentViewModel = new Cynovex.Code.ViewModels.NewWatchFoundViewModel();
            baseViewModel = currentViewModel;
            Window.ContentView.WantsLayer = true;
            // The cell nib is registered under WatchSelectCellView.Key before the source is
            // attached, so the table can create cells for that key when it loads rows.
            watchTableView.RegisterNib(WatchSelectCellView.Nib, WatchSelectCellView.Key);
            watchTableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
            // The source gets its items first, is then attached to the table, and is refreshed
            // last so it shows the view model's watches.
            var source = new WatchSelectTableViewSource(watchTableView);
            source.WatchesItemSource = currentViewModel.WatchesItemSource;

            lblSelectWatch.StringValue = currentViewModel.SubTitle;
            lblTitle.StringValue = currentViewModel.Title;
            btnCancel.Title = AppResources.Cancel;
            btnConnect.Title = AppResources.Connect;
            watchTableView.Source = source;
            source.RefreshWithWatches();
            // Each handler is added once here, and each button runs the matching command with the
            // controller as its parameter.
            this.btnCancel.Activated += BtnCancel_Activated;
            this.btnConnect.Activated += BtnConnect_Activated;

            separatorView.WantsLayer = true;
            separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
            // The button must be layer-backed before its layer background can be set; both
            // buttons' titles are then made white.
            btnCancel.WantsLayer = true;
            btnCancel.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            Mac_Utility.SetButtonTitleColor(btnConnect, NSColor.White);
            Mac_Utility.SetButtonTitleColor(btnCancel, NSColor.White);
		}      

        void BtnCancel_Activated(object sender, EventArgs e)
        {
            currentViewModel.CancelCommand.Execute(this);
        }
        void BtnConnect_Activated(object sender, EventArgs e)
        {
            currentViewModel.ConnectCommand.Execute(this);
        }

		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnConnect { get; set; }

		[Outlet]
		AppKit.NSTextField lblSelectWatch { get; set; }

		[Outlet]
		AppKit.NSTextField lblTitle { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }

		[Outlet]
		AppKit.NSTableView watchTableView { get; set; }

		/// <summary>
		/// Disposes and nulls each outlet that is still set; the null checks let it run more than
		/// once.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (btnCancel != null)
			{
				btnCancel.Dispose();
				btnCancel = null;
			}

			if (btnConnect != null)
			{
				btnConnect.Dispose();
				btnConnect = null;
			}

			if (lblSelectWatch != null)
			{
				lblSelectWatch.Dispose();
				lblSelectWatch = null;
			}

			if (separatorView != null)
			{
				separatorView.Dispose();
				separatorView = null;
			}

			if (watchTableView != null)
			{
				watchTableView.Dispose();
				watchTableView = null;
			}

			if (lblTitle != null)
			{
				lblTitle.Dispose();
				lblTitle = null;
			}
		}
	}
}
