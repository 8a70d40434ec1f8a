/*
 * Drives the main split window: it sizes the app window, fills the watch pop-up from the view
 * model's watch list, and binds the left table, status labels and buttons to `HomeViewModel`.
 * After loading, `Handle_PropertyChanged` keeps the widgets in step with the view model, and menu
 * clicks go back through the view model's commands. `SetRight` swaps the detail view shown in
 * `rightContainer`. Any `WorkoutsView` there is kept hidden rather than removed, until a language
 * or units change drops it.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Linq;
using Cynovex;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Code.ViewModels;
using CoreGraphics;
using System.ComponentModel;

namespace CynoVex.Mac
{
    [MvxViewFor(typeof(HomeViewModel))]
    [Register ("HomeSplitViewController")]
	public partial class HomeSplitViewController : BaseViewController
	{
		#region 'Local variables'
        /// <summary>
        /// Computed once in `ViewDidLoad` and reused by the language-change branch, so a later
        /// resize keeps the same two sizes.
        /// </summary>
        private CGRect maximumWindowSize, minimumWindowSize;
		/// <summary>
		/// Keeping the token in a field keeps the `UnitsChangeMessage` subscription alive for as
		/// long as this controller lives.
		/// </summary>
		MvxSubscriptionToken _tokenUnitsChanged;
		/// <summary>
		/// Typed copy of `ViewModel`, set in `ViewDidLoad`; handlers that run before that would see
		/// null.
		/// </summary>
		HomeViewModel currentViewModel;
		/// <summary>
		/// Null until `ViewDidLoad` creates it, which is why `btnWatchesList_Activated` reaches it
		/// through `?.`.
		/// </summary>
		HomeTableViewSource homeTableViewSource = null;
		#endregion

		#region'Constructor'
        public HomeSplitViewController(nint handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public HomeSplitViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public HomeSplitViewController() : base("HomeSplitView", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor path runs this, so the controller is registered as a host with the
        /// resolved `ICustomPresenter` however it is created.
        /// </summary>
        void Initialize()
        {
            Mvx.Resolve<ICustomPresenter>().RegisterHost(this);
        }
		#endregion

		/// <summary>
		/// Hides the base `View` with a typed one; the cast throws if the loaded view is not a
		/// `HomeSplitView`.
		/// </summary>
		public new HomeSplitView View
		{
			get 
			{
				return (HomeSplitView)base.View; 
			}
		}

		#region 'Methods'

        public override void ViewDidLoad()
        {
            try
            {
                // Window style and frame are set before `base.ViewDidLoad`, so the window already
                // has its size when bindings start. The whole setup is in one try: if any step
                // throws, the steps after it are skipped and the error is only logged.
                NSWindow appWindow = AppDelegate.appDelegate._window;
                appWindow.StyleMask = NSWindowStyle.Resizable | NSWindowStyle.Miniaturizable |
                    NSWindowStyle.UnifiedTitleAndToolbar | NSWindowStyle.Closable;
                var currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                maximumWindowSize = Mac_Utility.getWindowResolution(0.89);
                minimumWindowSize = Mac_Utility.getWindowResolution(0.82);
                // Only a culture whose `Name` is exactly "fr" gets the 0.89 frame. A specific
                // culture such as "fr-FR" has a different `Name` and takes the 0.82 frame.
                if (currentCulture.Name == "fr")
                {
                    appWindow.SetFrame(maximumWindowSize, true);
                }
                else
                {
                    appWindow.SetFrame(minimumWindowSize, true);
                }
                // The 0.6 result sets how small the user may drag the window; only its size is
                // used, not its origin.
                appWindow.MinSize = Mac_Utility.getWindowResolution(0.6).Size;
                appWindow.UpdateConstraintsIfNeeded();

                base.ViewDidLoad();
                ViewModel.PropertyChanged += Handle_PropertyChanged;
                currentViewModel = ViewModel as HomeViewModel;
                View.WantsLayer = true;
                // Every title is trimmed, set to a 13 pt regular font and centred. The connected
                // watch is set to bold further down.
                btnWatchesList.RemoveAllItems();
                foreach (var item in ((HomeViewModel)ViewModel).ListofWatch)
                {
                    var title = new NSMutableAttributedString(item.WatchName?.Trim());
                    var fullRange = new NSRange(0, title.Length);
                    title.AddAttribute(NSStringAttributeKey.Font, NSFont.SystemFontOfSize(13), fullRange);
                    title.SetAlignment(NSTextAlignment.Center, fullRange);
                    NSMenuItem menuItem = new NSMenuItem();
                    menuItem.AttributedTitle = title;
                    btnWatchesList.Menu.AddItem(menuItem);
                }
                /**For Window back ground Color**/
                leftContainerView.WantsLayer = true;
                leftContainerView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#f4f7f8").CGColor;

                logoBGView.WantsLayer = true;
                logoBGView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e7e7e7").CGColor;

                View.WantsLayer = true;
                View.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e7e7e7").CGColor;

           
                masterTableView.WantsLayer = true;
                masterTableView.Layer.BackgroundColor = NSColor.Blue.CGColor;
                masterTableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

                separatorView.WantsLayer = true;
                separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;

                rightContainer.WantsLayer = true;
                rightContainer.Layer.BackgroundColor = NSColor.White.CGColor;
                btnWatchesList.Activated += btnWatchesList_Activated;

                // Two separate binding sets connect the table source: one for its tab items and
                // one for its selection command.
                homeTableViewSource = new HomeTableViewSource(masterTableView);
                var bindingSet = this.CreateBinding(homeTableViewSource);
                bindingSet.For(s => s.HomeTabsItemSource).To((HomeViewModel vm) => vm.TabsItemSource).Apply();
                bindingSet = this.CreateBinding(homeTableViewSource);
                bindingSet.For(s => s.SelectionChangedCommand).To((HomeViewModel vm) => vm.TableSelectionCommand).Apply();


                // The source is attached only after both bindings are applied.
                masterTableView.Source = homeTableViewSource;

                var userNameBinding = this.CreateBinding(lblUserName);
                userNameBinding.To((HomeViewModel vm) => vm.UserName).Apply();

                var batteryStatusBindset = this.CreateBinding(batteryStatus);
                batteryStatusBindset.To((HomeViewModel vm) => vm.BatteryStatus).Apply();

                var storageBindset = this.CreateBinding(lblMemoryStatus);
                storageBindset.To((HomeViewModel vm) => vm.Storage).Apply();

				var bindset=this.CreateBinding(updateFirmWareButton);
				bindset.To((HomeViewModel vm) => vm.UpdateFirmwareCommand ).Apply();

				// `Hidden` of the battery label and of the progress indicator go through the
				// "Inverse" converter. The eject button is bound straight to
				// `IsUpdatesInProgress`, so it and the progress indicator are driven by the same
				// flag.
				var batteryHiddenBindset = this.CreateBinding(batteryStatus);
                batteryHiddenBindset.For(n => n.Hidden).To((HomeViewModel vm) => vm.IsWatchConnected).WithConversion("Inverse").Apply();

                var firmwareIconBindset = this.CreateBinding(updateFirmWareButton);
                firmwareIconBindset.For(n => n.Enabled).To((HomeViewModel vm) => vm.IsFirmwareButtonEnable).Apply();

                var updatesHiddenBindset = this.CreateBinding(updatesProgressIndicator);
                updatesHiddenBindset.For(n => n.Hidden).To((HomeViewModel vm) => vm.IsUpdatesInProgress).WithConversion("Inverse").Apply();
                updatesProgressIndicator.StartAnimation(this);

                var ejectBindset = this.CreateBinding(btnPlugImage);
                ejectBindset.For(n => n.Hidden).To((HomeViewModel vm) => vm.IsUpdatesInProgress).Apply();

                var ejectTooltipBindset = this.CreateBinding(btnPlugImage);
                ejectTooltipBindset.For(n => n.ToolTip).To((HomeViewModel vm) => vm.EjectBtnToolTipStr).Apply();
                updatesProgressIndicator.ToolTip = AppResources.update_in_Progress;
                // A click does nothing while the static `TIConstants.IsUpdateInProgress` is set,
                // whatever the button's own state.
                btnPlugImage.Activated += (sender, e) =>
                {
                    if (!TIConstants.IsUpdateInProgress)
                    {
                        currentViewModel.EjectWatchCommand.Execute();
                    }
                };
                // The flag is an integer. Only 1 shows the "available" icon; 0 or any other value
                // shows "unavailable".
                if (currentViewModel.IsFirmwareUpdateAvailable == 1)
                {
                    updateFirmWareButton.ToolTip = AppResources.UpdatesAvailable;
                    updateFirmWareButton.Image = NSImage.ImageNamed("update_available");
                }
                else
                {
                    updateFirmWareButton.ToolTip = AppResources.UpdatesUnAvailable;
                    updateFirmWareButton.Image = NSImage.ImageNamed("update_unavailable");
                }

                if (currentViewModel.IsWatchConnected)
                {
                    btnPlugImage.Image = NSImage.ImageNamed("on_eject");
                    batteryImageView.Image = NSImage.ImageNamed("battery");
                    btnPlugImage.Enabled = true;
                }
                else
                {
                    btnPlugImage.Image = NSImage.ImageNamed("power_Off_eject");
                    batteryImageView.Image = NSImage.ImageNamed("battery_Off");
                    btnPlugImage.Enabled = false;
                }

                // Only the workouts view reacts to a units change; see `UnitsMessage`.
                _tokenUnitsChanged = Mvx.Resolve<IMvxMessenger>().Subscribe<UnitsChangeMessage>(UnitsMessage);

                // The index must lie in [0, ItemCount). For example, with three watches an index
                // of 3 or -1 leaves every title in regular weight.
                if (currentViewModel.IndexOfConnectedWatch >= 0 && currentViewModel.IndexOfConnectedWatch < btnWatchesList.ItemCount)
                {
                    var selectedItem = btnWatchesList.ItemAtIndex(currentViewModel.IndexOfConnectedWatch);
                    var title = new NSMutableAttributedString(selectedItem.Title);
                    var fullRange = new NSRange(0, title.Length);
                    title.AddAttribute(NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(13), fullRange);
                    title.SetAlignment(NSTextAlignment.Center, fullRange);
                    selectedItem.AttributedTitle = title;
                }

				// Selects the first row of the left table, so a detail view is chosen as soon as
				// the screen loads.
				masterTableView.SelectRow(0, true);
				AppDelegate.appDelegate.BaseViewModel = ViewModel as BaseViewModel;

            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

		/// <summary>
		/// Dispatches on the changed property's name and updates only the widgets tied to it. A
		/// null name throws here and goes to the outer catch, as does any other failure.
		/// </summary>
		void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            try
            {

                if (e.PropertyName.Equals("ListofWatch"))
                {
                    // The menu is rebuilt with regular titles only. Bold for the connected watch
                    // comes back only when `IndexOfConnectedWatch` is raised.
                    btnWatchesList.RemoveAllItems();
                    foreach (var item in ((HomeViewModel)ViewModel).ListofWatch)
                    {
                        var title = new NSMutableAttributedString(item.WatchName?.Trim());
                        var fullRange = new NSRange(0, title.Length);
                        title.AddAttribute(NSStringAttributeKey.Font, NSFont.SystemFontOfSize(13), fullRange);
                        title.SetAlignment(NSTextAlignment.Center, fullRange);
                        NSMenuItem menuItem = new NSMenuItem();
                        menuItem.AttributedTitle = title;
                        btnWatchesList.Menu.AddItem(menuItem);
                    }
                    // Selection goes by trimmed title through the static
                    // `HomeViewModel.CurrentSelectedWatch`. If two watches share a name, the first
                    // matching item is selected.
                    if (HomeViewModel.CurrentSelectedWatch != null)
                    {
                        btnWatchesList.SelectItem(HomeViewModel.CurrentSelectedWatch.WatchName?.Trim());
                    }
                }

                else if (e.PropertyName.Equals("IndexOfConnectedWatch"))
                {
                    // Same range check as in `ViewDidLoad`; an index outside the current menu is
                    // ignored.
                    if (currentViewModel.IndexOfConnectedWatch >= 0 && currentViewModel.IndexOfConnectedWatch < btnWatchesList.ItemCount)
                    {
                        var selectedItem = btnWatchesList.ItemAtIndex(currentViewModel.IndexOfConnectedWatch);
                        var title = new NSMutableAttributedString(selectedItem.Title);
                        var fullRange = new NSRange(0, title.Length);
                        title.AddAttribute(NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(13), fullRange);
                        title.SetAlignment(NSTextAlignment.Center, fullRange);
                        selectedItem.AttributedTitle = title;
                    }
                }
                else if (e.PropertyName.Equals("IsFirmwareButtonEnable"))
                {
                    // Writes `Enabled` directly, only 1 counting as true, in addition to the
                    // binding made in `ViewDidLoad`.
                    if (currentViewModel.IsFirmwareButtonEnable == 1)
                    {
                        updateFirmWareButton.Enabled = true;

                    }
                    else
                    {
                        updateFirmWareButton.Enabled = false;
                    }
                }

                else if (e.PropertyName.Equals("IsFirmwareUpdateAvailable"))
                {
                    if (currentViewModel.IsFirmwareUpdateAvailable == 1)
                    {
                        updateFirmWareButton.ToolTip = AppResources.UpdatesAvailable;
                        updateFirmWareButton.Image = NSImage.ImageNamed("update_available");

                    }
                    else
                    {
                        updateFirmWareButton.ToolTip = AppResources.UpdatesUnAvailable;
                        updateFirmWareButton.Image = NSImage.ImageNamed("update_unavailable");

                    }
                }
                else if (e.PropertyName.Equals("IsWatchConnected"))
                {
                    if (currentViewModel.IsWatchConnected)
                    {
                        batteryImageView.Image = NSImage.ImageNamed("battery");
                        btnPlugImage.Image = NSImage.ImageNamed("on_eject");
                        btnPlugImage.Enabled = true;

                        if (HomeViewModel.CurrentSelectedWatch != null)
                        {
                            btnWatchesList.SelectItem(HomeViewModel.CurrentSelectedWatch?.WatchName?.Trim());
                        }

                    }
                    else
                    {
                        // On disconnect the progress indicator is hidden and the eject button
                        // shown directly, over whatever the `IsUpdatesInProgress` bindings last
                        // set.
                        updatesProgressIndicator.Hidden = true;
                        btnPlugImage.Hidden = false;
                        batteryImageView.Image = NSImage.ImageNamed("battery_Off");
                        btnPlugImage.Image = NSImage.ImageNamed("power_Off_eject");
                        btnPlugImage.Enabled = false;
                    }
                }
                else if (e.PropertyName.Equals("BatteryStatus"))
                {
                    // Copies the text directly, in addition to the binding on the same label.
                    batteryStatus.StringValue = currentViewModel.BatteryStatus;
                }
                else if (e.PropertyName.Equals("IsLanguageChanged"))
                {
                    // Drops any cached workouts view, then re-reads the tooltip from
                    // `AppResources`, so text taken from resources picks up the new language.
                    RemoveWorkoutsView();
                    NSWindow appWindow = AppDelegate.appDelegate._window;
                    var currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                    var windowFrame = AppDelegate.appDelegate._window.Frame;
                    try
                    {
                        if (currentViewModel.IsFirmwareUpdateAvailable == 1)
                        {
                            updateFirmWareButton.ToolTip = AppResources.UpdatesAvailable;

                        }
                        else
                        {
                            updateFirmWareButton.ToolTip = AppResources.UpdatesUnAvailable;

                        }
                    // Keeps the window's current origin and changes only its size. For example, a
                    // window at (100, 200) stays there and takes the 0.89 or 0.82 width and
                    // height.
                    if (currentCulture.Name == "fr")
                     {
                        appWindow.SetFrame(new CGRect(windowFrame.X,windowFrame.Y,maximumWindowSize.Width,maximumWindowSize.Height),true);
                    }
                    else
                    {
                        appWindow.SetFrame(new CGRect(windowFrame.X,windowFrame.Y,minimumWindowSize.Width,minimumWindowSize.Height),true);
                    }
                }
                catch (Exception ex)
                    {
                        // If the resize fails, the full smaller frame, origin included, is applied
                        // before logging.
                        appWindow.SetFrame(minimumWindowSize, true);
                        Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
                    }
                }
                else if (e.PropertyName.Equals("SelectedRowChanged"))
                {
                    // A negative value leaves the table selection as it is.
                    if (currentViewModel.SelectedRowChanged >= 0)
                    {
                        masterTableView.SelectRow(currentViewModel.SelectedRowChanged, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
		/// <summary>
		/// Handles the selection change event for watches dropdown menu.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void btnWatchesList_Activated(object sender, EventArgs e)
		{
			try
			{
            // Steps run in order: check the index, reset the table, find the watch by title, run
            // the command.
            int indexSelected = (int)btnWatchesList.IndexOfSelectedItem;
            int watchCount = ((HomeViewModel)ViewModel).ListofWatch.Count();

            // Only indexes below the watch count go on.
            if (indexSelected < watchCount)
            {
                // If the table's current row is 2, row 0 is selected before the watch changes.
                if (homeTableViewSource?.GetCurrentSelectedRow() == 2)
                {
                    masterTableView.SelectRow(0, true);
                }
                // Match is on trimmed names, ignoring case. If no name matches, null is passed to
                // the command; a watch with a null name throws here and is only logged.
                var selectedItem = ((HomeViewModel)ViewModel).ListofWatch.Where(x => x.WatchName.Trim().Equals(btnWatchesList.TitleOfSelectedItem.Trim(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                currentViewModel.WatchSelectionCommand.Execute(selectedItem);

            }
        }
			catch (Exception ex)
			{
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
			}
		}

        /// <summary>
        /// The last subview is the one added most recently by `SetRight`, because `AddSubview`
        /// appends. With no subviews the result is null.
        /// </summary>
        public NSView GetCurrentView()
        {
            if (rightContainer.Subviews.Length > 0)
                return rightContainer.Subviews[rightContainer.Subviews.Length-1];
            return null;
        }

        /// <summary>
        /// Any `UnitsChangeMessage` discards the kept `WorkoutsView` in the right pane.
        /// </summary>
        void UnitsMessage(UnitsChangeMessage message)
        {
            RemoveWorkoutsView();
        }

        private void RemoveWorkoutsView() {
           foreach(var view in rightContainer.Subviews)
            {
                // Compares the exact type, so a subclass of `WorkoutsView` is not matched. Only
                // the first match is removed, after which the loop stops.
                if(view.GetType()==typeof(WorkoutsView))
                {
                    view.RemoveFromSuperview();
                    return;
                }
            }
        }
      
        /// <summary>
        /// Uses the same exact-type test as `RemoveWorkoutsView`, so both agree on what counts as a
        /// workouts view.
        /// </summary>
        public bool IsWorkoutsViewExist()
        {
            var views = rightContainer.Subviews;
            bool workoutsViewExists = false;
            for (int i = 0; i < views.Length; i++)
            {
                if (views[i].GetType() == typeof(WorkoutsView))
                {
                    workoutsViewExists = true;
                    break;
                }
            }
            return workoutsViewExists;
        }
		/// <summary>
		/// Sets the right.
		/// </summary>
		/// <param name="view">View.</param>
		public void SetRight(NSView view)
		{
            // Every subview except a `WorkoutsView` is removed. A `WorkoutsView` is only hidden,
            // so it survives while other views are shown.
            try { 
			foreach (var item in rightContainer.Subviews)
			{
                    if (item.GetType() != typeof(WorkoutsView))
                    {
					   item.RemoveFromSuperview();
                    }
                    else
                        item.Hidden = true;
                }

			// The new view is placed at the container's origin and fills its whole size; the frame
			// is set once here, not kept in step with later resizes.
			if (View != null && view != null)
			{
				view.Frame = new CGRect(0,0,rightContainer.Frame.Width,rightContainer.Frame.Height);
				rightContainer.AddSubview(view);

			}
                // Passing null shows the first hidden `WorkoutsView` again instead of adding a
                // view.
                if((view==null))
                { 
                    foreach (var wView in rightContainer.Subviews)
                    {
                        if (wView.GetType() == typeof(WorkoutsView))
                        {
                            wView.Hidden =false;
                            break;
                        }
                    }
                }
		    }
            catch(Exception)
            {
                // Logs only the subview count at the moment of failure; the exception itself is
                // not recorded.
                Mvx.Resolve<ILoggerService>().Debug("HomeSplitViewController-SetRight Views count is " + this.rightContainer.Subviews.Length); 

            }

		}

		/// <summary>
		/// Views the will disappear.
		/// </summary>
		public override void ViewWillDisappear()
		{
			// Clears the table selection before the base call, so nothing is left selected while
			// the screen is away.
			masterTableView.DeselectAll(this);
			base.ViewWillDisappear();
		}

        /// <summary>
        /// Views the did appear.
        /// </summary>
        public override void ViewDidAppear()
        {
            // Sets the static `AppDelegate.IsPcSettingsAccesible` flag each time this view
            // appears.
            AppDelegate.IsPcSettingsAccesible = true;
            base.ViewDidAppear();
        }
		#endregion
	}
}
