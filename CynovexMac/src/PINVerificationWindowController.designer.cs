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
	[Register ("PINVerificationWindowController")]
	partial class PINVerificationWindowController
	{
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnVerify { get; set; }

		[Outlet]
		AppKit.NSView pinBGView { get; set; }

		[Outlet]
		AppKit.NSTextField pinText { get; set; }

		[Outlet]
		AppKit.NSView seperatorView { get; set; }

		[Outlet]
		AppKit.NSTextField subTitleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}

			if (btnVerify != null) {
				btnVerify.Dispose ();
				btnVerify = null;
			}

			if (pinText != null) {
				pinText.Dispose ();
				pinText = null;
			}

			if (seperatorView != null) {
				seperatorView.Dispose ();
				seperatorView = null;
			}

			if (pinBGView != null) {
				pinBGView.Dispose ();
				pinBGView = null;
			}

			if (subTitleLabel != null) {
				subTitleLabel.Dispose ();
				subTitleLabel = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}
		}
	}
}
