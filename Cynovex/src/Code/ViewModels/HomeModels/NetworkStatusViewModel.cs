/*
 * Shows a no-connection sheet with a title, a subtitle and an OK button. ListenForNetworkChanges
 * sets up a single static messenger subscription, once. While a user is signed in, that
 * subscription turns unavailable-network messages into a request to show this sheet, with the
 * message text passed as a parameter.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Cynovex.Utility.Messages;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.ViewModels.HomeModels
{
    /// <summary>
    /// The sheet saying the server cannot be reached; OK closes it.
    /// </summary>
    public class NetworkStatusViewModel : BaseViewModel
    {
        /// <summary>
        /// Held statically so the subscription lives for the whole app, and so a second
        /// ListenForNetworkChanges call returns at once instead of subscribing twice.
        /// </summary>
        private static MvxSubscriptionToken networkChangeToken;
        private string subTitle;

        public NetworkStatusViewModel(string message)
        {
            Title = AppResources.No_internet;
            // A null or empty message falls back to the generic network-unavailable text.
            SubTitle = string.IsNullOrEmpty(message) ? AppResources.network_unavailable : message;
        }

        /// <summary>
        /// Starts the reachability listener: when the server stops answering while a user is
        /// signed in, this sheet appears.
        /// </summary>
        public static void ListenForNetworkChanges()
        {
            if (networkChangeToken != null)
            {
                return;
            }
            networkChangeToken = Mvx.Resolve<IMvxMessenger>().Subscribe<NetworkChangeMessage>(message =>
            {
                // Messages saying the network is back are ignored here, as are drops while no user
                // is signed in.
                if (!message.IsAvailable && TXUtilities.Instance.IsUserLoggedIn())
                {
                    var parameters = new Dictionary<string, string> { { "popup", "NetworkStatusView" }, { "message", AppResources.network_unavailable } };
                    Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(NetworkStatusViewModel), parameters));
                }
            });
            // The platform listener is started only after the subscription exists.
            Mvx.Resolve<INetworkService>().SetNeworkListener();
        }

        public string SubTitle
        {
            get { return subTitle; }
            set { SetProperty(ref subTitle, value); }
        }

        public string ButtonTitle
        {
            get { return AppResources.ok; }
        }

        public ICommand OKCommand
        {
            get { return new MvxCommand(() => ShowViewModel<NetworkStatusViewModel>(new { DismissPopup = "true" })); }
        }
    }
}
