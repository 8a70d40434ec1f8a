/*
 * A window controller that shows a screenshot passed in as JSON text and offers cancel and share
 * buttons driven by ScreenshotViewModel. The string constructor loads the ScreenshotWindow nib,
 * stores the text and calls Initialize. Initialize's first read of Window loads the window, which
 * runs WindowDidLoad; that creates the view model before Initialize reads titles and connection
 * flags from it. Initialize then styles the views, wires the button handlers and decodes the image
 * bytes into both the view model and the image view.
 */
using System;

using Foundation;
using AppKit;

using Cynovex;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.ViewModels;
namespace CynoVex.Mac
{
	public partial class ScreenshotWindowController : BaseWindowController
	{
		public ScreenshotWindowController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public ScreenshotWindowController (NSCoder coder) : base (coder)
		{
		}

		public ScreenshotWindowController (string imageData) : base ("ScreenshotWindow")
		{
			// This must be set before Initialize, which decodes it.
			ImageData = imageData;
			Initialize();
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

		public new ScreenshotWindow Window {
			// The first read loads the nib and triggers WindowDidLoad.
			get { return (ScreenshotWindow)base.Window; }
		}

		ScreenshotViewModel currentViewModel;
		string ImageData;

		public override void WindowDidLoad ()
		{
			currentViewModel = new ScreenshotViewModel ();
			baseViewModel = currentViewModel;
			// Enabling Binding
			this.CreateBinding (shareText).To ((ScreenshotViewModel vm) => vm.ShareText).Apply ();

			// Both share buttons start hidden, although Initialize still titles, colors and wires
			// them.
			facebookButton.Hidden = true;
			TwitterButton.Hidden = true;
			base.WindowDidLoad ();
		}

		private void Initialize()
		{
			try
			{
				// Touching Window here runs WindowDidLoad first, so currentViewModel is set by the
				// time titles are read below.
				Window.ContentView.WantsLayer = true;
				screenshotImage.WantsLayer = true;
				screenshotImage.Layer.BorderWidth = new nfloat(1);
				screenshotImage.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

				Window.ContentView.WantsLayer = true;
				separatorView.WantsLayer = true;
				separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
				titleLabel.StringValue = currentViewModel.Title;
				facebookButton.Title = currentViewModel.FacebookButtonTitle;
				TwitterButton.Title = currentViewModel.TwitterButtonTitle;
				cancelButton.Title = currentViewModel.ButtonTitle;
				cancelButton.Activated += CancelButton_Activated;
				facebookButton.Activated += BtnFacebook_Activated;
				TwitterButton.Activated += BtnTwitter_Activated;

				// Json.NET reads a byte array from a base64 JSON string, so ImageData must hold
				// that form.
				var imageBytes = Newtonsoft.Json.JsonConvert.DeserializeObject<byte[]>(ImageData);
				currentViewModel.ImageData = imageBytes;
				screenshotImage.Image = new NSImage(NSData.FromArray(imageBytes));

				// Titles are set to white to stand out against the colored layer backgrounds set
				// below.
				Mac_Utility.SetButtonTitleColor(cancelButton, NSColor.White);
				Mac_Utility.SetButtonTitleColor(facebookButton, NSColor.White);
				Mac_Utility.SetButtonTitleColor(TwitterButton, NSColor.White);

				// Each button gets one background when its account is connected and the other when
				// it is not; both buttons use the same pair of colors.
				if (currentViewModel.IsFacebookConnected)
				{
					facebookButton.WantsLayer = true;
					facebookButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#3B5998").CGColor;
				}
				else
				{
					facebookButton.WantsLayer = true;
					facebookButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00aced").CGColor;
				}
				if (currentViewModel.IsTwitterConnected)
				{
					TwitterButton.WantsLayer = true;
					TwitterButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#3B5998").CGColor;
				}
				else
				{
					TwitterButton.WantsLayer = true;
					TwitterButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#00aced").CGColor;
				}
			}
			catch (Exception ex)
			{
				// A failure at any step, such as malformed image text, is logged, and the setup
				// steps after it are skipped.
				MvvmCross.Platform.Mvx.Resolve<ILoggerService>()
					.Debug(this.GetType().Name + ex.StackTrace + ex.ToString());
			}
		}

		void CancelButton_Activated(object sender, EventArgs e)
		{
			// The controller itself is passed as the command parameter.
			currentViewModel.CancelCommand.Execute(this);
		}

		private void BtnFacebook_Activated(object sender, EventArgs e)
		{
		}

		private void BtnTwitter_Activated(object sender, EventArgs e)
		{
		}
	}
}
