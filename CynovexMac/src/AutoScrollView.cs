/*
 * Custom NSView that a nib can instantiate through its registered name; both native constructors
 * call Initialize, which is currently empty.
 */
using System;
using Foundation;
using AppKit;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using CynoVex;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;

namespace CynoVex.Mac
{
	[Register("AutoScrollView")]
	public class AutoScrollView : NSView
	{
		public AutoScrollView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public AutoScrollView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
           
		}
	}
}
