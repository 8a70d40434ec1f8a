/*
 * Routes MvvmCross navigation requests for the Mac app: a request with a "popup" parameter becomes
 * a sheet on the main window, welcome, home and login requests go to the base presenter, and other
 * view models become the right-hand view of a registered home split view. Show first updates a
 * shared in-progress flag and closes open sheets, sometimes keeping an updates sheet, then picks
 * one of these paths. Until RegisterHost supplies a split view, those other requests fall back to
 * the base presenter. An interrupt-setup message resets the guard that lets the welcome screen be
 * shown once per setup run.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Views.Presenters;
using MvvmCross.Platform;
using Cynovex;
using Cynovex.Code.ViewModels;
using Cynovex.Utility.Messages;
using MvvmCross.Mac.Views;
using MvvmCross.Plugins.Messenger;

namespace CynoVex.Mac
{
    public class CustomPresenter : MvxMacViewPresenter, ICustomPresenter
    {
        /// <summary>
        /// Null until RegisterHost; cleared on welcome and on logout, so later requests use the
        /// base presenter until a split view registers again.
        /// </summary>
        private HomeSplitViewController homeSplitView { get; set; }
        /// <summary>
        /// True once a welcome screen has been shown, until home, login or an interrupt message
        /// resets it; a second welcome request is ignored while it is set.
        /// </summary>
        bool setuplaunched;
        /// <summary>
        /// Token of the interrupt-setup subscription; null until the first Show, and replaced each
        /// time the message arrives.
        /// </summary>
        MvxSubscriptionToken _tokenSetupcomplete;

        public CustomPresenter(NSApplicationDelegate applicationDelegate, NSWindow window) : base(applicationDelegate, window)
        {
        }

        /// <summary>
        /// Delegates to the view creator resolved from the IoC container; Show uses it only on the
        /// split-view path.
        /// </summary>
        protected virtual IMvxMacView GetView(MvxViewModelRequest request)
        {
            return Mvx.Resolve<IMvxMacViewCreator>().CreateView(request);

        }

        /// <summary>
        /// Maps a popup name to its window controller, passing only the values that controller
        /// takes; for example "PINVerificationView" with isForgotPasswordFlow 1 yields new
        /// PINVerificationWindowController(emailID, 1). The workouts argument carries the request's
        /// DataSource value. An unmatched name leaves the controller null, so the window setup
        /// below throws and Show's handler logs it.
        /// </summary>
        private NSWindowController GetCurrentWindowController(string viewName,string viewTitle,string emailID,string Otp,int isForgotPasswordFlow, string name, string screenShareImageData, string workouts,int deleteFromWatch,string alertMessage,bool isFromOnBoarding,int deleteFromCloud)
        {
            NSWindowController windowController = null;

            switch (viewName)
            {
                case "InfoView":
                    windowController = new InfoWindowController();
                    break;

                case "ForgotPasswordView":
                    windowController = new ForgotPasswordWindowController();
                    break;

                case "PINVerificationView":
                    windowController = new PINVerificationWindowController(emailID,isForgotPasswordFlow);
                    break;


                case "CreatePasswordView":
                    windowController = new CreatePasswordWindowController(emailID,Otp);
                    break;

                case "PasswordSuccess":
                    windowController = new PasswordSuccessWindowController(viewTitle);
                    break;

                case "SignUpStatusView":
                    windowController = new SignUpStatusWindowController();
                    break;

                case "WorkoutUploadView":
                    windowController = new WorkoutUploadWindowController(name);
                    break;

                // Shares the password success controller with "PasswordSuccess"; only viewTitle
                // tells the two apart.
                case "WorkoutUploadSuccess":
                    windowController = new PasswordSuccessWindowController(viewTitle);
                    break;

                case "UploadSucess":
                    windowController = new UploadSucessWindowController(viewTitle);
                    break;

                case "WorkoutShareView":
                    windowController = new ScreenshotWindowController(screenShareImageData);
                    break;

                case "WatchSelectionView":
                    windowController = new WatchSelectWindowController();
                    break;

                case "WorkoutsFilterView":
                    windowController = new WorkoutsFilterWindowController();
                    break;

                case "WorkoutsCompareView":
                    windowController = new WorkoutsCompareWindowController(workouts);
                    break;

                case "FitnessConnection":
                    windowController = new FitnessConnectionWindowController(name);
                    break;

                case "UpdatesView":
                    windowController = new UpdatesWindowController(isFromOnBoarding);
                    break;

                case "WorkoutsDeleteView":
                    windowController = new WorkoutsDeleteWindowController(deleteFromWatch,deleteFromCloud);
                    break;
                case "RemoveWatchView":
                    windowController = new RemoveWatchWindowController(name);
                    break;

                case "RestoreWatchList":
                    windowController = new RestoreWatchWindowController();
                    break;

                case "NewWatchFoundView":
                    windowController = new NewWatchFoundWindowController();
                    break;

                case "NetworkStatusView":
                    windowController = new NetworkStatusWindowController(alertMessage);
                    break;

                case "RemoveWatchListView":
                    windowController = new RemoveWatchListWindowController();
                    break;
                case "CloudDrivesPopUpView":
                    windowController = new CloudDrivesPopUpWindowController(isFromOnBoarding);
                    break;

            }

            // Lets the app quit while this window is up as a modal sheet.
            windowController.Window.PreventsApplicationTerminationWhenModal = false;
            // The content view must be layer-backed before its Layer exists to take a background
            // color.
            windowController.Window.ContentView.WantsLayer = true;
            windowController.Window.ContentView.Layer.BackgroundColor = NSColor.White.CGColor;

            return windowController;
        }


        /// <summary>
        /// Each request takes one path after sheet cleanup: a popup sheet, an ignored request, the
        /// base presenter, or the split view's right pane. Any exception, such as a non-numeric
        /// number parameter, is logged and the request is dropped.
        /// </summary>
        public override void Show(MvxViewModelRequest request)
        {
            try
            {
                if (request.ViewModelType == typeof(WelcomeViewModel))
                {
                    // Welcome sets this shared flag, home or workouts clear it, and any other view
                    // model leaves it unchanged.
                    TIConstants.isFTSInProgress = true;
                }
                else if (request.ViewModelType == typeof(HomeViewModel) || request.ViewModelType == typeof(WorkoutsViewModel))
                {
                    TIConstants.isFTSInProgress = false;
                }
                // Subscribes only on the first Show; later subscriptions happen in
                // OnInterruptSetupMessage.
                if (_tokenSetupcomplete == null)
                {
                    _tokenSetupcomplete = Mvx.Resolve<IMvxMessenger>().Subscribe<InterruptSetupMessage>(OnInterruptSetupMessage);
                }

                CustomAppStart.IsWatchSelectionViewShow = false;

                // Closes every open sheet except an updates sheet, which blocks a new-watch
                // request entirely and is closed only by an updates request carrying popup or
                // DismissPopup.
                foreach (NSWindow window in Window.Sheets)
                {
                    if(window.GetType() == typeof(UpdatesWindow))
                    {
                        if(request.ViewModelType == typeof(NewWatchViewModel))
                        {
                            // Returning here also leaves any sheets later in the loop open.
                            return;
                        }
                        else if(request.ViewModelType == typeof(UpdatesViewModel))
                        {
                            if (request.ParameterValues != null && (request.ParameterValues.ContainsKey("popup") || request.ParameterValues.ContainsKey("DismissPopup")))
                            {
                                Window.EndSheet(window);
                                TIConstants.CurrentView = Cynovex.CurrentView.None;
                            }
                        }
                        continue;
                    }
                    Window.EndSheet(window);
                }

                // DismissPopup only closes sheets; nothing new is shown.
                if (request.ParameterValues != null && request.ParameterValues.ContainsKey("DismissPopup"))
                {
                    return;
                }

                if (request.ParameterValues != null && request.ParameterValues.ContainsKey("popup"))
                {
                    // Each value keeps its empty, zero or false default when its key is absent;
                    // int.Parse and bool.Parse throw on malformed text, which drops the popup.
                    string screenShareimageData = "";
                    string viewName = request.ParameterValues["popup"];
                    string viewTitle = "";
                    string emailID = "";
                    string OTP = "";
                    int isForgotPassword = 0;
                    string Name = "";
                    string windowMsg = "";
                    string dataSource = "";
                    int deleteFromWatchVisible = 0;
                    int deleteFromCloudVisible = 0;
                    bool isFromOnBoarding = false;

                    if (request.ParameterValues.ContainsKey("isForgotPassword"))
                    {
                        isForgotPassword = int.Parse(request.ParameterValues["isForgotPassword"]);
                    }
                    if (request.ParameterValues.ContainsKey("ViewTitle"))
                    {
                        viewTitle = request.ParameterValues["ViewTitle"];
                    }
                    if (request.ParameterValues.ContainsKey("Email"))
                    {
                        emailID = request.ParameterValues["Email"];
                    }
                    if (request.ParameterValues.ContainsKey("OTP"))
                    {
                        OTP = request.ParameterValues["OTP"];
                    }
                    if (request.ParameterValues.ContainsKey("Name"))
                    {
                        Name = request.ParameterValues["Name"];
                    }
                    if (request.ParameterValues.ContainsKey("BytesData"))
                    {
                        screenShareimageData = request.ParameterValues["BytesData"];
                    }
                    if (request.ParameterValues.ContainsKey("DataSource"))
                    {
                        dataSource = request.ParameterValues["DataSource"];
                    }
                    if (request.ParameterValues.ContainsKey("DeleteFromWatchVisible"))
                    {
                        deleteFromWatchVisible = int.Parse(request.ParameterValues["DeleteFromWatchVisible"]);
                    }
                    if (request.ParameterValues.ContainsKey("DeleteFromCloudVisible"))
                    {
                        deleteFromCloudVisible = int.Parse(request.ParameterValues["DeleteFromCloudVisible"]);
                    }
                    if (request.ParameterValues.ContainsKey("message"))
                    {
                        windowMsg = request.ParameterValues["message"];
                    }
                    if (request.ParameterValues.ContainsKey("IsFromOnBoarding"))
                    {
                        isFromOnBoarding = bool.Parse(request.ParameterValues["IsFromOnBoarding"]);
                    }
                    var windowController = GetCurrentWindowController(viewName,viewTitle,emailID,OTP,isForgotPassword, Name, screenShareimageData, dataSource,deleteFromWatchVisible,windowMsg,isFromOnBoarding, deleteFromCloudVisible);


                    // The sheet opens only for an authorized user and only when no sheet survived
                    // the loop above, such as a kept updates sheet; a null Sheets array also skips
                    // it.
                    if (!TIConstants.IsUserUnAuthorized)
                    {
                        if (Window.Sheets?.Length == 0)
                        {
                            Window.BeginSheet(windowController?.Window, handler);
                        }

                    }

                    return;

                }
                else if (request.ViewModelType == typeof(HomeViewModel) && request.ParameterValues != null && request.ParameterValues.ContainsKey("DeviceStatusString") && homeSplitView != null)
                {
                    // A home request carrying DeviceStatusString is ignored once a split view is
                    // registered; without one it falls through to the home branch below.
                    return;
                }
                else if (request.ViewModelType == typeof(WelcomeViewModel))
                {
                    // Welcome is shown once until home, login or an interrupt message resets the
                    // flag; clearing the split view sends later requests to the base presenter.
                    if (!setuplaunched)
                    {
                        setuplaunched = true;
                        homeSplitView = null;
                        base.Show(request);
                    }
                    return;
                }
                else if (request.ViewModelType == typeof(HomeViewModel) || request.ViewModelType == typeof(LoginViewModel))
                {
                    // Reaching home or login ends the setup run, so a later welcome request is
                    // shown again.
                    setuplaunched = false;

                    if (request.ParameterValues != null && request.ParameterValues.ContainsKey("Logout"))
                    {
                        homeSplitView = null;
                    }
                    base.Show(request);
                    return;

                }
                else
                {

                    // With a split view registered, the requested view replaces the right pane
                    // instead of opening through the base presenter.
                    if (homeSplitView != null)
                    {
                        var backView = homeSplitView.GetCurrentView();
                        // A workouts request while a workouts view already exists calls
                        // SetRight(null) and creates no new view.
                        if (homeSplitView.IsWorkoutsViewExist() && request.ViewModelType == typeof(WorkoutsViewModel))
                        {
                            homeSplitView.SetRight(null);
                            return;
                        }

                        var rightView = GetView(request) as NSViewController;
                        // Skips the swap when the created view is the one already on the right,
                        // compared by reference.
                        if (backView != null && backView == rightView.View)
                        {
                            return;
                        }

                        homeSplitView.SetRight(rightView.View);
                    }
                    else
                    {
                        // Without a split view, a workouts request is dropped.
                        if (request.ViewModelType == typeof(WorkoutsViewModel))
                        {
                            return;
                        }

                        base.Show(request);
                        return;

                    }

                }
          
            }
            catch (Exception e)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + e.StackTrace + e.ToString());

            }
        }


        /// <summary>
        /// Completion callback for BeginSheet; the modal response is ignored.
        /// </summary>
        private void handler(nint obj)
        {
            
        }


        /// <summary>
        /// Stores the split view that later non-home requests place their views into; a new call
        /// replaces the previous one.
        /// </summary>
        public void RegisterHost(HomeSplitViewController splitView)
        {
            homeSplitView = splitView;
        }
        
        

        /// <summary>
        /// Resets the welcome guard so setup can start again, then replaces the subscription with a
        /// fresh one; being virtual, a subclass can change this reset.
        /// </summary>
        public virtual void OnInterruptSetupMessage(InterruptSetupMessage obj)
        {
            if (_tokenSetupcomplete != null)
            {
                Mvx.Resolve<IMvxMessenger>().Unsubscribe<InterruptSetupMessage>(_tokenSetupcomplete);
                _tokenSetupcomplete = null;
            }
            setuplaunched = false;
            _tokenSetupcomplete = Mvx.Resolve<IMvxMessenger>().Subscribe<InterruptSetupMessage>(OnInterruptSetupMessage);
        }

    }

}
