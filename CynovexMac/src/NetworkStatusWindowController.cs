/*
 * Shows a network status alert window built from a message string. The message constructor loads
 * the window, creates a NetworkStatusViewModel from the message, and binds the title, subtitle and
 * OK command to the window's controls. The gray separator and the white button title are styled in
 * code.
 */
using System;

using Foundation;
using AppKit;
using Cynovex.Code.ViewModels.HomeModels;
using MvvmCross.Binding.BindingContext;

namespace CynoVex.Mac
{
	[Register("NetworkStatusWindowController")]
	public class NetworkStatusWindowController : BaseWindowController
	{
        /// <summary>
        /// Message handed to the view model; it is set before Initialize runs, because Initialize
        /// reads it.
        /// </summary>
        string AlertMessage;
        Cynovex.Code.ViewModels.HomeModels.NetworkStatusViewModel currentViewModel;

		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSTextField lblTitle { get; set; }

		[Outlet]
		AppKit.NSTextField lbsNetworkStatus { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and nulls it, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (lblTitle != null)
			{
				lblTitle.Dispose();
				lblTitle = null;
			}

			if (lbsNetworkStatus != null)
			{
				lbsNetworkStatus.Dispose();
				lbsNetworkStatus = null;
			}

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
		}

        public NetworkStatusWindowController(IntPtr handle) : base(handle)
        {
		}

		[Export("initWithCoder:")]
		public NetworkStatusWindowController(NSCoder coder) : base(coder)
		{
		}

		public NetworkStatusWindowController(string message) : base("NetworkStatusWindow")
		{
            AlertMessage = message;
			Initialize();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}


		public new NetworkStatusWindow Window
		{
			get
			{
				return (NetworkStatusWindow)base.Window;
			}
		}

		/// <summary>
		/// Run by the message constructor only: the IntPtr and NSCoder constructors have no window
		/// or outlets yet.
		/// </summary>
		void Initialize()
		{
            currentViewModel = new Cynovex.Code.ViewModels.HomeModels.NetworkStatusViewModel(AlertMessage);
            // The same view model is also stored in the base class field, before the bindings
            // below are made.
            baseViewModel = currentViewModel;
            Window.ContentView.WantsLayer = true;
            btnCancel.Title = currentViewModel.ButtonTitle;
            // WantsLayer must come first, because the separator's Layer, whose colour is set next,
            // exists only once the view is layer-backed.
            separatorView.WantsLayer = true;
            separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
            Mac_Utility.SetButtonTitleColor(btnCancel, NSColor.White);
            this.CreateBinding(lblTitle).To((NetworkStatusViewModel vm) => vm.Title).Apply();
            this.CreateBinding(lbsNetworkStatus).To((NetworkStatusViewModel vm) => vm.SubTitle).Apply();
            this.CreateBinding(btnCancel).To((NetworkStatusViewModel vm) => vm.OKCommand).Apply();
        }     
	}
}
