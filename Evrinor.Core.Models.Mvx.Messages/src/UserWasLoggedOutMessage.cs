/*
 * Signals a user logout over the MvvmCross messenger and carries only its sender.
 */
using MvvmCross.Plugin.Messenger;

namespace Evrinor.Core.Models.Mvx.Messages
{
    public class UserWasLoggedOutMessage : MvxMessage
    {
        public UserWasLoggedOutMessage(object sender) : base(sender)
        {
        }
    }
}
