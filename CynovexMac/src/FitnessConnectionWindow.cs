/*
 * Window class that FitnessConnectionWindowController casts its window to. It adds no behaviour,
 * only the native-handle and coder constructors used to create it and a pass-through AwakeFromNib.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using Cynovex.Code.ViewModels;
using WebKit;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.Model.DataLayer;
using TwitterUtil;
using MvvmCross.Platform;
using Cynovex.DataAccessLayer;

namespace CynoVex.Mac
{
	[Register("FitnessConnectionWindow")]
	public class FitnessConnectionWindow : NSWindow
	{
		public FitnessConnectionWindow(IntPtr handle) : base(handle) { }

		[Export("initWithCoder:")]
		public FitnessConnectionWindow(NSCoder coder) : base(coder) { }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
