using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The result sheet of a password change or a workout upload. The popup's ViewTitle is an
    /// AppResources key (or a text shown as it is); a key ending in "_failed" shows the failure
    /// icon.
    /// </summary>
    public class PasswordSuccessViewModel : BaseViewModel
    {
        public PasswordSuccessViewModel(string title)
        {
            title = title ?? string.Empty;
            Title = (title.Length == 0 ? null : AppResources.ResourceManager.GetString(title, AppResources.Culture)) ?? title;
            IsSuccessWindow = !title.EndsWith("_failed", System.StringComparison.Ordinal);
        }

        public bool IsSuccessWindow { get; private set; }

        public string ButtonTitle
        {
            get { return AppResources.ok; }
        }

        public IMvxCommand OkCommand
        {
            get { return new MvxCommand(() => ShowViewModel<PasswordSuccessViewModel>(new { DismissPopup = "true" })); }
        }
    }
}
