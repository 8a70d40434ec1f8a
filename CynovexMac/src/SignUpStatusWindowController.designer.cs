// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;

namespace CynoVex.Mac
{
	[Register ("SignUpStatusWindowController")]
	partial class SignUpStatusWindowController
	{
		[Outlet]
		AppKit.NSProgressIndicator loader { get; set; }

		[Outlet]
		AppKit.NSTextField messageLabel { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSTextField pleaseWaitLabel { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }

		/// <summary>
		/// Each outlet is disposed and set to null. The null checks make a second call harmless.
		/// After this runs, any code that touches an outlet sees null.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (pleaseWaitLabel != null) {
				pleaseWaitLabel.Dispose ();
				pleaseWaitLabel = null;
			}

			if (messageLabel != null) {
				messageLabel.Dispose ();
				messageLabel = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (separatorView != null) {
				separatorView.Dispose ();
				separatorView = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (loader != null) {
				loader.Dispose ();
				loader = null;
			}
		}
	}
}
