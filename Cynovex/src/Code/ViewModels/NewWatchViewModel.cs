/*
 * Backs the page shown when a watch new to the setup is connected and the user has other watches
 * with server backups. Start loads those watches asynchronously; their names fill a picker whose
 * 1-based SelectedIndex points back into the same list. IsNext allows Next for new settings at
 * once, but copying needs a picked watch. Go restores the picked watch's backup, copies it onto
 * the connected watch's settings file and reads it in, then loads the user info from the watch.
 * Both choices then go to NameWatchViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cynovex.Code.Model.ServiceAccessLayer;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// A watch new to the setup while the user has other watches with saved settings: copy one's
    /// settings onto it (from the server's backup) or start with new settings.
    /// </summary>
    public class NewWatchViewModel : SetupStepViewModel
    {
        private List<WebWatch> watches = new List<WebWatch>();
        private List<string> watchNickNamesList = new List<string>();
        private string myWatchesTitle = AppResources.my_watches;
        /// <summary>
        /// False by default, so new settings are preselected and Next is enabled at once.
        /// </summary>
        private bool useWatchSettings;
        private int selectedIndex;

        public NewWatchViewModel()
        {
            Title = AppResources.New_watch_connection_found;
        }

        public string KeepSettingsTitle
        {
            get { return AppResources.use_watch_settings; }
        }

        public string NewSettingsTitle
        {
            get { return AppResources.new_settings; }
        }

        public List<string> WatchNickNamesList
        {
            get { return watchNickNamesList; }
            set { SetProperty(ref watchNickNamesList, value); }
        }

        public string MyWatchesTitle
        {
            get { return myWatchesTitle; }
            set { SetProperty(ref myWatchesTitle, value); }
        }

        public bool UseWatchSettings
        {
            get { return useWatchSettings; }
            set
            {
                SetProperty(ref useWatchSettings, value);
                RaisePropertyChanged(() => NewWatchSettings);
                // IsNext depends on this choice, so its binding is refreshed as well.
                RaisePropertyChanged(() => IsNext);
            }
        }

        public bool NewWatchSettings
        {
            get { return !useWatchSettings; }
            set { UseWatchSettings = !value; }
        }

        /// <summary>
        /// The chosen watch, 1-based in WatchNickNamesList; 0 = none.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (SetProperty(ref selectedIndex, value))
                {
                    // The title shows the picked watch's name or falls back to the default. For
                    // example, with 3 watches, 2 shows watches[1].Name, while 0 or 4 shows the
                    // default.
                    MyWatchesTitle = value > 0 && value <= watches.Count ? watches[value - 1].Name : AppResources.my_watches;
                    RaisePropertyChanged(() => IsNext);
                }
            }
        }

        public bool IsNext
        {
            // True for new settings; otherwise only an index within 1..watches.Count passes.
            get { return !useWatchSettings || (selectedIndex > 0 && selectedIndex <= watches.Count); }
        }

        public override async void Start()
        {
            // The list arrives after the page is built, so the names and IsNext are published
            // again once it does.
            watches = await GetOtherWatchesAsync(WebService);
            // Names come from the same list in the same order, so picker position n maps to
            // watches[n - 1].
            WatchNickNamesList = watches.Select(w => w.Name).ToList();
            RaisePropertyChanged(() => IsNext);
        }

        /// <summary>
        /// The user's other watches whose settings the server keeps.
        /// </summary>
        public static async Task<List<WebWatch>> GetOtherWatchesAsync(CynovexWebService webService)
        {
            var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
            var result = await webService.GetWatchesAsync();
            if (!result.Success || result.Data == null)
            {
                // A failed request or a missing payload yields an empty list rather than an error.
                return new List<WebWatch>();
            }
            // Keeps only watches with a settings backup, and leaves out the connected watch by
            // unique ID; with nothing connected, every backed-up watch is kept.
            return result.Data.Where(w => w.HasSettingsBackup && (watch == null || w.UniqueId != watch.WatchUniquID)).ToList();
        }

        protected override async void Go()
        {
            // IsNext guarantees a valid index before the list is used below.
            if (!IsNext || IsBusy)
            {
                return;
            }
            try
            {
                IsBusy = true;
                if (UseWatchSettings)
                {
                    var result = await WebService.RestoreWatchSettingsAsync(watches[selectedIndex - 1].UniqueId);
                    var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                    if (!result.Success || watch == null || watch.SettingsFile == null)
                    {
                        // The server's message is shown when the restore fails; otherwise the
                        // watch is asked for, and the page stays put.
                        ToastMessage = result.Success ? AppResources.Connect_your_watch : result.Message;
                        return;
                    }
                    // The stored watch's settings on the plugged-in watch's identity.
                    byte[] copied = Settings.CopySettingsFromData(result.Data, watch.SettingsFile);
                    // The copied bytes must be read in before the user info is loaded from the
                    // watch on the next line.
                    Settings.ReadSettingsBinary(copied, copied.Length);
                    LoadUserInfoFromWatch();
                }
                // With new settings chosen, nothing is restored and the setup moves straight on.
                Next<NameWatchViewModel>();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
