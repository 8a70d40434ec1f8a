/*
 * Native-backed view for the fitness sites screen whose constructors both call an Initialize
 * method with no body.
 */
using System;
using Foundation;
using MvvmCross.Binding.Mac.Views;

namespace CynoVex.Mac
{
	[Register ("FitnessSitesView")]
	public class FitnessSitesView : MvxView
	{
		public FitnessSitesView(IntPtr handle) : base(handle) {
			Initialize();
		}

		[Export("initWithCoder:")]
		public FitnessSitesView(NSCoder coder) : base(coder) {
			Initialize();
		}

		void Initialize() {

		}
	}
}
