using MvvmCross.Plugins.Messenger;

namespace Cynovex.Utility.Messages
{
    /// <summary>
    /// The network became reachable (IsAvailable) or unreachable.
    /// </summary>
    public class NetworkChangeMessage : MvxMessage
    {
        public bool IsAvailable { get; private set; }

        public NetworkChangeMessage(object sender, bool isAvailable) : base(sender)
        {
            IsAvailable = isAvailable;
        }
    }
}
