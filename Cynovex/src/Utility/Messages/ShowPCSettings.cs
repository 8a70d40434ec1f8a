using MvvmCross.Plugins.Messenger;

namespace Cynovex.Utility.Messages
{
    /// <summary>
    /// The status menu asked for the desktop-app settings.
    /// </summary>
    public class ShowPCSettings : MvxMessage
    {
        public bool Show { get; private set; }

        public ShowPCSettings(object sender, bool show) : base(sender)
        {
            Show = show;
        }
    }
}
