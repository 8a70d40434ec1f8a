/*
 * Window class registered under its own name so the upload nib can create it as this type; it only
 * forwards to NSWindow.
 */
using System;
using Foundation;
using AppKit;
namespace CynoVex.Mac
{
	[Register("UploadSucessWindow")]
	public partial class UploadSucessWindow : NSWindow
	{
		public UploadSucessWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public UploadSucessWindow(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
