/*
 * Runs the watch selection window. It creates a WatchSelectionViewModel, wires the watch table
 * through a WatchSelectTableViewSource, labels and styles the buttons, and forwards Cancel and
 * Connect clicks to the view model's commands. A RefreshWatchSelectViewMessage from the MvvmCross
 * messenger rebuilds the table source on the main thread from the view model's current list.
 * Previous and Next scroll to the first or last column and swap each other's enabled state. Only
 * the parameterless constructor calls Initialize; the handle and coder constructors skip it.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Cynovex;
using Cynovex.Code.ViewModels;
using Cynovex.Utility.Messages;

namespace CynoVex.Mac
{
    [Register("WatchSelectWindowController")]
    public class WatchSelectWindowController : BaseWindowController
    {
        private IMvxMessenger messengerService;
        private MvxSubscriptionToken _tokenRefreshWatches;
        /// <summary>
        /// Created in Initialize and also stored as baseViewModel for the base controller.
        /// </summary>
        WatchSelectionViewModel currentViewModel;

        public WatchSelectWindowController (IntPtr handle) : base (handle)
        {
        }

        [Export("initWithCoder:")]
        public WatchSelectWindowController (NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the window from the nib named WatchSelectWindow, then sets it up.
        /// </summary>
        public WatchSelectWindowController () : base("WatchSelectWindow")
        {
            Initialize ();
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }

        /// <summary>
        /// Hides the base Window with a typed one; the explicit cast throws if the nib's window is
        /// of another class.
        /// </summary>
        new public WatchSelectWindow Window {
            get { return (WatchSelectWindow)base.Window; }
        }

        void Initialize()
        {
            currentViewModel = new WatchSelectionViewModel();
            this.baseViewModel = currentViewModel;
            
            // Reading Window loads the nib, so the outlets used below are connected from here on.
            Window.ContentView.WantsLayer = true;

            try
            {
                // The nib must be registered under Key before the table asks for cells, or
                // MakeView in GetViewForItem has no cell to make.
                watchTableView.RegisterNib(WatchSelectCellView.Nib, WatchSelectCellView.Key);
                var watchTableSource = new WatchSelectTableViewSource(watchTableView);
                // This reloads the table before the source is attached; the columns come later
                // from RefreshWithWatches.
                watchTableSource.WatchesItemSource = currentViewModel.WatchesItemSource;
                watchTableSource.SelectionChangedCommand = currentViewModel.TableSelectionCommand;
                lblTitle.StringValue = AppResources.New_watch_connection_found;
                btnCancel.Title = currentViewModel.cancelButtonTitle;
                btnConnect.Title = currentViewModel.submitButtonTitle;
                lblSelectWatch.StringValue = AppResources.select_watch_from_Multiple_watches;
                watchTableView.Source = watchTableSource;
                // Called after Source is set, so the rebuilt columns are served by this source.
                watchTableSource.RefreshWithWatches();
                btnCancel.Activated += BtnCancel_Activated;
                btnConnect.Activated += BtnConnect_Activated;
                messengerService = Mvx.Resolve<IMvxMessenger>();
                // The token is kept in a field, since the MvvmCross messenger holds subscriptions
                // weakly by default.
                _tokenRefreshWatches = messengerService.Subscribe<RefreshWatchSelectViewMessage>(OnRefreshWatchSelection);
                separatorView.WantsLayer = true;
                separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
                btnCancel.WantsLayer = true;
                btnCancel.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
                Mac_Utility.SetButtonTitleColor(btnConnect,NSColor.White);
                Mac_Utility.SetButtonTitleColor(btnCancel, NSColor.White);
                btnPrevious.Enabled = false;
                // Three columns fit in view, so Next only helps with four or more watches. With a
                // null list the comparison is false and Next stays enabled.
                if (currentViewModel.WatchesItemSource?.Count < 4)
                {
                    btnNext.Enabled = false;
                }
                btnNext.Activated += BtnNext_Activated;
                btnPrevious.Activated += BtnPrevious_Activated;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        void BtnPrevious_Activated(object sender, EventArgs e)
        {
            // Column 0 holds the first watch; Previous and Next jump between the two ends rather
            // than page by page.
            watchTableView.ScrollColumnToVisible(0);
            btnPrevious.Enabled = false;
            btnNext.Enabled = true;
        }

        void BtnNext_Activated(object sender, EventArgs e)
        {
            btnPrevious.Enabled = true;
            btnNext.Enabled = false;
            try
            {
                // Count - 1 is the last column, because RefreshWithWatches adds one column per
                // item, in order.
                watchTableView.ScrollColumnToVisible(currentViewModel.WatchesItemSource.Count -1);
            }
            catch(Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public void OnRefreshWatchSelection(RefreshWatchSelectViewMessage msg)
        {
            try
            {
                // The subscription is dropped during the rebuild and renewed afterwards.
                // InvokeOnMainThread waits for the rebuild, so the new token is taken once it is
                // done.
                if (_tokenRefreshWatches != null)
                {
                    messengerService.Unsubscribe<RefreshWatchSelectViewMessage>(_tokenRefreshWatches);
                    _tokenRefreshWatches = null;
                }
                
                    InvokeOnMainThread(() =>
                    {
                        // A fresh source replaces the old one and picks up whatever list the view
                        // model now holds; its columns are then rebuilt.
                        var watchTableSource = new WatchSelectTableViewSource(watchTableView);
                        watchTableSource.WatchesItemSource = currentViewModel.WatchesItemSource;
                        watchTableSource.SelectionChangedCommand = currentViewModel.TableSelectionCommand;
                        watchTableView.Source = watchTableSource;
                        watchTableSource.RefreshWithWatches();
                    });

                    _tokenRefreshWatches = messengerService.Subscribe<RefreshWatchSelectViewMessage>(OnRefreshWatchSelection);
                
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
        void BtnCancel_Activated (object sender, EventArgs e)
        {

            try
            {
                // The controller itself is passed as the command parameter; Connect below does the
                // same.
                this.currentViewModel.cancelCommand.Execute(this);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                }
            }

        void BtnConnect_Activated(object sender, EventArgs e)
        {
        
            try
            {
                this.currentViewModel.connectCommand.Execute(this);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnConnect { get; set; }

        [Outlet]
        NSButton btnNext { get; set; }

        [Outlet]
        NSButton btnPrevious { get; set; }

        [Outlet]
        NSTextField lblSelectWatch { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        [Outlet]
        NSView separatorView { get; set; }

        [Outlet]
        NSScrollView watchScrollView { get; set; }

        [Outlet]
        NSTableView watchTableView { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is set, so a second call finds them null and does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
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
            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }
            if (separatorView != null)
            {
                separatorView.Dispose();
                separatorView = null;
            }
            if (watchScrollView != null)
            {
                watchScrollView.Dispose();
                watchScrollView = null;
            }
            if (watchTableView != null)
            {
                watchTableView.Dispose();
                watchTableView = null;
            }
        }
    }
}
