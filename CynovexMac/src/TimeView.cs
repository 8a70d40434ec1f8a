using System;
using System.Linq;
using Foundation;
using AppKit;
using MvvmCross.Binding.Mac.Views;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.ViewModels;
using ObjCRuntime;
using CoreImage;
using CoreAnimation;

namespace CynoVex.Mac
{
	/// <summary>
	/// The registered name must match the class name used in the XIB, or the view cannot be created
	/// from it.
	/// </summary>
	[Register("TimeView")]
	public class TimeView : MvxView
	{
		#region Constructors

		// Called when created from unmanaged code
		public TimeView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public TimeView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{

		}

		#endregion
	}
}
