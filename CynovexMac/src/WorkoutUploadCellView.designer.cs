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
	partial class WorkoutUploadCellView
	{
		[Outlet]
		public AppKit.NSButton checkBox { get; private set; }


		[Outlet]
		AppKit.NSImageView uploadStatusImageView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (checkBox != null) {
				checkBox.Dispose ();
				checkBox = null;
			}

			if (uploadStatusImageView != null) {
				uploadStatusImageView.Dispose ();
				uploadStatusImageView = null;
			}
		}
	}
}
