/*
 * Provides a window controller base that owns an MvvmCross binding context and shows the same busy
 * overlay and alerts as the view-controller base. Every constructor creates the binding context; a
 * subclass must assign baseViewModel before the window loads, because WindowDidLoad builds the
 * hidden overlay, subscribes to the model's PropertyChanged and makes it the data context.
 * Handle_PropertyChanged toggles the spinner on IsBusy and presents ToastMessage, and Dispose
 * clears all bindings.
 */
using Foundation;
using System;
using System.Web;
using AppKit;
using Cynovex;
using Cynovex.Code.ViewModels;
using CoreGraphics;
using MvvmCross.Binding.BindingContext;
using System.ComponentModel;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace CynoVex.Mac
{
    public class BaseWindowController : NSWindowController, IMvxBindingContextOwner, IMvxDataConsumer
    {

        public BaseViewModel baseViewModel;

        #region Constructors

        public BaseWindowController(IntPtr handle) : base(handle)
        {
            Initialize(string.Empty);
        }

        [Export("initWithCoder:")]
        public BaseWindowController(NSCoder coder) : base(coder)
        {
            Initialize(string.Empty);
        }

        public BaseWindowController(string viewName) : base(viewName)
        {
            Initialize(string.Empty);
        }

        private void Initialize(string bindingText)
        {
            // An empty binding text creates a context with no bindings; the data context is
            // attached later in WindowDidLoad.
            this.CreateBindingContext(bindingText);
        }

        public IMvxBindingContext BindingContext { get; set; }

        /// <summary>
        /// Reads and writes go straight to BindingContext, which each constructor creates before
        /// this can be used.
        /// </summary>
        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Bindings are cleared only on explicit disposal, not on the finalizer path.
            if (disposing)
            {
                BindingContext.ClearAllBindings();
            }

            base.Dispose(disposing);
        }

        #region ProgressDialog
        ProgressView progress;
        BGView progressBgView;

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            try
            {
                var rect = this.Window.Frame;
                // Leaving out Resizable keeps the window size fixed, so the overlay and spinner
                // placed here stay centred without any layout pass.
                Window.StyleMask = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
                progressBgView = new BGView(new CGRect(0,0,rect.Width,rect.Height));
                progressBgView.WantsLayer = true;
                progressBgView.Layer.BackgroundColor = NSColor.Clear.CGColor;

                // For a 600x400 window the overlay is (0,0,600,400) in content-view coordinates
                // and the spinner sits at (284,184,32,32).
                var x = (float)(progressBgView.Frame.X + (progressBgView.Frame.Size.Width / 2));
                var y = (float)(progressBgView.Frame.Y + (progressBgView.Frame.Size.Height / 2));
                progress = new ProgressView(new CGRect(x - 16, y - 16, 32, 32));
                progress.WantsLayer = true;

                progress.Style = NSProgressIndicatorStyle.Spinning;
                progress.ControlSize = NSControlSize.Regular;
                progressBgView.AddSubview(progress);

                Window.ContentView.AddSubview(progressBgView);
                progressBgView.Hidden = true;

                // If baseViewModel is still null this throws, the exception is logged, and no data
                // context is assigned.
                baseViewModel.PropertyChanged += Handle_PropertyChanged;

                IMvxDataConsumer consumer = this;
                if (consumer != null) {
                    // DataContext forwards to BindingContext, so both assignments set the binding
                    // context's data context.
                    consumer.DataContext = baseViewModel;
                }
                BindingContext.DataContext = baseViewModel;
            }
            catch (Exception e)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + e.StackTrace + e.ToString());
            }
        }

        /// <summary>
        /// Virtual so subclasses can react to more properties; an override that skips the base call
        /// loses the overlay and alert handling.
        /// </summary>
        public virtual void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName.Equals("IsBusy"))
                {
                    if (baseViewModel.IsBusy)
                    {
                        // Taking first responder pulls keyboard focus off the controls behind the
                        // overlay.
                        Window.MakeFirstResponder(progress);
                        progressBgView.Hidden = false;
                        progress.Hidden = false;
                        progress.StartAnimation(this);

                    }
                    else
                    {
                        progressBgView.Hidden = true;
                        progress.Hidden = true;
                        progress.StopAnimation(this);
                    }
                }
                else if (e.PropertyName.Equals("ToastMessage"))
                {
                    // A null message is ignored; the no-internet message goes to the view model,
                    // anything else to a sheet on this window.
                    if (baseViewModel.ToastMessage == AppResources.No_internet) {
                        baseViewModel.ShowAlert(baseViewModel.ToastMessage);
                    } else {
                        NSAlert alert = new NSAlert();
                        alert.MessageText = AppResources.alert_title;
                        if(baseViewModel.ToastMessage != null)
                        {
                            alert.InformativeText = baseViewModel.ToastMessage;

                            alert.BeginSheet(Window);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
        #endregion
    }
}
