// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;
using AppKit;
using System.Linq;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;

namespace CynoVex.Mac
{
	partial class WorkoutCellView
	{
		[Outlet]
		AppKit.NSView cellSeparatorView { get; set; }

		[Outlet]
		AppKit.NSImageView image { get; set; }

		[Outlet]
		public AppKit.NSTextField lblCalories { get; private set; }

		[Outlet]
		AppKit.NSTextField lblDate { get; set; }

		[Outlet]
		public AppKit.NSTextField lblDistance { get; private set; }

		[Outlet]
		AppKit.NSTextField lblDuration { get; set; }

		[Outlet]
		public AppKit.NSTextField lblTime { get; private set; }

		[Outlet]
		public AppKit.NSTextField lblTitle { get; private set; }

		[Outlet]
		AppKit.NSButton moreButton { get; set; }

		[Outlet]
		public AppKit.NSButton selectCheckBox { get; private set; }

		[Outlet]
		AppKit.NSView separator { get; set; }

		[Outlet]
		AppKit.NSView separator1 { get; set; }

		[Outlet]
		AppKit.NSView separator2 { get; set; }

		[Outlet]
		AppKit.NSView separator3 { get; set; }

		[Outlet]
		AppKit.NSView separator4 { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (separator4 != null) {
				separator4.Dispose ();
				separator4 = null;
			}

			if (lblDate != null) {
				lblDate.Dispose ();
				lblDate = null;
			}

			if (cellSeparatorView != null) {
				cellSeparatorView.Dispose ();
				cellSeparatorView = null;
			}

			if (image != null) {
				image.Dispose ();
				image = null;
			}

			if (lblCalories != null) {
				lblCalories.Dispose ();
				lblCalories = null;
			}

			if (lblDistance != null) {
				lblDistance.Dispose ();
				lblDistance = null;
			}

			if (lblDuration != null) {
				lblDuration.Dispose ();
				lblDuration = null;
			}

			if (lblTime != null) {
				lblTime.Dispose ();
				lblTime = null;
			}

			if (lblTitle != null) {
				lblTitle.Dispose ();
				lblTitle = null;
			}

			if (moreButton != null) {
				moreButton.Dispose ();
				moreButton = null;
			}

			if (selectCheckBox != null) {
				selectCheckBox.Dispose ();
				selectCheckBox = null;
			}

			if (separator != null) {
				separator.Dispose ();
				separator = null;
			}

			if (separator1 != null) {
				separator1.Dispose ();
				separator1 = null;
			}

			if (separator2 != null) {
				separator2.Dispose ();
				separator2 = null;
			}

			if (separator3 != null) {
				separator3.Dispose ();
				separator3 = null;
			}

		}
	}
}
