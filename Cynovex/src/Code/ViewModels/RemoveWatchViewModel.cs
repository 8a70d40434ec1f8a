/*
 * Asks the user to confirm removing a watch, then removes it on the server and in the local
 * database. It then moves the selection to a remaining watch and tells the watch list to refresh
 * through the messenger. The watch is fixed at construction, and every finishing path closes the
 * popup through Cancel.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Cynovex.Code.Model.DataLayer;
using Cynovex.Utility.Messages;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Confirms and removes one watch from the account: on the server (with its backup and
    /// workouts) and in the local database.
    /// </summary>
    public class RemoveWatchViewModel : BaseViewModel
    {
        private readonly string watchUniqueID;
        private string subTitle;

        public RemoveWatchViewModel(string watchUniqueID)
        {
            // A null or empty id falls back to the currently selected watch, which may itself be
            // null.
            this.watchUniqueID = string.IsNullOrEmpty(watchUniqueID) ? CurrentSelectedWatch?.WatchUniqueId : watchUniqueID;
            Title = AppResources.remove_watch;
            // The name comes from the stored row when there is one, otherwise from the selected
            // watch.
            var name = DBManager.GetWatchByWatchID(this.watchUniqueID)?.WatchName ?? CurrentSelectedWatch?.WatchName;
            SubTitle = string.Format(AppResources.remove_watch_subtitle, name);
        }

        public string SubTitle
        {
            get { return subTitle; }
            set { SetProperty(ref subTitle, value); }
        }

        public string CancelButtonTitle
        {
            get { return AppResources.Cancel; }
        }

        public IMvxCommand RemoveCommand
        {
            get { return new MvxCommand(Remove); }
        }

        public ICommand CancelCommand
        {
            get { return new MvxCommand(Cancel); }
        }

        /// <summary>
        /// The server is asked first; the local watch is deleted only when the server removed it
        /// (or never had it). The shown watch becomes another of the user's watches.
        /// </summary>
        public async void Remove()
        {
            try
            {
                DBWatches watch = DBManager.GetWatchByWatchID(watchUniqueID);
                if (watch == null)
                {
                    // A watch with no local row has nothing to remove, so the popup just closes.
                    Cancel();
                    return;
                }
                if (!Mvx.Resolve<INetworkService>().IsNetworkAvailable())
                {
                    // Without a network the popup stays open so the user can try again.
                    ToastMessage = AppResources.No_internet;
                    return;
                }
                IsBusy = true;
                var result = await WebService.RemoveWatchAsync(watchUniqueID);
                IsBusy = false;
                // A 404 means the server no longer has the watch, so it counts as removed and the
                // local row is still deleted.
                if (!result.Success && result.StatusCode != 404)
                {
                    ToastMessage = result.Message;
                    return;
                }
                DBManager.DeleteWatch(watch);
                if (CurrentSelectedWatch == null || CurrentSelectedWatch.WatchUniqueId == watchUniqueID)
                {
                    // FirstOrDefault leaves the selection null when the user has no watches left.
                    CurrentSelectedWatch = DBManager.GetWatches().FirstOrDefault();
                }
                Mvx.Resolve<IMvxMessenger>().Publish(new RefreshWatchSelectViewMessage(this));
                Cancel();
            }
            catch (Exception ex)
            {
                // IsBusy is reset here as well, because an exception from the server call skips
                // the reset above.
                IsBusy = false;
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        private void Cancel()
        {
            // Closing is done by showing this view model with DismissPopup set.
            ShowViewModel<RemoveWatchViewModel>(new { DismissPopup = "true" });
        }
    }
}
