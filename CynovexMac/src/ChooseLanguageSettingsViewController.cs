using System;

using Foundation;
using AppKit;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{

	/// <summary>
	/// Controller for the language screen. The parameterless constructor loads the
	/// ChooseLanguageSettingsView nib from the main bundle, and the attribute ties it to its view
	/// model.
	/// </summary>
	[MvxViewFor(typeof(ChooseLanguageSettingsViewModel))]
	[Register("ChooseLanguageSettingsViewController")]
	public class ChooseLanguageSettingsViewController : BaseViewController
	{
		#region Constructors

		// Called when created from unmanaged code
		public ChooseLanguageSettingsViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ChooseLanguageSettingsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public ChooseLanguageSettingsViewController() : base("ChooseLanguageSettingsView", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#endregion

		//strongly typed view accessor
		public new ChooseLanguageSettingsView View
		{
			// Cast fails if the nib's root view is not a ChooseLanguageSettingsView.
			get
			{
				return (ChooseLanguageSettingsView)base.View;
			}
		}
        private void ReleaseDesignerOutlets()
        {
        }

	}
}
