/*
 * Backs the language page, showing LanguageNames as a list and keeping the chosen index in
 * Item.LanguageIndex, which later setup steps read. Next always leads to ConnectWatchViewModel.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// First setup page: the language of the watch (and the user's profile).
    /// </summary>
    public class LanguageViewModel : SetupStepViewModel
    {
        public LanguageViewModel()
        {
            ContinueOrStartSetup();
            Title = AppResources.Pick_a_Language;
        }

        public string BackButtonTitle
        {
            get { return AppResources.Back; }
        }

        public string NextButtonTitle
        {
            get { return AppResources.Next; }
        }

        public List<string> Languages
        {
            // Builds a new list copy on every read.
            get { return LanguageNames.ToList(); }
        }

        public int Languageindex
        {
            get { return Item.LanguageIndex; }
            set
            {
                // Out-of-range and unchanged values are ignored. For example, with 5 names, -1 and
                // 5 do nothing, and neither does setting the current index again.
                if (value >= 0 && value < LanguageNames.Length && value != Item.LanguageIndex)
                {
                    Item.LanguageIndex = value;
                    RaisePropertyChanged();
                    // CurrentLanguage is derived from the index, so its binding is refreshed too.
                    RaisePropertyChanged(() => CurrentLanguage);
                }
            }
        }

        public string CurrentLanguage
        {
            get { return LanguageNames[Item.LanguageIndex]; }
        }

        protected override void Go()
        {
            Next<ConnectWatchViewModel>();
        }
    }
}
