/*
 * Defines an MvvmCross-bindable AppKit view exposed to Objective-C, with both native construction
 * paths funnelling into one shared setup method.
 */
using System;
using Foundation;
using AppKit;
using MvvmCross.Binding.Mac.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.SourceSteps;
using Foundation;
using AppKit;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Binders;
using MvvmCross.Platform.Converters;

namespace CynoVex.Mac
{
	[Foundation.Register ("HomeSplitView")]
    public class HomeSplitView : MvxView
	{
		public HomeSplitView(IntPtr handle) : base(handle) => Initialize();

		/// <summary>
		/// Runs when the view is unarchived from a nib or storyboard, so setup must also happen
		/// here.
		/// </summary>
		[Export ("initWithCoder:")]
		public HomeSplitView(NSCoder coder) : base(coder) => Initialize();

		void Initialize()
		{
			
		}
	}
}
