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
	partial class WorkoutsFilterWindowController
	{
		[Outlet]
		AppKit.NSButton allSport { get; set; }

		[Outlet]
		AppKit.NSButton bikeSport { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton FilterButton { get; set; }

		[Outlet]
		AppKit.NSButton multiSport { get; set; }

		[Outlet]
		AppKit.NSButton otherSport { get; set; }

		[Outlet]
		AppKit.NSButton runSport { get; set; }

		[Outlet]
		AppKit.NSView separatorLine { get; set; }

		[Outlet]
		AppKit.NSButton swimSport { get; set; }

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (runSport != null) {
				runSport.Dispose ();
				runSport = null;
			}

			if (bikeSport != null) {
				bikeSport.Dispose ();
				bikeSport = null;
			}

			if (swimSport != null) {
				swimSport.Dispose ();
				swimSport = null;
			}

			if (otherSport != null) {
				otherSport.Dispose ();
				otherSport = null;
			}

			if (multiSport != null) {
				multiSport.Dispose ();
				multiSport = null;
			}

			if (allSport != null) {
				allSport.Dispose ();
				allSport = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (FilterButton != null) {
				FilterButton.Dispose ();
				FilterButton = null;
			}

			if (separatorLine != null) {
				separatorLine.Dispose ();
				separatorLine = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}
		}
	}
}
