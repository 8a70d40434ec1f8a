/*
 * Runs the final setup screen. On load it binds Next to the view model's GoCommand and its Enabled
 * state to IsNext, and sets heading, subheading and Next text from resources through
 * updateLanguage. It also colors the background layers and builds the shared title view. No text
 * is bound, so the resource strings stay until updateLanguage is called again.
 */
using System;

using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Cynovex;
using Cynovex.Code.ViewModels;
using System.Linq.Expressions;

namespace CynoVex.Mac
{
	[MvvmCross.Core.ViewModels.MvxViewFor(typeof(ReadyViewModel))]
	[Register("ReadyViewController")]
	public class ReadyViewController : BaseViewController
	{
		#region Constructors

		public ReadyViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ReadyViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public ReadyViewController() : base("ReadyView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		/// <summary>
		/// Typed View; the cast throws if the nib's root view is not a ReadyView.
		/// </summary>
		public new ReadyView View
		{
			get
			{
				return (ReadyView)base.View;
			}
		}

		#endregion

		#region Life cycle

		public override void ViewDidLoad()
		{

			base.ViewDidLoad();

			// Layer-backing is turned on before each layer color is set, since Layer is null
			// otherwise.
			View.WantsLayer = true;
			View.Layer.BackgroundColor = NSColor.White.CGColor;
			var set = this.CreateBindingSet<ReadyViewController, ReadyViewModel>();
            set.Bind(btnNext).To(vm => vm.GoCommand);
			// Next is clickable only while the view model's IsNext is true.
			set.Bind(btnNext).For( button => button.Enabled).To(vm => vm.IsNext);
			set.Apply();
			progressIndicator.WantsLayer = true;
			progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;
			// Called after the bindings, so it overwrites only btnNext's title, not its command or
			// Enabled binding.
			updateLanguage();
			bgView.WantsLayer = true;
			bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;
			

			launchSetupTitleView.CreateView(this.ViewModel, false);
			titleBgView.WantsLayer = true;
			titleBgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#575757").CGColor;
			Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);
		}

		/// <summary>
		/// Public so the three texts can be reloaded from AppResources again.
		/// </summary>
		public void updateLanguage()
		{
			lblHeading.StringValue = AppResources.You_are_ready;
			lblSubHeading.StringValue = AppResources.Your_device_has_been_successfully_setup;
			btnNext.Title = AppResources.Next;
		}


		#endregion

		#region Outlets

		[Outlet]
		NSView bgView { get; set; }

		[Outlet]
		NSButton btnNext { get; set; }

		[Outlet]
		LaunchSetupTitleView launchSetupTitleView { get; set; }

		[Outlet]
		NSTextField lblHeading { get; set; }

		[Outlet]
		NSTextField lblSubHeading { get; set; }

		[Outlet]
		NSView progressIndicator { get; set; }

		[Outlet]
		NSView titleBgView { get; set; }

		/// <summary>
		/// Disposes and clears each non-null outlet; calling it twice is harmless.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (launchSetupTitleView != null)
			{
				launchSetupTitleView.Dispose();
				launchSetupTitleView = null;
			}

			if (bgView != null)
			{
				bgView.Dispose();
				bgView = null;
			}

			if (btnNext != null)
			{
				btnNext.Dispose();
				btnNext = null;
			}

			if (lblHeading != null)
			{
				lblHeading.Dispose();
				lblHeading = null;
			}

			if (lblSubHeading != null)
			{
				lblSubHeading.Dispose();
				lblSubHeading = null;
			}

			if (progressIndicator != null)
			{
				progressIndicator.Dispose();
				progressIndicator = null;
			}

			if (titleBgView != null)
			{
				titleBgView.Dispose();
				titleBgView = null;
			}
		}

		#endregion
	}
}
