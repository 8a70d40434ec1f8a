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
        private IMvxMessenger mMessangerService;
        public Mac_NetworkService()
		{
            mMessangerService = Mvx.Resolve<IMvxMessenger>();
            reachability = new NetworkReachability("www.google.com");

        }


		#region INetworkService implementation

		public bool IsNetworkAvailable()
		{
			var canReachHost = reachability.TryGetFlags(out flags);

			// Exact equality, so Reachable combined with any other flag reports false.
			if (flags == NetworkReachabilityFlags.Reachable)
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
			// Callbacks fire on the run loop of the calling thread, so call this from a thread
			// whose run loop keeps running.
			reachability.Schedule(CFRunLoop.Current, CFRunLoop.ModeDefault);
		}

		#endregion

		void OnChange(NetworkReachabilityFlags flags)
        {
            // Only a value of exactly Reachable or exactly zero publishes a message; any other
            // combination of flags is ignored, so listeners keep the last state.
            if (flags == NetworkReachabilityFlags.Reachable)
            {
                mMessangerService.Publish(new NetworkChangeMessage(this, true));
            }
            else if (flags == 0)
            {
                mMessangerService.Publish(new NetworkChangeMessage(this, false));
            }
        }

	 
	}
}
