/*
 * Reports a recalculation state over the MvvmCross messenger, optionally with the last calculation
 * time in UTC.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace Evrinor.Core.Models.Mvx.Messages
{
    public partial class RecalculateMessage : MvxMessage
    {
        public RecalculateMessage(object sender, RecalculationState state, DateTimeOffset? lastCalculationTimeUtc = default(DateTimeOffset?)) : base(sender)
        {
            State = state;
            LastCalculationTimeUtc = lastCalculationTimeUtc;
        }
    }
}
