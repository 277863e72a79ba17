/*
 * Flag statuses with power-of-two values that can be combined, so Current|TooEarly equals 17.
 */
using System;

namespace Evrinor.Core.PresentableModels
{
    [Flags]
    public enum DeliveryAddressStatus
    {
        Current = 1,
        Pending = 2,
        Delivered = 4,
        WontMakeIt = 8,
        TooEarly = 16,
    }
}
