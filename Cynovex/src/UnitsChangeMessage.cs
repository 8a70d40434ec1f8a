/*
 * Messenger message with no payload beyond its sender, for units changes.
 */
using MvvmCross.Plugins.Messenger;

namespace Cynovex
{
    public class UnitsChangeMessage : MvxMessage
    {
        public UnitsChangeMessage(object sender) : base(sender)
        {
        }
    }
}
