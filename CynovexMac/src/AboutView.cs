/*
 * Native-backed view for the about screen whose two constructors both call an Initialize method
 * with no body.
 */
using System;
using Foundation;
using MvvmCross.Binding.Mac.Views;

namespace CynoVex.Mac
{
	[Register ("AboutView")]
	public class AboutView : MvxView
	{
		public AboutView(IntPtr handle) : base(handle) {
			Initialize();
		}

		[Export("initWithCoder:")]
		public AboutView(NSCoder coder) : base(coder) {
			Initialize();
		}

		void Initialize() {

		}
	}
}
