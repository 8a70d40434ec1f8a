/*
 * Drives the height-entry step of a setup flow on macOS. Once the view loads, MvvmCross binds the
 * feet and inches fields, the unit labels and the navigation buttons to TallViewModel, and the
 * controls are then styled and keyboard focus is placed in the feet field. The view model is
 * captured in currentViewmodel during ViewDidLoad and reused by the two unit-button actions, so
 * those actions depend on ViewDidLoad having run first. Each unit action runs the matching
 * view-model command and repaints both buttons so that the chosen one carries the highlight
 * colour.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using System;
using System.Linq;
using Cynovex;
using Cynovex.Code.ViewModels;
using Cynovex.Code.ViewModels.LaunchModels;

namespace CynoVex.Mac
{
	[MvxViewFor(typeof(TallViewModel))]
	[Register("TallViewController")]
	public partial class TallViewController : BaseViewController
	{
		#region Constructors
		/// <summary>
		/// Null until ViewDidLoad runs. It also stays null if the bound ViewModel is not a
		/// TallViewModel, in which case the unit check in ViewDidLoad throws.
		/// </summary>
		private TallViewModel currentViewmodel;
		// Called when created from unmanaged code
		public TallViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public TallViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public TallViewController() : base("TallView", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		/// <summary>
		/// Hides the base View with a typed one; the cast throws InvalidCastException if the loaded
		/// root view is not a TallView.
		/// </summary>
		public new TallView View
		{
			get
			{
				return (TallView)base.View;
			}
		}

        #endregion
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Do any additional setup after loading the view.
			currentViewmodel = ViewModel as TallViewModel;
			View.WantsLayer = true;
			View.Layer.BackgroundColor = NSColor.White.CGColor;
			infoButton.Title = AppResources.Why_do_we_need_this_information;
			// Sets the static texts first; the bindings that follow then drive lblFt and lblIn
			// from HeightUnitStrH and HeightUnitStrL.
			updateLanguage();

			var set = this.CreateBindingSet<TallViewController, TallViewModel>();


			set.Bind(txtHeight).To(vm => vm.Heightft).WithConversion("Nullable");
			set.Bind(txtHeightDecimal).To(vm => vm.Heightin).WithConversion("Nullable");
			set.Bind(lblFt).For(v => v.StringValue).To(vm => vm.HeightUnitStrH);
			set.Bind(lblIn).For(v => v.StringValue).To(vm => vm.HeightUnitStrL);
			set.Bind(btnNext).For(button => button.Enabled).To(vm => vm.IsNext);
			set.Bind(btnNext).To("GoCommand");
			set.Bind(btnBack).To("BackCommand");
			// Pressing Return in either height field fires Activated, which runs the same
			// GoCommand as the Next button.
			set.Bind(txtHeight).For("Activated").To("GoCommand");
			set.Bind(txtHeightDecimal).For("Activated").To("GoCommand");
			set.Bind(infoButton).To(vm => vm.ShowInfoCommand);
			set.Apply();

			_bgView.WantsLayer = true;
			_bgView.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#e2e2e2").CGColor;

			// The unit toggle buttons are unhidden only when the user's units are Both; for other
			// settings they keep the hidden state the XIB gave them.
			if (currentViewmodel.Item.UserUnits == UserInfo.Unit.Both)
			{
				_btnImperial.Hidden = false;
				_btnMetric.Hidden = false;
				if (currentViewmodel.Item.UserUnits == UserInfo.Unit.Imperial)
				{
					currentViewmodel.ImperialCommand.Execute();
					_btnImperial.WantsLayer = true;
					_btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
					_btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
				}
				else if (currentViewmodel.Item.UserUnits == UserInfo.Unit.Metric)
				{
					currentViewmodel.MetricCommand.Execute();
					_btnImperial.WantsLayer = true;
					_btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
					_btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
				}
				else
				{
					currentViewmodel.ImperialCommand.Execute();
					_btnImperial.WantsLayer = true;
					_btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
					_btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
				}
			}


			// WantsLayer is set first so the field has a layer to carry the border.
			txtHeight.WantsLayer = true;
			txtHeight.Layer.BorderWidth = 1;
			txtHeight.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			txtHeightDecimal.WantsLayer = true;
			txtHeightDecimal.Layer.BorderWidth = 1;
			txtHeightDecimal.Layer.BorderColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
			progressIndicator.WantsLayer = true;
			progressIndicator.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#25b45a").CGColor;
			launchSetupTitleView.CreateView(ViewModel,false);
			Mac_Utility.SetButtonTitleColor(btnNext, NSColor.White);
			// Sent through PerformSelector with a zero delay, so makeFirstResponder: runs on a
			// later pass of the run loop rather than inside ViewDidLoad.
			AppDelegate.appDelegate._window.PerformSelector(new ObjCRuntime.Selector("makeFirstResponder:"), txtHeight, 0.0);

			// One decimal-style formatter is shared by both fields, so they accept and show
			// numbers the same way.
			var formatter = new NSNumberFormatter();
			formatter.NumberStyle = NSNumberFormatterStyle.Decimal;

			txtHeight.Formatter = formatter;
			txtHeightDecimal.Formatter = formatter;



			Mac_Utility.SetButtonTitleColor(_btnImperial, NSColor.White);
			Mac_Utility.SetButtonTitleColor(_btnMetric, NSColor.White);

		}

		public void updateLanguage()
		{
			lblHeading.StringValue = AppResources.How_tall_are_you;
			lblFt.StringValue = AppResources.height_Ft;
			lblIn.StringValue = AppResources.Height_In;
			btnNext.Title = AppResources.Next;
			btnBack.Title = AppResources.Back;

		}

		/// <summary>
		/// Wired to the XIB action btnImperialSelected: and relies on currentViewmodel from
		/// ViewDidLoad. The imperial button gets the highlight colour and the metric button gets
		/// the grey also used for the field borders.
		/// </summary>
		partial void btnImperialSelected(NSObject sender)
		{
			currentViewmodel.ImperialCommand.Execute();
			_btnImperial.WantsLayer = true;
			_btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
			_btnMetric.WantsLayer = true;
			_btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
		}

		/// <summary>
		/// Same pattern as btnImperialSelected, with the roles of the two buttons swapped.
		/// </summary>
		partial void btnMetricSelected(NSObject sender)
		{
			currentViewmodel.MetricCommand.Execute();
			_btnMetric.WantsLayer = true;
			_btnMetric.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#0ba0c9").CGColor;
			_btnImperial.WantsLayer = true;
			_btnImperial.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
		}
	}
}
