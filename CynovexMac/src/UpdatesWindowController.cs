/*
 * Drives the macOS updates window. When the window loads it creates an UpdatesViewModel, gives it
 * to the base controller, then styles the controls and binds them to view-model properties and
 * commands through MvvmCross. Three panels, updatesView, updatingView and updateSuccessView, are
 * shown or hidden by boolean view-model flags through an "Inverse" conversion on Hidden. The
 * status icon switches to a failure image during setup and again when the view model reports a
 * change to IsUpdateSuccess. Exceptions during setup and property handling are logged through the
 * resolved ILoggerService and not rethrown.
 */
using System;
using System.Timers;
using AppKit;
using Foundation;
using ObjCRuntime;
using Cynovex.Code.Models;
using Cynovex;
using Cynovex.Code.ViewModels;
using static Cynovex.Code.Models.Connect_Models;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using AppKit;
using CoreAnimation;

namespace CynoVex.Mac
{
	/// <summary>
	/// Register exposes the class to the Objective-C runtime under this name, so a nib can refer to
	/// it by that name.
	/// </summary>
	[Register ("UpdatesWindowController")]
	public class UpdatesWindowController : BaseWindowController
	{
        /// <summary>
        /// Only the bool constructor sets this, and other constructors leave it false.
        /// WindowDidLoad passes it to the UpdatesViewModel, so it must be set before the window
        /// loads.
        /// </summary>
        private bool IsFromOnBoarding = false;
        /// <summary>
        /// Holds the same object as baseViewModel, but typed, so Initialize can read members the
        /// base type lacks.
        /// </summary>
        private UpdatesViewModel currentViewModel;
        /// <summary>
        /// Used by the runtime to wrap an existing native instance.
        /// </summary>
        public UpdatesWindowController(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Used when the controller is unarchived from a nib or storyboard.
		/// </summary>
		[Export("initWithCoder:")]
		public UpdatesWindowController(NSCoder coder) : base(coder)
		{
            
        }

		public UpdatesWindowController() : base("UpdatesWindow")
		{
		}
		/// <summary>
		/// Same window as the parameterless constructor, with the onboarding flag kept for the view
		/// model.
		/// </summary>
		public UpdatesWindowController(bool isFromOnBoarding) : base("UpdatesWindow")
		{
			IsFromOnBoarding = isFromOnBoarding;
		}

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
        

        /// <summary>
        /// Hides the base Window with a typed view. The cast throws InvalidCastException if the
        /// base window is not an UpdatesWindow.
        /// </summary>
        public new UpdatesWindow Window
		{
			get { return (UpdatesWindow)base.Window;
			}
		}

        public override void WindowDidLoad()
        {
            try
            {
                
                // The view model must exist before base.WindowDidLoad runs, so that baseViewModel
                // is already set there, and before Initialize, which reads currentViewModel.
                currentViewModel = new UpdatesViewModel(IsFromOnBoarding);
                this.baseViewModel = currentViewModel;
                

                base.WindowDidLoad();
                this.Initialize();

                // The null-conditional skips the subscription when the app delegate has no
                // BaseViewModel.
                AppDelegate.appDelegate.BaseViewModel?.SubscribeFirmwareUpdatedMessage();
                TIConstants.CurrentView = CurrentView.UpdateWindow;
            }
            catch(Exception e)
            {
                // The window stays open with whatever setup finished before the exception.
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + e.StackTrace + e.ToString());
            }
       }

