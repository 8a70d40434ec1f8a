/*
 * Backs a setup page with two exclusive choices held in one bool: keep the watch's settings, or
 * start new ones. KeepWatchSettings and NewWatchSettings are two views of that one field, so a
 * radio pair can bind to both. Keeping loads the user info from the watch and moves to naming it.
 * New clears the current user info but keeps the picked language, then awaits
 * NextForNewWatchAsync.
 */
using System;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// A watch that was set up before: keep its settings (the pages start from them) or start
    /// new from the user's profile (copying another watch's settings when the user has some).
    /// </summary>
    public class KeepWatchSettingsViewModel : SetupStepViewModel
    {
        /// <summary>
        /// True by default, so keeping is the preselected choice.
        /// </summary>
        private bool keepWatchSettings = true;

        public KeepWatchSettingsViewModel()
        {
            Title = AppResources.keep_watch_settings_title;
        }

        public string SubTitle
        {
            get { return AppResources.keep_watch_settings_subtitle; }
        }

        public string KeepSettingsTitle
        {
            get { return AppResources.keep_settings; }
        }

        public string NewSettingsTitle
        {
            get { return AppResources.new_settings; }
        }

        public bool KeepWatchSettings
        {
            get { return keepWatchSettings; }
            set
            {
                SetProperty(ref keepWatchSettings, value);
                // NewWatchSettings is derived from the same field, so its binding must be told as
                // well.
                RaisePropertyChanged(() => NewWatchSettings);
            }
        }

        public bool NewWatchSettings
        {
            get { return !keepWatchSettings; }
            // Routes through KeepWatchSettings so that both change notifications fire.
            set { KeepWatchSettings = !value; }
        }

        protected override async void Go()
        {
            // Drops repeated taps while an earlier run is still awaiting; the finally block always
            // clears the flag.
            if (IsBusy)
            {
                return;
            }
            try
            {
                IsBusy = true;
                if (KeepWatchSettings)
                {
                    LoadUserInfoFromWatch();
                    Next<NameWatchViewModel>();
                }
                else
                {
                    // Read before the clear and written back after it, so Item keeps the language
                    // chosen on the first page.
                    int language = Item.LanguageIndex;
                    CurrentUserInfo = null;
                    Item.LanguageIndex = language;
                    await NextForNewWatchAsync();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the page does not move on.
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
