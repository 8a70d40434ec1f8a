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
	[Register ("CustomWorkoutsTableViewCell")]
	partial class CustomWorkoutsTableViewCell
	{
		[Outlet]
		AppKit.NSTextField categoryDataTextField { get; set; }

		[Outlet]
		AppKit.NSComboBox categoryDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField distanceLabel { get; set; }

		[Outlet]
		AppKit.NSTextField mileLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox repeatCountDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField repeatLabel { get; set; }

		[Outlet]
		AppKit.NSTextField segmentLabel { get; set; }

		[Outlet]
		AppKit.NSView seperatorView1 { get; set; }

		[Outlet]
		AppKit.NSView seperatorView2 { get; set; }

		[Outlet]
		AppKit.NSComboBox targetDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField targetDropdownTextField { get; set; }

		[Outlet]
		AppKit.NSTextField targetLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox warmUpDropdown { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (categoryDataTextField != null) {
				categoryDataTextField.Dispose ();
				categoryDataTextField = null;
			}

			if (categoryDropdown != null) {
				categoryDropdown.Dispose ();
				categoryDropdown = null;
			}

			if (distanceLabel != null) {
				distanceLabel.Dispose ();
				distanceLabel = null;
			}

			if (mileLabel != null) {
				mileLabel.Dispose ();
				mileLabel = null;
			}

			if (repeatCountDropdown != null) {
				repeatCountDropdown.Dispose ();
				repeatCountDropdown = null;
			}

			if (repeatLabel != null) {
				repeatLabel.Dispose ();
				repeatLabel = null;
			}

			if (segmentLabel != null) {
				segmentLabel.Dispose ();
				segmentLabel = null;
			}

			if (targetDropdown != null) {
				targetDropdown.Dispose ();
				targetDropdown = null;
			}

			if (targetDropdownTextField != null) {
				targetDropdownTextField.Dispose ();
				targetDropdownTextField = null;
			}

			if (targetLabel != null) {
				targetLabel.Dispose ();
				targetLabel = null;
			}

			if (warmUpDropdown != null) {
				warmUpDropdown.Dispose ();
				warmUpDropdown = null;
			}

			if (seperatorView1 != null) {
				seperatorView1.Dispose ();
				seperatorView1 = null;
			}

			if (seperatorView2 != null) {
				seperatorView2.Dispose ();
				seperatorView2 = null;
			}
		}
	}
}
