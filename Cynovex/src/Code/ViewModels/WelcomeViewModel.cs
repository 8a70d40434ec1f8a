using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Entry of the first-time setup; it has no screen of its own and leads on to the first step.
    /// </summary>
    public class WelcomeViewModel : BaseViewModel
    {
        public override void Start()
        {
            TIConstants.isFTSInProgress = true;
            ShowViewModel<LanguageViewModel>();
        }
    }
}
