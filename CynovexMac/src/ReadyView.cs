using System;
using Foundation;
using AppKit;
using CoreGraphics;
using MvvmCross.Binding.Mac;
using MvvmCross.Core.ViewModels;

namespace CynoVex.Mac
{
	using MvvmCross.Binding.Mac.Views;

    /// <summary>
    /// Root view type of the ReadyView nib; ReadyViewController casts its View to this class.
    /// </summary>
    [Register("ReadyView")]
	public class ReadyView : MvxView
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="ReadyView"/> class.
		/// </summary>
		/// <param name="handle">Handle.</param>
		public ReadyView(IntPtr handle) : base(handle)
		{
			this.Initialize();
		}

		[Export("initWithCoder:")]
		public ReadyView(NSCoder coder) : base(coder)
		{
			this.Initialize();
		}

		void Initialize()
		{
		}
    }
}
