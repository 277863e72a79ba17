/*
 * Messenger message with the reporter's result; Finished defaults to false, and
 * RouteViewModelOpener acts only when it is true.
 */
using System.Runtime.CompilerServices;
using MvvmCross.Plugin.Messenger;

namespace Evrinor.Core.Messages
{
    public class ReporterResultMessage : MvxMessage
    {
        public bool Finished { get; private set; }

        public ReporterResultMessage(object sender, bool finished = false) : base(sender)
        {
            this.Finished = finished;
        }
    }
}
