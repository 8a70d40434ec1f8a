using System;
using Foundation;
using AppKit;

namespace CynoVex.Mac
{
	public partial class ThirdPartySitesView : NSView
	{
		#region Constructors
		// Called when created from unmanaged code
		public ThirdPartySitesView(IntPtr handle) : base(handle)
		{
			// Both construction paths call Initialize, so shared setup belongs there.
			Initialize();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ThirdPartySitesView(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		// Shared initialization code
		void Initialize()
		{
		}
		#endregion


	}
}
