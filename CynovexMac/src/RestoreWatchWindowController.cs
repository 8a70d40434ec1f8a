/*
 * Lists saved watches in a table fed by RestoreWatchListViewModel and lets the user restore or
 * cancel through the view model's restoreCommand and cancelCommand. Table selection reaches
 * TableSelectionCommand through the table source. The Previous and Next buttons jump the table to
 * its first or last column and swap which of the two is enabled, so after a click only one of them
 * is enabled.
 */
using System;

using Foundation;
using AppKit;
using System.Windows.Input;
using Cynovex;

namespace CynoVex.Mac
{
	/// <summary>
	/// Window controller for choosing a saved watch whose settings are restored; only the
	/// constructor that loads the window runs Initialize, as the others have no window or outlets
	/// yet.
	/// </summary>
	[Register("RestoreWatchWindowController")]
	public class RestoreWatchWindowController : BaseWindowController
	{
        /// <summary>
        /// Set by Initialize; the button handlers read it, including WatchesItemSource in
        /// BtnNext_Activated.
        /// </summary>
        Cynovex.Code.ViewModels.HomeModels.WatchSettings.RestoreWatchListViewModel currentViewModel;
        public RestoreWatchWindowController(IntPtr handle) : base(handle)
        {
		}

		[Export("initWithCoder:")]
		public RestoreWatchWindowController(NSCoder coder) : base(coder)
		{
		}

		public RestoreWatchWindowController() : base("RestoreWatchWindow")
		{
			Initialize();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}


		public new RestoreWatchWindow Window
		{
			get
			{
				return (RestoreWatchWindow)base.Window;
			}
		}

        void Initialize()
        {
            currentViewModel = new Cynovex.Code.ViewModels.HomeModels.WatchSettings.RestoreWatchListViewModel();
            baseViewModel = currentViewModel;
            Window.ContentView.WantsLayer = true;
            watchTableView.RegisterNib(WatchSelectCellView.Nib, WatchSelectCellView.Key);
           
            var source = new WatchSelectTableViewSource(watchTableView);
            source.WatchesItemSource = currentViewModel.WatchesItemSource;
            // Selection changes in the table are passed to the view model's TableSelectionCommand
            // through the source.
            source.SelectionChangedCommand = currentViewModel.TableSelectionCommand;

            lblSelectWatch.StringValue = AppResources.restore_watch_settings_subtitle;
            lblTitle.StringValue = AppResources.restore_watch_settings_title;
            btnCancel.Title = AppResources.Cancel;
            btnConnect.Title = AppResources.restore;
            watchTableView.Source = source;
            source.RefreshWithWatches();
            this.btnCancel.Activated += BtnCancel_Activated;
            this.btnConnect.Activated += BtnConnect_Activated;

            separatorView.WantsLayer = true;
            separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
            btnCancel.WantsLayer = true;
            btnCancel.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            Mac_Utility.SetButtonTitleColor(btnConnect, NSColor.White);
            Mac_Utility.SetButtonTitleColor(btnCancel, NSColor.White);

            // The view opens at the start, so Previous starts disabled; Next stays enabled unless
            // the list is null or holds fewer than 4 watches.
            btnPrevious.Enabled = false;
            // This separate null check is needed because, with a null list, ?.Count gives null and
            // null < 4 is false, so the next test alone would leave Next enabled.
            if (currentViewModel.WatchesItemSource == null)
            {
                btnNext.Enabled = false;
            }
            if (currentViewModel.WatchesItemSource?.Count < 4)
            {
                btnNext.Enabled = false;
            }
            btnNext.Activated += BtnNext_Activated;
            btnPrevious.Activated += BtnPrevious_Activated;
        }

        void BtnPrevious_Activated(object sender, EventArgs e)
        {
            // Jumps back to column 0 and then leaves only Next usable.
            watchTableView.ScrollColumnToVisible(0);
            btnPrevious.Enabled = false;
            btnNext.Enabled = true;
        }

        void BtnNext_Activated(object sender, EventArgs e)
        {
            // Scrolls to the last index; with 6 watches that is column 5. Next can only be enabled
            // when the list started with at least 4 items, so unless the list changes later, Count
            // - 1 is at least 3 here.
            watchTableView.ScrollColumnToVisible(currentViewModel.WatchesItemSource.Count - 1);
            btnPrevious.Enabled = true;
            btnNext.Enabled = false;
        }

        void BtnCancel_Activated(object sender, EventArgs e)
        {
            // Both commands receive the controller itself as their parameter.
            currentViewModel.cancelCommand.Execute(this);
        }
        void BtnConnect_Activated(object sender, EventArgs e)
        {
            currentViewModel.restoreCommand.Execute(this);
        }

        /// <summary>
        /// Passes straight to the base Dispose with the same flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnConnect { get; set; }

		[Outlet]
		AppKit.NSButton btnNext { get; set; }

		[Outlet]
		AppKit.NSButton btnPrevious { get; set; }

		[Outlet]
		AppKit.NSTextField lblSelectWatch { get; set; }

		[Outlet]
		AppKit.NSTextField lblTitle { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }

		[Outlet]
		AppKit.NSTableView watchTableView { get; set; }

		/// <summary>
		/// Disposes each outlet that is still set and sets it to null, so repeated calls are
		/// harmless.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (separatorView != null)
			{
				separatorView.Dispose();
				separatorView = null;
			}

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

			if (btnNext != null)
			{
				btnNext.Dispose();
				btnNext = null;
			}

			if (btnPrevious != null)
			{
				btnPrevious.Dispose();
				btnPrevious = null;
			}

			if (lblSelectWatch != null)
			{
				lblSelectWatch.Dispose();
				lblSelectWatch = null;
			}

			if (lblTitle != null)
			{
				lblTitle.Dispose();
				lblTitle = null;
			}

			if (watchTableView != null)
			{
				watchTableView.Dispose();
				watchTableView = null;
			}
		}
    }
}
