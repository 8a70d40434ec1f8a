/*
 * Messenger message that carries the sender's IsLanguageChanged flag to subscribers.
 */
using MvvmCross.Plugins.Messenger;

namespace Cynovex
{
    public class UpdateLanguageMessage : MvxMessage
    {
        public bool IsLanguageChanged;

        public UpdateLanguageMessage(object sender, bool isLanguageChanged) : base(sender)
        {
            IsLanguageChanged = isLanguageChanged;
        }
    }
}
