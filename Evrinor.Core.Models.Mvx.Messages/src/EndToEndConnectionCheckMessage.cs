/*
 * Broadcasts over the MvvmCross messenger whether an end-to-end connection check found the
 * connection alive.
 */
using MvvmCross.Plugin.Messenger;

namespace Evrinor.Core.Models.Mvx.Messages
{
    public partial class EndToEndConnectionCheckMessage : MvxMessage
    {
        public EndToEndConnectionCheckMessage(object sender,bool connectionAlive) : base(sender)
        {
            ConnectionAlive = connectionAlive;
        }

    }
}
