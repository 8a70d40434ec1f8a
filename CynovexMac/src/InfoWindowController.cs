/*
 * Window controller for a simple message window loaded from the InfoWindow nib. When the window
 * loads, it creates its own InfoViewModel, draws a gray separator, and binds the title label,
 * subtitle label and OK button to that model. The designer outlets are released by disposing each
 * one and setting it to null.
 */
using System;
using AppKit;
using ObjCRuntime;
using Foundation;
using CoreGraphics;
using MvvmCross.Core.ViewModels;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;
using Cynovex.Code.ViewModels.LaunchModels;
using MvvmCross.Binding.BindingContext;

namespace CynoVex.Mac
{
	[Register("InfoWindowController")]
	public class InfoWindowController : BaseWindowController
	{
		InfoViewModel currentViewModel;
		public InfoWindowController(IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public InfoWindowController(NSCoder coder) : base(coder)
		{
		}
		public InfoWindowController() : base("InfoWindow")
		{
			
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

		public new InfoWindow Window {
			get { return (InfoWindow)base.Window; }
		}

		/// <summary>
		/// The view model is assigned to baseViewModel before base.WindowDidLoad, so it is already
		/// in place when the base runs. Layers are turned on before use because the separator's
		/// gray comes from its layer background.
		/// </summary>
		public override void WindowDidLoad ()
		{
			currentViewModel = new InfoViewModel ();
			this.baseViewModel = currentViewModel;
			base.WindowDidLoad ();
			Window.ContentView.WantsLayer = true;
			separatorView.WantsLayer = true;
			separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;

			this.CreateBinding (titleLabel).To<InfoViewModel> (vm => vm.Title).Apply ();
			this.CreateBinding (subTitleLabel).To<InfoViewModel> (vm => vm.SubTitle).Apply ();
			this.CreateBinding (okButton).To<InfoViewModel> (vm => vm.OKCommand).Apply ();
			Mac_Utility.SetButtonTitleColor (okButton, NSColor.White);
		}

		[Outlet]
		NSButton okButton { get; set; }

		[Outlet]
		NSView separatorView { get; set; }

		[Outlet]
		NSTextField subTitleLabel { get; set; }

		[Outlet]
		NSTextField titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (separatorView != null) {
				separatorView.Dispose ();
				separatorView = null;
			}

			if (subTitleLabel != null) {
				subTitleLabel.Dispose ();
				subTitleLabel = null;
			}
		}
	}
}
