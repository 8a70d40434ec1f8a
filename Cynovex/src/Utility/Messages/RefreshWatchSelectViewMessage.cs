using MvvmCross.Plugins.Messenger;

namespace Cynovex.Utility.Messages
{
    /// <summary>
    /// The list of plugged-in watches changed.
    /// </summary>
    public class RefreshWatchSelectViewMessage : MvxMessage
    {
        public RefreshWatchSelectViewMessage(object sender) : base(sender)
        {
        }
    }
}
