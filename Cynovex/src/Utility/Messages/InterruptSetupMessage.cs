using MvvmCross.Plugins.Messenger;

namespace Cynovex.Utility.Messages
{
    /// <summary>
    /// The first-time setup was left; the welcome flow may start again.
    /// </summary>
    public class InterruptSetupMessage : MvxMessage
    {
        public InterruptSetupMessage(object sender) : base(sender)
        {
        }
    }
}
