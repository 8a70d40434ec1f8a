/*
 * Provides a base view controller that covers its view with a spinner overlay while the view model
 * is busy and shows alerts the view model raises. ViewDidLoad builds the hidden overlay and
 * subscribes to PropertyChanged; Handle_PropertyChanged shows or hides it on IsBusy and presents
 * ToastMessage, and ViewDidLayout keeps it sized and centred. ViewWillDisappear saves pending
 * watch settings in the background while the spinner runs, and failures are logged through
 * ILoggerService rather than rethrown.
 */
using System;

using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Mac.Views;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using Cynovex.Code.ViewModels;
using Cynovex.Code.Utility;
using Cynovex;
using MvvmCross.Core.ViewModels;
using CoreGraphics;
using MvvmCross.Platform;
using System.ComponentModel;

namespace CynoVex.Mac
{
    /// <summary>
    /// Spinner whose empty MouseDown override consumes mouse-down events instead of passing them to
    /// the next responder.
    /// </summary>
    internal class ProgressView : NSProgressIndicator
    {
        public ProgressView(CoreGraphics.CGRect frame) : base(frame) { }

        public override void MouseDown(NSEvent theEvent)
        {

        }
    }

    /// <summary>
    /// Overlay backing view; its empty MouseDown keeps clicks from reaching the controls underneath
    /// while it is visible.
    /// </summary>
    internal class BGView : NSView
    {
        public BGView(CoreGraphics.CGRect frame) : base(frame) { }

        public override void MouseDown(NSEvent theEvent)
        {

        }
    }

    [MvxViewFor(typeof(Cynovex.Code.ViewModels.BaseViewModel))]
    public class BaseViewController : MvxViewController
    {
        private ProgressView progress;
        private BGView progressBgView;

        public BaseViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public BaseViewController(NSCoder coder) : base(coder)
        {
        }

        public BaseViewController(string viewName, NSBundle bundle) : base(viewName, bundle)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            try
            {
				var rect = this.View.Frame;
				this.View.WantsLayer = true;
				this.View.Layer.BackgroundColor = NSColor.White.CGColor;

				progressBgView = new BGView(this.View.Frame);
				progressBgView.WantsLayer = true;
				progressBgView.Layer.BackgroundColor = NSColor.Clear.CGColor;

				// First placement uses Frame, in superview coordinates; ViewDidLayout recomputes
				// it from Bounds. A frame at (0,0) sized 400x300 puts the spinner at
				// (184,134,32,32).
				var x = (float)(this.View.Frame.X + (rect.Size.Width / 2));
				var y = (float)(this.View.Frame.Y + (rect.Size.Height / 2));
                progress = new ProgressView(new CGRect(x - 16, y - 16, 32, 32));
                progress.WantsLayer = true;

                progress.Style = NSProgressIndicatorStyle.Spinning;
                progress.SizeToFit();
                progress.ControlSize = NSControlSize.Regular;
				progressBgView.AddSubview (progress);

				AppDelegate.appDelegate._window.ContentView.AddSubview(progressBgView);
				this.View.AddSubview (progressBgView);
				progressBgView.Hidden = true;
			}
            catch (Exception e)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + e.StackTrace + e.ToString());
            }

            ((BaseViewModel)ViewModel).PropertyChanged += Handle_PropertyChanged;
        }

        public override async void ViewWillDisappear()
        {
            try {
                // The flag is cleared before saving, so a save that throws is not repeated on the
                // next disappearance.
                if (SettingsManagerValueSetter.isPropertyChanged) {
                    SettingsManagerValueSetter.isPropertyChanged = false;
                    ((BaseViewModel)ViewModel).IsBusy = true;
                    // Setting IsBusy first shows the overlay through Handle_PropertyChanged; the
                    // save runs off the main thread so the spinner keeps animating, and IsBusy is
                    // reset on success or in the catch.
                    await System.Threading.Tasks.Task.Run(() =>
                        SettingsManagerValueSetter.SaveWatchSettings(false));
                    ((BaseViewModel)ViewModel).IsBusy = false;
                    ((BaseViewModel)ViewModel).SyncWatchSettings ();
                }
            } catch(Exception ex) {
                ((BaseViewModel)ViewModel).IsBusy = false;
                Mvx.Resolve<ILoggerService> ().Debug (ex.ToString ());
            }
            // Because of the await above, the base call runs only after any save has finished.
            base.ViewWillDisappear();
        }

		public override void ViewDidLayout()
		{
			base.ViewDidLayout();
            try
            {
                // Recentres the 32-point spinner on every layout so it follows resizes; bounds of
                // 500x400 give (234,184,32,32).
                var x = (float)(this.View.Bounds.X + (View.Bounds.Size.Width / 2));
                var y = (float)(this.View.Bounds.Y + (View.Bounds.Size.Height / 2));
                progress.Frame = (new CGRect(x - 16, y - 16, 32, 32));
                progressBgView.Frame = View.Bounds;

            }
            catch (Exception e)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + e.StackTrace + e.ToString());
            }
		}

        void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only IsBusy and ToastMessage are handled; other property names are ignored.
                if (e.PropertyName.Equals("IsBusy"))
                {
                    if (((BaseViewModel)ViewModel).IsBusy)
                    {
                        // Taking first responder moves keyboard focus off the controls covered by
                        // the overlay.
                        AppDelegate.appDelegate._window.MakeFirstResponder(progress);
                        View.Window.MakeFirstResponder(progress);
                        progress.Hidden = false;
                        progressBgView.Hidden = false;
                        progress.StartAnimation(this);

                    }
                    else
                    {
                        progressBgView.Hidden = true;
                        progress.Hidden = true;
                        progress.StopAnimation(this);
                    }
                } else if(e.PropertyName.Equals("ToastMessage"))
				{
					// The no-internet message goes to the view model's ShowAlert; any other
					// message becomes a sheet on this view's window, and a null message shows
					// nothing.
					if (((BaseViewModel)ViewModel).ToastMessage == AppResources.No_internet) {
						((BaseViewModel)ViewModel).ShowAlert(((BaseViewModel)ViewModel).ToastMessage);
					} else {
						NSAlert alert = new NSAlert();
						alert.MessageText = AppResources.alert_title;
						if(((BaseViewModel)ViewModel).ToastMessage != null)
						{
							alert.InformativeText = ((BaseViewModel)ViewModel).ToastMessage;
							alert.BeginSheet(View.Window);
						}
					}
				}


            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