        void Initialize()
        {
            try
            {
                // Each view needs WantsLayer before its Layer can be styled. Without it, Layer can
                // be null, and the NullReferenceException would be caught below, skipping the rest
                // of setup.
                Window.ContentView.WantsLayer = true;
                download1.WantsLayer = true;
                download1.Layer.BorderColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;

                download2.WantsLayer = true;
                download2.Layer.BorderColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;
                separatorView.WantsLayer = true;
                separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;

                updateLabel1.StringValue = currentViewModel.CynovexIronmanGPSWatchTitle;
                updateLabel2.StringValue = currentViewModel.CynovexConnectApplication;

                download1.WantsLayer = true;
                // The chained assignment gives both download buttons the same grey background. A
                // later step sets both to clear, and that is the colour they end with.
                download1.Layer.BackgroundColor = download2.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;

                cancelAll.WantsLayer = true;
                cancelAll.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;


                download1.Title = AppResources.update_now;
                download2.Title = AppResources.update_now;


                this.CreateBinding(cancelAll).To((UpdatesViewModel vm) => vm.cancelAllCommand).Apply();
                this.CreateBinding(OkButton).To((UpdatesViewModel vm) => vm.cancelAllCommand).Apply();
                this.CreateBinding(titleField).To((UpdatesViewModel vm) => vm.UpdatingInfo).Apply();
                this.CreateBinding(subTitleLabel).To((UpdatesViewModel vm) => vm.UpdatingInfo1).Apply();
                this.CreateBinding(titleLabel).To((UpdatesViewModel vm) => vm.Title).Apply();
                this.CreateBinding(cancelAll).For("Title").To((UpdatesViewModel vm) => vm.CancelAllTitle).Apply();

                
                // Inverse makes Hidden the negation of the flag. For example, ShowMainView true
                // gives Hidden false, so updatesView is visible.
                this.CreateBinding(updatesView).For(view => view.Hidden).To((UpdatesViewModel vm) => vm.ShowMainView).WithConversion("Inverse").Apply();
                this.CreateBinding(updatingView).For(view => view.Hidden).To((UpdatesViewModel vm) => vm.ShowUpdatingView).WithConversion("Inverse").Apply();
                this.CreateBinding(updateSuccessView).For(view => view.Hidden).To((UpdatesViewModel vm) => vm.ShowStatusView).WithConversion("Inverse").Apply();

                this.CreateBinding(uptodateLabel).To((UpdatesViewModel vm) => vm.StatusInfo).Apply();
                this.CreateBinding(lblUpdatesProgress).To((UpdatesViewModel vm) => vm.UpdatesProgressStatus).Apply();
                // The progress bar's DoubleValue follows UpdateProgress, so the view model's value
                // must fit the indicator's min to max range.
                this.CreateBinding(progressBar).For(bar => bar.DoubleValue).To((UpdatesViewModel vm) => vm.UpdateProgress).Apply();

                // Both download buttons share one command. The parameter tells it which row was
                // pressed: 0 for the watch row (updateLabel1) and 1 for the Connect application
                // row (updateLabel2).
                this.CreateBinding(download1).To((UpdatesViewModel vm) => vm.UpdateDownloadCommand).CommandParameter(0).Apply();
                this.CreateBinding(download2).To((UpdatesViewModel vm) => vm.UpdateDownloadCommand).CommandParameter(1).Apply();

                // Setting a row's height constraint to 0 collapses that row when it needs no
                // update. Row 2 follows IsCynovexConnectUptoDate and row 1 follows
                // IsFirmwareUptoDate. Both flags are read once here, and later changes do not
                // reopen a collapsed row.
                if (currentViewModel.IsCynovexConnectUptoDate)
                {
                    updateView2HeightConstraint.Constant = 0;
                }
                if(currentViewModel.IsFirmwareUptoDate)
                {
                    updateView1HeightConstraint.Constant = 0;
                }

                // Starts the progress indicator's animation as soon as the window is set up,
                // whichever panel is visible.
                progressBar.StartAnimation(this);

                
                // Title colours go through Mac_Utility: white for the filled Cancel and OK
                // buttons, and the hex blue for the clear-backed download buttons.
                Mac_Utility.SetButtonTitleColor(cancelAll, NSColor.White);
                Mac_Utility.SetButtonTitleColor(cancelAll, NSColor.White);
                Mac_Utility.SetButtonTitleColor(OkButton, NSColor.White);
                Mac_Utility.SetButtonTitleColor(download1, Mac_Utility.GetColorFromHex("#0ba0c9"));
                Mac_Utility.SetButtonTitleColor(download2, Mac_Utility.GetColorFromHex("#0ba0c9"));
                
                download1.WantsLayer = true;
                download1.Layer.BackgroundColor = download2.Layer.BackgroundColor = NSColor.Clear.CGColor;

                // Only the failure image is assigned. When the update succeeds, the image view
                // keeps the image it already has.
                if (!currentViewModel.IsUpdateSuccess)
                {
                    statusImageView.Image = NSImage.ImageNamed("failedIcon");
                }

            }
            catch(Exception e)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + e.StackTrace + e.ToString());
            }
        }
        /// <summary>
        /// The base handler runs first. This override then reacts to one property only.
        /// </summary>
        public override void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.Handle_PropertyChanged(sender, e);
            try
            {
                // A null PropertyName throws here and goes to the catch, so such events change
                // nothing in this window. In the handler, the image only ever switches to the
                // failure icon, never back.
                if (e.PropertyName.Equals("IsUpdateSuccess"))
                {
                    if (!currentViewModel.IsUpdateSuccess)
                    {
                        
                        statusImageView.Image = NSImage.ImageNamed("failedIcon");
                       
                    }
                }
            }
            catch (Exception ex)
            {

                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
            }



        }

        /// <summary>
        /// Each [Outlet] property is filled from the matching connection in the window's nib.
        /// </summary>
        [Outlet]
        NSButton cancelAll { get; set; }

        [Outlet]
        NSButton download1 { get; set; }

        [Outlet]
        NSButton download2 { get; set; }

        [Outlet]
        NSTextField lblUpdatesProgress { get; set; }

        [Outlet]
        NSButton OkButton { get; set; }

        [Outlet]
        NSProgressIndicator progressBar { get; set; }

        [Outlet]
        NSView separatorView { get; set; }

        [Outlet]
        NSImageView statusImageView { get; set; }

        [Outlet]
        NSTextField subTitleLabel { get; set; }

        [Outlet]
        NSTextField titleField { get; set; }

        [Outlet]
        NSTextField titleLabel { get; set; }

        [Outlet]
        NSTextField updateLabel1 { get; set; }

        [Outlet]
        NSTextField updateLabel2 { get; set; }

        [Outlet]
        NSView updateSuccessView { get; set; }

        [Outlet]
        NSView updatesView { get; set; }

        [Outlet]
        NSView updateView1 { get; set; }

        [Outlet]
        NSLayoutConstraint updateView1HeightConstraint { get; set; }

        [Outlet]
        NSView updateView2 { get; set; }

        [Outlet]
        NSLayoutConstraint updateView2HeightConstraint { get; set; }

        [Outlet]
        NSView updatingView { get; set; }

        [Outlet]
        NSTextField uptodateLabel { get; set; }

        /// <summary>
        /// Disposes each outlet's managed wrapper and nulls the property. The null checks make a
        /// second call, or a call with unconnected outlets, do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cancelAll != null)
            {
                cancelAll.Dispose();
                cancelAll = null;
            }

            if (download1 != null)
            {
                download1.Dispose();
                download1 = null;
            }

            if (download2 != null)
            {
                download2.Dispose();
                download2 = null;
            }

            if (lblUpdatesProgress != null)
            {
                lblUpdatesProgress.Dispose();
                lblUpdatesProgress = null;
            }

            if (OkButton != null)
            {
                OkButton.Dispose();
                OkButton = null;
            }

            if (progressBar != null)
            {
                progressBar.Dispose();
                progressBar = null;
            }

            if (separatorView != null)
            {
                separatorView.Dispose();
                separatorView = null;
            }

            if (subTitleLabel != null)
            {
                subTitleLabel.Dispose();
                subTitleLabel = null;
            }

            if (titleField != null)
            {
                titleField.Dispose();
                titleField = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }

            if (updateLabel1 != null)
            {
                updateLabel1.Dispose();
                updateLabel1 = null;
            }

            if (updateLabel2 != null)
            {
                updateLabel2.Dispose();
                updateLabel2 = null;
            }

            if (updateSuccessView != null)
            {
                updateSuccessView.Dispose();
                updateSuccessView = null;
            }

            if (updatesView != null)
            {
                updatesView.Dispose();
                updatesView = null;
            }

            if (updateView1 != null)
            {
                updateView1.Dispose();
                updateView1 = null;
            }

            if (updateView1HeightConstraint != null)
            {
                updateView1HeightConstraint.Dispose();
                updateView1HeightConstraint = null;
            }

            if (updateView2 != null)
            {
                updateView2.Dispose();
                updateView2 = null;
            }

            if (updateView2HeightConstraint != null)
            {
                updateView2HeightConstraint.Dispose();
                updateView2HeightConstraint = null;
            }

            if (updatingView != null)
            {
                updatingView.Dispose();
                updatingView = null;
            }

            if (uptodateLabel != null)
            {
                uptodateLabel.Dispose();
                uptodateLabel = null;
            }

            if (statusImageView != null)
            {
                statusImageView.Dispose();
                statusImageView = null;
            }
        }
   }
}
