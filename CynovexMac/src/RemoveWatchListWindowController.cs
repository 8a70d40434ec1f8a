/*
 * Controls a window where the user picks watches in a table and removes them. The parameterless
 * constructor loads the named nib and runs Initialize. Initialize creates the view model and wires
 * the table source, labels, colors and button handlers from it. Cancel and Remove hand off to the
 * view model's commands. Previous and Next jump the table to its first or last column and swap
 * which of the two is enabled.
 */
using System;
using AppKit;
using Foundation;
using Cynovex;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using MvvmCross.Platform;

namespace CynoVex.Mac
{
	[Register ("RemoveWatchListWindowController")]
	public class RemoveWatchListWindowController : BaseWindowController
	{
		private RemoveWatchListViewModel currentViewModel;
		public RemoveWatchListWindowController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public RemoveWatchListWindowController (NSCoder coder) : base (coder)
		{
		}

		/// <summary>
		/// Only this constructor runs Initialize; the handle and coder constructors leave outlets,
		/// labels and handlers unwired.
		/// </summary>
		public RemoveWatchListWindowController () : base ("RemoveWatchListWindow")
		{
			Initialize ();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		new public RemoveWatchListWindow Window {
			get { return (RemoveWatchListWindow)base.Window; }
		}

		void Initialize ()
		{
			currentViewModel = new RemoveWatchListViewModel ();
			// The base controller gets the same view model instance through baseViewModel.
			baseViewModel = currentViewModel;

			// Any failure here, such as a null outlet, is logged and the remaining steps are
			// skipped, leaving the window partly wired.
			try
			{
				Window.ContentView.WantsLayer = true;

				watchTableView.RegisterNib(WatchSelectCellView.Nib, WatchSelectCellView.Key);
				WatchSelectTableViewSource source = new WatchSelectTableViewSource(watchTableView);					
				source.WatchesItemSource = currentViewModel.WatchesItemSource;
				source.SelectionChangedCommand = currentViewModel.TableSelectionCommand;
				lblTitle.StringValue = currentViewModel.Title;
				btnCancel.Title = currentViewModel.CancelButtonTitle;
				btnRemove.Title = currentViewModel.RemoveButtonTitle;
				lblSelectWatch.StringValue = currentViewModel.SubTitle;
				// The source has its items and selection command before it becomes the table's
				// source, and then reloads from the watches.
				watchTableView.Source = source; 
				source.RefreshWithWatches();
				btnCancel.Activated += BtnCancel_Activated;
				btnRemove.Activated += BtnRemove_Activated;

				separatorView.WantsLayer = true;
				separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;

				btnCancel.WantsLayer = true;
				btnCancel.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

				Mac_Utility.SetButtonTitleColor(btnRemove, NSColor.White);
				Mac_Utility.SetButtonTitleColor(btnCancel, NSColor.White);

				// The table starts at its first column, so Previous begins disabled. With 3
				// watches, 3 < 4 also disables Next. A null WatchesItemSource makes the lifted
				// comparison false, so Next stays enabled.
				btnPrevious.Enabled = false;
				if (currentViewModel.WatchesItemSource?.Count < 4)
				{
					btnNext.Enabled = false;
				}

				btnNext.Activated += BtnNext_Activated;
				btnPrevious.Activated += BtnPrevious_Activated;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+ex.StackTrace + ex.ToString());
			}
		}

		private void BtnPrevious_Activated(object sender, EventArgs e)
		{
			// Returning to column 0 puts the view back at the start, so only Next is left enabled.
			watchTableView.ScrollColumnToVisible(0);
			btnPrevious.Enabled = false;
			btnNext.Enabled = true;
		}

		private void BtnNext_Activated(object sender, EventArgs e)
		{												
			// The buttons flip before scrolling, so they change even if the scroll throws. With 5
			// watches the target is column 4. A null WatchesItemSource throws, and the exception
			// is caught and logged.
			btnPrevious.Enabled = true;
			btnNext.Enabled = false;
			try
			{				
				watchTableView.ScrollColumnToVisible(currentViewModel.WatchesItemSource.Count - 1);
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+ex.StackTrace + ex.ToString());
			}
		}

		void BtnCancel_Activated(object sender, EventArgs e)
		{			
			// Passes this controller as the command parameter.
			currentViewModel.CancelCommand.Execute(this);
		}

		void BtnRemove_Activated(object sender, EventArgs e)
		{			
			currentViewModel.RemoveCommand.Execute(this);
		}
		#region Outlets
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnNext { get; set; }

		[Outlet]
		AppKit.NSButton btnPrevious { get; set; }

		[Outlet]
		AppKit.NSTextField lblSelectWatch { get; set; }

		[Outlet]
		AppKit.NSTextField lblTitle { get; set; }

		[Outlet]
		AppKit.NSTableView watchTableView { get; set; }

		[Outlet]
		AppKit.NSButton btnRemove { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }
		#endregion

		/// <summary>
		/// Disposes and nulls each outlet that is set, so a second call finds nothing left to
		/// dispose.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}
			if (btnNext != null) {
				btnNext.Dispose ();
				btnNext = null;
			}
			if (btnPrevious != null) {
				btnPrevious.Dispose ();
				btnPrevious = null;
			}
			if (lblSelectWatch != null) {
				lblSelectWatch.Dispose ();
				lblSelectWatch = null;
			}
			if (lblTitle != null) {
				lblTitle.Dispose ();
				lblTitle = null;
			}
			if (watchTableView != null) {
				watchTableView.Dispose ();
				watchTableView = null;
			}

			if (btnRemove != null) {
				btnRemove.Dispose();
				btnRemove = null;
			}

			if (separatorView != null) {
				separatorView.Dispose();
				separatorView = null;
			}
		}
	}
}
