using MvvmCross.Plugins.Messenger;

namespace Cynovex.Code.Messages
{
    /// <summary>
    /// The firmware file was sent to the watch (IsSuccess) or the update failed.
    /// </summary>
    public class FirmwareUpdateStatusMessage : MvxMessage
    {
        public bool IsSuccess { get; private set; }
        public string Message { get; private set; }

        public FirmwareUpdateStatusMessage(object sender, bool isSuccess, string message) : base(sender)
        {
            IsSuccess = isSuccess;
            Message = message;
        }
    }
}
