/*
 * Native-backed view for the custom workouts screen. It declares outlets for its labels, separator
 * and a scroll view, and both constructors call an Initialize method that has no body.
 */
using Foundation;
using System.CodeDom.Compiler;
using AppKit;
using MvvmCross.Binding;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Mac.Binding;
using System;
using MvvmCross.Binding.Mac.Views;

namespace CynoVex.Mac
{
	[Register ("CustomWorkoutsView")]
	public class CustomWorkoutsView : MvxView 
	{

		public CustomWorkoutsView(IntPtr handle) : base(handle) {
			Initialize();
		}

		[Export("initWithCoder:")]
		public CustomWorkoutsView(NSCoder coder) : base(coder) {
			Initialize();
		}

		void Initialize() {

		}

		
		[Outlet]
		AppKit.NSTextField cancelLabel { get; set; }

		[Outlet]
		AppKit.NSTextField category { get; set; }

		[Outlet]
		AppKit.NSView seperatorView { get; set; }

		[Outlet]
		AppKit.NSTextField sportType { get; set; }


		[Outlet]
		AppKit.NSScrollView tableView { get; set; }

		[Outlet]
		AppKit.NSTextField title { get; set; }

		
		/// <summary>
		/// Disposes each outlet that is still set and then nulls it; the null checks mean a
		/// repeated call finds nothing left to dispose.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (cancelLabel != null) {
				cancelLabel.Dispose ();
				cancelLabel = null;
			}

			if (category != null) {
				category.Dispose ();
				category = null;
			}
			if (sportType != null) {
				sportType.Dispose ();
				sportType = null;
			}

			if (tableView != null) {
				tableView.Dispose ();
				tableView = null;
			}

			if (title != null) {
				title.Dispose ();
				title = null;
			}

			if (seperatorView != null) {
				seperatorView.Dispose ();
				seperatorView = null;
			}
		}
	}
}
