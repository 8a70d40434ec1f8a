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
	[Register ("CreatePasswordWindowController")]
	partial class CreatePasswordWindowController
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField currentPasswordField { get; set; }

		[Outlet]
		AppKit.NSTextField currentPasswordTextField { get; set; }

		[Outlet]
		AppKit.NSView currentPswdBGView { get; set; }

		[Outlet]
		AppKit.NSLayoutConstraint currentPWDHeightConstraint { get; set; }

		[Outlet]
		AppKit.NSView password1BGView { get; set; }

		[Outlet]
		AppKit.NSTextField password1Field { get; set; }

		[Outlet]
		AppKit.NSTextField password1TextField { get; set; }

		[Outlet]
		AppKit.NSView password2BGView { get; set; }

		[Outlet]
		AppKit.NSTextField password2Field { get; set; }

		[Outlet]
		AppKit.NSTextField password2TextField { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }

		[Outlet]
		AppKit.NSButton showPwdButton { get; set; }

		[Outlet]
		AppKit.NSButton submitButton { get; set; }

		[Outlet]
		AppKit.NSView titleBGView { get; set; }

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (currentPasswordField != null) {
				currentPasswordField.Dispose ();
				currentPasswordField = null;
			}

			if (currentPasswordTextField != null) {
				currentPasswordTextField.Dispose ();
				currentPasswordTextField = null;
			}

			if (currentPswdBGView != null) {
				currentPswdBGView.Dispose ();
				currentPswdBGView = null;
			}

			if (currentPWDHeightConstraint != null) {
				currentPWDHeightConstraint.Dispose ();
				currentPWDHeightConstraint = null;
			}

			if (password1BGView != null) {
				password1BGView.Dispose ();
				password1BGView = null;
			}

			if (password1Field != null) {
				password1Field.Dispose ();
				password1Field = null;
			}

			if (password1TextField != null) {
				password1TextField.Dispose ();
				password1TextField = null;
			}

			if (password2BGView != null) {
				password2BGView.Dispose ();
				password2BGView = null;
			}

			if (password2Field != null) {
				password2Field.Dispose ();
				password2Field = null;
			}

			if (password2TextField != null) {
				password2TextField.Dispose ();
				password2TextField = null;
			}

			if (separatorView != null) {
				separatorView.Dispose ();
				separatorView = null;
			}

			if (showPwdButton != null) {
				showPwdButton.Dispose ();
				showPwdButton = null;
			}

			if (submitButton != null) {
				submitButton.Dispose ();
				submitButton = null;
			}

			if (titleBGView != null) {
				titleBGView.Dispose ();
				titleBGView = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}
		}
	}
}
