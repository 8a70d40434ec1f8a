/*
 * Tracks whether a fixed host is reachable and broadcasts changes through the MvvmCross messenger.
 * The constructor resolves the messenger and creates the reachability object. IsNetworkAvailable
 * reads the current flags on demand. SetNeworkListener registers OnChange and schedules it on a
 * run loop, after which each reachability change publishes a NetworkChangeMessage carrying true or
 * false.
 */
using Foundation;
using SystemConfiguration;
using CoreFoundation;
using Cynovex.Utility.Messages;
using Cynovex;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace CynoVex.Mac
{
	public class Mac_NetworkService : INetworkService
	{
		NetworkReachability reachability;
		NetworkReachabilityFlags flags;
        private IMvxMessenger messengerService;
        public Mac_NetworkService()
		{
            messengerService = Mvx.Resolve<IMvxMessenger>();
            reachability = new NetworkReachability("www.google.com");

        }


		#region INetworkService implementation

		public bool IsNetworkAvailable()
		{
			var canReachHost = reachability.TryGetFlags(out flags);

			// Reachable is one bit of the flags; other bits may be set beside it.
			if ((flags & NetworkReachabilityFlags.Reachable) != 0)
			{
				canReachHost = true;
			}
			else
			{
				canReachHost = false;
			}

			return canReachHost;
		}

		public void SetNeworkListener()
		{
			reachability.SetNotification(OnChange);
			// Notifications are delivered on the run loop of the thread that calls this, so that
			// thread's run loop must keep running in default mode for OnChange to fire.
			reachability.Schedule(CFRunLoop.Current, CFRunLoop.ModeDefault);
		}

		#endregion

		void OnChange(NetworkReachabilityFlags flags)
        {
            // The Reachable bit alone decides; every change publishes the new state.
            if ((flags & NetworkReachabilityFlags.Reachable) != 0)
            {
                messengerService.Publish(new NetworkChangeMessage(this, true));
            }
            else
            {
                messengerService.Publish(new NetworkChangeMessage(this, false));
            }
        }

	 
	}
}
