using MvvmCross.Plugins.Messenger;

namespace Cynovex.Utility.Messages
{
    /// <summary>
    /// Start again (isLaunch) or quit the cloud-drive apps while the watch is busy.
    /// </summary>
    public class LaunchDrivesMessage : MvxMessage
    {
        public bool isLaunch { get; private set; }

        public LaunchDrivesMessage(object sender, bool isLaunch) : base(sender)
        {
            this.isLaunch = isLaunch;
        }
    }
}
