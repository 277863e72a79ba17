/*
 * Date-time question with a DateTimeInputKind and an optional default, minimum and maximum as
 * nullable offsets.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    [ExcludeFromCodeCoverage]
    public class DateTimeInput : Input
    {
        public DateTimeInputKind Kind { get; set; }

        public DateTimeOffset? Default { get; set; }

        public DateTimeOffset? Min { get; set; }
        
        public DateTimeOffset? Max { get; set; }
    }
}
