using MvvmCross.Plugins.Messenger;

namespace Cynovex.Utility.Messages
{
    /// <summary>
    /// A watch in restore mode (product 55044) was plugged in.
    /// </summary>
    public class RestoreWatchPluggedInMessage : MvxMessage
    {
        public RestoreWatchPluggedInMessage(object sender) : base(sender)
        {
        }
    }
}
