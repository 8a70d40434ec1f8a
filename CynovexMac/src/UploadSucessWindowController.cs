/*
 * Controller for the upload window. Building it with a title creates an UploadSucessViewModel and
 * fills the label and button text from that model. It also greys the separator and starts the
 * progress indicator. The cancel button runs the model's cancel command and passes this controller
 * to it.
 */
using Foundation;
using System;
using AppKit;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;

namespace CynoVex.Mac
{
	[Register("UploadSucessWindowController")]
	public partial class UploadSucessWindowController : BaseWindowController
	{
		UploadSucessViewModel currentViewModel;
		string Title;
		public UploadSucessWindowController(IntPtr handle) : base(handle) { Initialize(); }

		[Export("initWithCoder:")]
		public UploadSucessWindowController(NSCoder coder) : base(coder) { Initialize(); }
		public UploadSucessWindowController(string title) : base("UploadSucessWindow")
		{
			// Title has to be set before Initialize, which hands it to the view model; the handle
			// and coder constructors call Initialize with Title still null.
			Title = title;
			Initialize();
		}
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
		public new UploadSucessWindow Window
		{
			// An explicit cast, so if the nib's window is not an UploadSucessWindow this getter
			// throws InvalidCastException.
			get { return (UploadSucessWindow)base.Window; }
		}

		void Initialize()
		{
			currentViewModel = new UploadSucessViewModel(Title);
			this.baseViewModel = currentViewModel;
			this.Window.ContentView.WantsLayer = true;
			// The label reads the title back through baseViewModel, which the line before set to
			// this same view model.
			this.titleLabel.StringValue = base.baseViewModel.Title;
			cancelButton.Title = currentViewModel.cancelButtonTitle;
			separatorView.WantsLayer = true;
			separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
			cancelButton.Activated += BtnCancel_Activated;
			Mac_Utility.SetButtonTitleColor(cancelButton, NSColor.White);
			this.indicator.StartAnimation(this);
		}

		void BtnCancel_Activated(object sender, EventArgs e)
		{
			currentViewModel.cancelCommand.Execute(this);
		}
	}
}
