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
    [Register ("PasswordSuccessWindowController")]
    partial class PasswordSuccessWindowController
    {
		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSImageView statusImageView { get; set; }

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (statusImageView != null) {
				statusImageView.Dispose ();
				statusImageView = null;
			}
		}
	}
}
