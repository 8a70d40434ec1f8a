/*
 * Registers an empty bindable view named TallView for creation from a native handle or coder.
 */
using System;
using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	using MvvmCross.Binding.Mac.Views;

	[Register("TallView")]
	public class TallView : MvxView
    {
		public TallView (IntPtr handle) : base (handle)
        {
			this.Initialize();
		}

		[Export("initWithCoder:")]
		public TallView(NSCoder coder) : base(coder)
		{
			this.Initialize();
		}

		void Initialize()
		{
		}
    }
}
