using MvvmCross.Plugins.Messenger;

namespace Cynovex.Utility.Messages
{
    /// <summary>
    /// The status menu asked for the About page.
    /// </summary>
    public class ShowAboutMessage : MvxMessage
    {
        public bool Show { get; private set; }

        public ShowAboutMessage(object sender, bool show) : base(sender)
        {
            Show = show;
        }
    }
}
