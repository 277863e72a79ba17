/*
 * Delivery window with optional after and before bounds and a constraint type.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class TimeConstraintDto
    {
        public DateTimeOffset? DeliverAfter { get; set; }

        public DateTimeOffset? DeliverBefore { get; set; }

        public TimeConstraintTypeDto Type { get; set; }
    }
}
