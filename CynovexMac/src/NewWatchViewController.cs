/*
 * Drives a setup screen where the user chooses between reusing an existing watch's settings,
 * picked from a drop-down list of watch nicknames, or starting new settings. ViewDidLoad styles
 * the views, binds the Next and Back buttons and the list to NewWatchViewModel, and hooks the
 * button and PropertyChanged handlers. Those handlers and ViewDidAppear all use currentViewModel,
 * so they rely on ViewDidLoad having run first. The two view-model flags UseWatchSettings and
 * NewWatchSettings decide which radio image is on, which title colours apply, the colour and title
 * of the watches button, and whether the list is shown.
 */
using System;
using Foundation;
using AppKit;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Cynovex;
using Cynovex.Code.ViewModels;
using System.Linq;
using OxyPlot;

namespace CynoVex.Mac
{
    /// <summary>
    /// MvxViewFor lets MvvmCross pair this controller with NewWatchViewModel, and Register exposes
    /// the class to the Objective-C runtime under this name so a nib can create it.
    /// </summary>
    [MvxViewFor(typeof(NewWatchViewModel))]
    [Register("NewWatchViewController")]
    public class NewWatchViewController : BaseViewController
    {
        /// <summary>
        /// Set in ViewDidLoad by casting ViewModel, so it stays null until then, and also if the
        /// bound view model is a different type.
        /// </summary>
        NewWatchViewModel currentViewModel;
        /// <summary>
        /// Used by the runtime when it wraps an existing native controller.
        /// </summary>
        public NewWatchViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public NewWatchViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the interface from the nib named "NewWatchView" in the main bundle.
        /// </summary>
        public NewWatchViewController() : base("NewWatchView", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// Called from all constructors to initialize the view controller.
        /// </summary>
        void Initialize()
        {
        }

        /// <summary>
        /// Hides the base View with a typed cast, which throws if the loaded root view is not a
        /// NewWatchView.
        /// </summary>
        public new NewWatchView View
        {
            get
            {
                return (NewWatchView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            try
            {
                View.WantsLayer = true;
                View.Layer.BackgroundColor = NSColor.White.CGColor;

                // The "as" cast yields null for another view-model type, so the Title read a few
                // lines below would throw and the rest of setup would fall to the catch block.
                currentViewModel = ViewModel as NewWatchViewModel;

                progressIndicator.WantsLayer = true;
                progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;

                bgView.WantsLayer = true;
                bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;

                titleLabel.StringValue = currentViewModel.Title;

                watchSettingsButton.Title = currentViewModel.KeepSettingsTitle;
                newSettingsButton.Title = currentViewModel.NewSettingsTitle;
        
                nextButton.Title = AppResources.Next;
                backButton.Title = AppResources.Back;

                // Next and Back run the view model's commands through MvvmCross bindings, not
                // through Activated handlers.
                MvxFluentBindingDescriptionSet<NewWatchViewController, NewWatchViewModel> set = this.CreateBindingSet<NewWatchViewController, NewWatchViewModel>();
                set.Bind(nextButton).To(viewModel => viewModel.GoCommand);
                set.Bind(backButton).To(viewModel => viewModel.BackCommand);

                set.Apply();

                // logoBgView gets the untyped ViewModel, not the cast field.
                logoBgView.CreateView(ViewModel, false);

                watchesTableView.WantsLayer = true;
                watchesTableView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;
                // The list starts hidden, and only MyWatchesButton_Activated shows it.
                watchesTableView.EnclosingScrollView.Hidden = true;

                var watchesTableViewSource = new DropDownTableViewSource(watchesTableView, currentViewModel, "NewWatchView");

                // Rows follow WatchNickNamesList through this binding, so changes to that list
                // update the drop-down without code here.
                this.CreateBinding(watchesTableViewSource).For(s => s.DropdownTabsItemSource).To<NewWatchViewModel>(vm => vm.WatchNickNamesList).Apply();

                this.CreateBinding(myWatchesButton).For(s => s.Title).To<NewWatchViewModel>(vm => (vm.MyWatchesTitle)).Apply();
                // Binding by the string "Enabled" ties whether Next can be clicked to the view
                // model's IsNext.
                this.CreateBinding(nextButton).For("Enabled").To<NewWatchViewModel>(vm => vm.IsNext).Apply();

                myWatchesButton.WantsLayer = true;
                myWatchesButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#808185").CGColor;

                Mac_Utility.SetButtonTitleColor(nextButton, NSColor.White);
                watchesTableView.Source = watchesTableViewSource;

                Mac_Utility.SetButtonTitleColor(myWatchesButton, NSColor.White);

                // These subscriptions come after the bindings and styling, so an exception earlier
                // in the try block leaves the buttons and the property-change handler unhooked.
                currentViewModel.PropertyChanged += Handle_PropertyChanged;
                myWatchesButton.Activated += MyWatchesButton_Activated;
                newSettingsButton.Activated += NewSettingsButton_Activated;
                watchSettingsButton.Activated += WatchSettingsButton_Activated;

                // Restores the saved choice when the screen loads. SelectedIndex is used as
                // one-based into WatchNickNamesList: for example, 2 shows element 1 as the button
                // title, while 0 keeps the bound MyWatchesTitle.
                if (currentViewModel.UseWatchSettings)
                {
                    if (currentViewModel.SelectedIndex > 0)
                    {
                        myWatchesButton.Title = currentViewModel.WatchNickNamesList[currentViewModel.SelectedIndex - 1];
                    }

                    watchSettingsButton.Image = NSImage.ImageNamed("radioButton_On");
                    Mac_Utility.SetButtonTitleColor(watchSettingsButton, Mac_Utility.GetColorFromHex("#0ba0c9"));

                    myWatchesButton.WantsLayer = true;
                    myWatchesButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;

                    Mac_Utility.SetButtonTitleColor(myWatchesButton, NSColor.White);
                }
                else
                {
                    newSettingsButton.Image = NSImage.ImageNamed("radioButton_On");
                    Mac_Utility.SetButtonTitleColor(newSettingsButton, Mac_Utility.GetColorFromHex("#0ba0c9"));
                }
            }
            catch(System.Exception er)
            {
                // Any setup failure is only logged at debug level, with the type name, stack trace
                // and exception text joined together, and the screen stays partly configured.
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + er.StackTrace + er);
            }  
        }

        public override void ViewDidLayout()
        {
            base.ViewDidLayout();
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // When NewWatchSettings is already set, both flags are written again so
            // UseWatchSettings is false along with it before the user interacts.
            if(currentViewModel.NewWatchSettings)
            {
                currentViewModel.UseWatchSettings = false;
                currentViewModel.NewWatchSettings = true;
            }
        }

        /// <summary>
        /// Selects the reuse-settings option. It updates the radio images and title colours but
        /// does not change the list's visibility or the watches button's colour.
        /// </summary>
        void WatchSettingsButton_Activated(object sender, EventArgs e)
        {
            currentViewModel.UseWatchSettings = true;
            currentViewModel.NewWatchSettings = false;

            watchSettingsButton.Image = NSImage.ImageNamed("radioButton_On");
            newSettingsButton.Image = NSImage.ImageNamed("radioButton_Off");
            Mac_Utility.SetButtonTitleColor(watchSettingsButton, Mac_Utility.GetColorFromHex("#0ba0c9"));
            Mac_Utility.SetButtonTitleColor(newSettingsButton, NSColor.Black);
        }


        /// <summary>
        /// Selects the new-settings option. It also resets the watches button to its default title
        /// and colour and hides the list, so no watch choice stays on show.
        /// </summary>
        void NewSettingsButton_Activated(object sender, EventArgs e)
        {
            currentViewModel.UseWatchSettings = false;
            currentViewModel.NewWatchSettings = true;

            newSettingsButton.Image = NSImage.ImageNamed("radioButton_On");
            watchSettingsButton.Image = NSImage.ImageNamed("radioButton_Off");
            Mac_Utility.SetButtonTitleColor(newSettingsButton, Mac_Utility.GetColorFromHex("#0ba0c9"));
            Mac_Utility.SetButtonTitleColor(watchSettingsButton, NSColor.Black);

            myWatchesButton.Title = currentViewModel.MyWatchesTitle;
            myWatchesButton.WantsLayer = true;
            myWatchesButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#808185").CGColor;

            watchesTableView.EnclosingScrollView.Hidden = true;
            Mac_Utility.SetButtonTitleColor(myWatchesButton, NSColor.White);
        }

        /// <summary>
        /// Clicking the watches button selects the reuse-settings option as well. Each click flips
        /// the list between shown and hidden, while the radio state stays on reuse.
        /// </summary>
        void MyWatchesButton_Activated(object sender, EventArgs e)
        {
            currentViewModel.UseWatchSettings = true;
            currentViewModel.NewWatchSettings = false;

            newSettingsButton.Image = NSImage.ImageNamed("radioButton_Off");
            watchSettingsButton.Image = NSImage.ImageNamed("radioButton_On");
            Mac_Utility.SetButtonTitleColor(watchSettingsButton, Mac_Utility.GetColorFromHex("#0ba0c9"));
            Mac_Utility.SetButtonTitleColor(newSettingsButton, NSColor.Black);

            Mac_Utility.SetButtonTitleColor(myWatchesButton, NSColor.White);
            myWatchesButton.WantsLayer = true;
            myWatchesButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;

            if (watchesTableView.EnclosingScrollView.Hidden)
            {
                watchesTableView.EnclosingScrollView.Hidden = false;
            }
            else
            {
                watchesTableView.EnclosingScrollView.Hidden = true;
            }
        }

        /// <summary>
        /// Runs on every property change, whatever the property name, and redraws the watches
        /// button from the current flags. It hides the list only when UseWatchSettings is false, so
        /// a shown list stays open while the user picks.
        /// </summary>
        void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (currentViewModel.UseWatchSettings)
                {

                    // Uses the same one-based mapping as ViewDidLoad, so picking a list row that
                    // changes SelectedIndex updates the button title here.
                    if (currentViewModel.SelectedIndex > 0)
                    {
                        myWatchesButton.Title = currentViewModel.WatchNickNamesList[currentViewModel.SelectedIndex - 1];
                    }

                    myWatchesButton.WantsLayer = true;
                    myWatchesButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#50AFD0").CGColor;
                }
                else
                {
                    myWatchesButton.Title = currentViewModel.MyWatchesTitle;
                    myWatchesButton.WantsLayer = true;
                    myWatchesButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#808185").CGColor;
                    watchesTableView.EnclosingScrollView.Hidden = true;
                }
            }
            catch (System.Exception er)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name + er.StackTrace + er);
            }
        }

        /// <summary>
        /// Outlets are filled from the nib when the view loads and are null before that.
        /// </summary>
        [Outlet]
        CustomBackButton backButton { get; set; }

        [Outlet]
        NSView bgView { get; set; }

        [Outlet]
        LaunchSetupTitleView logoBgView { get; set; }

        [Outlet]
        NSButton myWatchesButton { get; set; }

        [Outlet]
        NSButton newSettingsButton { get; set; }

        [Outlet]
        NSButton nextButton { get; set; }

        [Outlet]
        NSView progressIndicator { get; set; }

        [Outlet]
        CustomLaunchSetupTitle titleLabel { get; set; }

        [Outlet]
        NSTableView watchesTableView { get; set; }

        [Outlet]
        NSButton watchSettingsButton { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears it, so calling this a second time does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (backButton != null)
            {
                backButton.Dispose();
                backButton = null;
            }

            if (bgView != null)
            {
                bgView.Dispose();
                bgView = null;
            }

            if (logoBgView != null)
            {
                logoBgView.Dispose();
                logoBgView = null;
            }

            if (myWatchesButton != null)
            {
                myWatchesButton.Dispose();
                myWatchesButton = null;
            }

            if (newSettingsButton != null)
            {
                newSettingsButton.Dispose();
                newSettingsButton = null;
            }

            if (nextButton != null)
            {
                nextButton.Dispose();
                nextButton = null;
            }

            if (progressIndicator != null)
            {
                progressIndicator.Dispose();
                progressIndicator = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }

            if (watchesTableView != null)
            {
                watchesTableView.Dispose();
                watchesTableView = null;
            }

            if (watchSettingsButton != null)
            {
                watchSettingsButton.Dispose();
                watchSettingsButton = null;
            }
        }
    }
}
