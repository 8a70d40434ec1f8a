/*
 * Controller for the about screen, tied to AboutViewModel. It sets the title and gives the table a
 * white layer. It registers two cell nibs and binds a SettingsTableViewSource to the view model's
 * SettingsItemSource. After setup it starts the view model's watch sync time lookup without
 * waiting for it and logs any failure.
 */
using System;
using Foundation;
using AppKit;
using System.Diagnostics;
using Cynovex.Code.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Cynovex;
using MvvmCross.Binding.Mac.Views;
using MvvmCross.Binding.Mac.Binding;

namespace CynoVex.Mac
{
	[MvvmCross.Core.ViewModels.MvxViewFor(typeof (AboutViewModel))]
    [Register("AboutViewController")]
    public class AboutViewController : BaseViewController
    {
		/// <summary>
		/// Set with an as-cast in ViewDidLoad, so it is null when the bound view model is some
		/// other type.
		/// </summary>
		private AboutViewModel currentViewModel;

        public AboutViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public AboutViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public AboutViewController() : base("AboutView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {

        }
        #region Props
        /// <summary>
        /// Hides the base View with a direct cast, so it throws InvalidCastException if the loaded
        /// view is not an AboutView.
        /// </summary>
        public new AboutView View
        {
            get { return (AboutView)base.View; }
        }
        #endregion
        //aboutTableView
        [Outlet]
        AppKit.NSTableView aboutTableView { get; set; }

        //title
        [Outlet]
        NSTextField title { get; set; }
        #region NSViewController
		
		public override async void ViewDidLoad()
        {
            base.ViewDidLoad();
			currentViewModel = ViewModel as AboutViewModel;
			View.WantsLayer = true;
			title.StringValue = AppResources.About;

			aboutTableView.WantsLayer = true;
			aboutTableView.Layer.BackgroundColor = NSColor.White.CGColor;
			 
			// Both cell nibs are registered before the source is created and assigned to the
			// table.
			aboutTableView.RegisterNib (TitleWithArrowCellView.Nib, TitleWithArrowCellView.Key);
			aboutTableView.RegisterNib (TitleWithTextCellView.Nib, TitleWithTextCellView.Key);

			var tableSource = new SettingsTableViewSource (aboutTableView, null);
			var set = this.CreateBinding (tableSource);

			set.For(s => s.SettingsItemSource).To<AboutViewModel>(vm => vm.SettingsItemSource).Apply();
			
			aboutTableView.Source = tableSource;
			// Not awaited, so ViewDidLoad returns while the lookup is still running.
			GetWatchLastSyncTime ();
		  }

		private async void GetWatchLastSyncTime () {
			// A null currentViewModel also fails here and lands in the catch, so no exception
			// escapes this async void method.
			try {
				await currentViewModel.GetWatchLastSyncTime();
			} catch (Exception e) {
				Mvx.Resolve<ILoggerService>().Debug (GetType().Name + e.StackTrace + e);
			}
		}

        #endregion

        void ReleaseDesignerOutlets ()
        {
            if (title != null) {
                title.Dispose ();
                title = null;
            }

            if (aboutTableView != null) {
                aboutTableView.Dispose ();
                aboutTableView = null;
            }
        }
    }
}
