// Stand-in for Xamarin.Mac SystemConfiguration: reachable iff a TCP connection to the host:port of Info.plist's SERVER_URL succeeds (a stopped server refuses at once; the wait only covers a busy machine).
using System;
using System.Net.Sockets;
using System.Threading;
using CoreFoundation;
using Foundation;

namespace SystemConfiguration
{
    [Flags]
    public enum NetworkReachabilityFlags : uint { Reachable = 2 }

    public class NetworkReachability
    {
        public delegate void Notification(NetworkReachabilityFlags flags);

        Notification callback;
        Timer timer;
        NetworkReachabilityFlags last;

        public NetworkReachability(string address) { }

        static NetworkReachabilityFlags Probe()
        {
            var server = NSBundle.MainBundle.InfoDictionary.ObjectForKey(new NSString("SERVER_URL"))?.ToString();
            if (!Uri.TryCreate(server, UriKind.Absolute, out var uri))
                return 0;
            try
            {
                using var tcp = new TcpClient();
                return tcp.ConnectAsync(uri.Host, uri.Port).Wait(5000) && tcp.Connected ? NetworkReachabilityFlags.Reachable : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public bool TryGetFlags(out NetworkReachabilityFlags flags)
        {
            flags = Probe();
            return true;
        }

        public void SetNotification(Notification callback) => this.callback = callback;

        /// <summary>Polls every 3 s and calls back on the main queue when reachability changes.</summary>
        public void Schedule(CFRunLoop runLoop, string mode)
        {
            last = Probe();
            timer ??= new Timer(_ =>
            {
                var now = Probe();
                if (now != last)
                {
                    last = now;
                    MainQueue.Post(() => callback?.Invoke(now), 0);
                }
            }, null, 3000, 3000);
        }
    }
}
