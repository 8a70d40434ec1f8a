using System;
using Cynovex.Utility.Messages;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Waits for a watch on USB. Next goes on to keep-or-new for a watch already set up, to the
    /// copy choice when the user has other watches with saved settings, else to naming the watch.
    /// </summary>
    public class ConnectWatchViewModel : SetupStepViewModel
    {
        private readonly MvxSubscriptionToken refreshToken;
        private bool isWatchConnected;

        public ConnectWatchViewModel()
        {
            refreshToken = Mvx.Resolve<IMvxMessenger>().Subscribe<RefreshWatchSelectViewMessage>(m => Refresh());
            LoadWatchesPluggedBeforeLogin();
            Refresh();
        }

        public bool IsWatchConnected
        {
            get { return isWatchConnected; }
            set { SetProperty(ref isWatchConnected, value); }
        }

        private void Refresh()
        {
            var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
            IsWatchConnected = watch != null && watch.SettingsFile != null;
        }

        protected override async void Go()
        {
            Refresh();
            if (!IsWatchConnected || IsBusy)
            {
                return;
            }
            try
            {
                IsBusy = true;
                if (Settings.Get_settings_version_fts_done() != 0)
                {
                    Next<KeepWatchSettingsViewModel>();
                }
                else
                {
                    await NextForNewWatchAsync();
                }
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
