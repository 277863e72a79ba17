/*
 * Carries only its sender, so the message type itself is the finish-route signal.
 */
using MvvmCross.Plugin.Messenger;

namespace Evrinor.Core.Models.Mvx.Messages
{
    public class FinishRouteMessage : MvxMessage
    {

        public FinishRouteMessage(object sender) : base(sender)
        {
        }
    }
}
