/*
 * NSWindow subclass registered with the Objective-C runtime as InfoWindow so the nib can create
 * it; it adds nothing beyond the base constructors and nib wake-up.
 */
using System;
using AppKit;
using ObjCRuntime;
using Foundation;
using CoreGraphics;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;
using Cynovex.Code.ViewModels.LaunchModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;

namespace CynoVex.Mac
{
	[Register("InfoWindow")]
	public class InfoWindow : NSWindow
	{
		public InfoWindow(IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public InfoWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
