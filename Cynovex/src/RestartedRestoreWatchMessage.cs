using MvvmCross.Plugins.Messenger;

namespace Cynovex
{
    /// <summary>
    /// A watch came back from restore mode or from a firmware update (IsSuccess: the update worked).
    /// </summary>
    public class RestartedRestoreWatchMessage : MvxMessage
    {
        public bool IsSuccess { get; private set; }
        public string Message { get; private set; }

        public RestartedRestoreWatchMessage(object sender, bool isSuccess, string message) : base(sender)
        {
            IsSuccess = isSuccess;
            Message = message;
        }
    }
}
