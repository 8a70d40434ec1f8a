/*
 * Controls a confirmation window for removing one watch. The string constructor loads the named
 * nib and passes the watch ID to Initialize. Initialize builds the view model, sets titles and
 * colors, and wires Remove and Cancel to the view model's commands. It also centers the subtitle
 * and bolds the selected watch's name within it. The handle and coder constructors run the same
 * setup, passing an empty string as the ID.
 */
using System;
using Foundation;
using AppKit;
using Cynovex;
using Cynovex.Code.ViewModels;
using MvvmCross.Platform;

namespace CynoVex.Mac
{
	[Register("RemoveWatchWindowController")]
	public class RemoveWatchWindowController : BaseWindowController
	{
		private RemoveWatchViewModel currentViewModel;
		public RemoveWatchWindowController(IntPtr handle) : base(handle)
		{
			Initialize("");
		}

		[Export("initWithCoder:")]
		public RemoveWatchWindowController (NSCoder coder) : base(coder)
		{ Initialize(""); }

		public RemoveWatchWindowController(string watchUniqueID) : base("RemoveWatchWindow")
		{
			Initialize(watchUniqueID);
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();	
		}

		new public RemoveWatchWindow Window {
			get { return (RemoveWatchWindow)base.Window; }
		}

		void Initialize(string watchUniqueID)
		{
			// Any exception is logged and the later steps are skipped. Causes include a null
			// outlet, a null current watch, or a null watch name passed to IndexOf.
			try
			{				
				currentViewModel = new RemoveWatchViewModel(watchUniqueID);
				baseViewModel = currentViewModel;

				Window.ContentView.WantsLayer = true;

				separatorView.WantsLayer = true;
				separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;

				titleLabel.StringValue = currentViewModel.Title;
				subTitleLabel.StringValue = currentViewModel.SubTitle;
				btnRemove.Title = AppResources.Remove;
				cancelButton.Title = currentViewModel.CancelButtonTitle;
				btnRemove.Activated += BtnRemove_Activated;
				cancelButton.Activated += CancelButton_Activated;

				cancelButton.WantsLayer = true;
				cancelButton.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;

				Mac_Utility.SetButtonTitleColor(cancelButton, NSColor.White);
				Mac_Utility.SetButtonTitleColor(btnRemove, NSColor.White);

				// The attributed copy is centered over its full length. It replaces the label's
				// value only when the name is found; otherwise the label keeps the plain subtitle
				// set above, without centering.
				NSMutableAttributedString attributedSubTitle = new NSMutableAttributedString(currentViewModel.SubTitle);
				NSMutableParagraphStyle paragraph = new NSMutableParagraphStyle();
				paragraph.Alignment = NSTextAlignment.Center;


				attributedSubTitle.AddAttribute(NSStringAttributeKey.ParagraphStyle,
							  paragraph,
							  new NSRange(0, attributedSubTitle.Length));
				// The bold range comes from the currently selected watch, not from the ID passed
				// in. For a subtitle "Remove Tom?" and the name "Tom", nameIndex is 7 and the range
				// is (7, 3).
				int nameIndex = currentViewModel.SubTitle.IndexOf(WorkoutsViewModel.CurrentSelectedWatch.WatchName);
				// A name at any position, 0 included, is bolded; a missing name (-1) leaves the
				// subtitle plain.
				if (nameIndex >= 0)
				{
					// The bold font has a fixed size of 17 and spans exactly the name's length
					// from where it was found.
					attributedSubTitle.AddAttribute(NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(17), new NSRange(nameIndex, WorkoutsViewModel.CurrentSelectedWatch.WatchName.Length));
					subTitleLabel.AttributedStringValue = attributedSubTitle;
				}
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+ex.StackTrace + ex.ToString());
			}
		}

		void BtnRemove_Activated(object sender, EventArgs e)
		{
			// Runs with no parameter, unlike Cancel, which passes this controller.
			currentViewModel.RemoveCommand.Execute();
		}

		void CancelButton_Activated(object sender, EventArgs e)
		{
			currentViewModel.CancelCommand.Execute(this);
		}
		#region Outlets

		[Outlet]
		AppKit.NSButton btnRemove { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSView separatorView { get; set; }

		[Outlet]
		AppKit.NSTextField subTitleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }
		#endregion
		/// <summary>
		/// Disposes and nulls each outlet that is set; outlets already null are skipped, so
		/// repeated calls do nothing further.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (cancelButton != null)
			{
				cancelButton.Dispose();
				cancelButton = null;
			}

			if (btnRemove != null)
			{
				btnRemove.Dispose();
				btnRemove = null;
			}

			if (separatorView != null)
			{
				separatorView.Dispose();
				separatorView = null;
			}

			if (subTitleLabel != null)
			{
				subTitleLabel.Dispose();
				subTitleLabel = null;
			}

			if (titleLabel != null)
			{
				titleLabel.Dispose();
				titleLabel = null;
			}
		}
	}
}
