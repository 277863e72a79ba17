/*
 * Date-time question with a DateTimeOffset answer, a DateTimeInputKind, and an optional default,
 * minimum and maximum. Within this namespace the class name hides System.DateTime.
 */
using System;
using Survey.Models.Basic.Question.Interfaces;

namespace Survey.Models.Basic.Question
{
    public class DateTime : Input<DateTimeOffset>
    {
        public DateTime(string id, bool mandatory, DateTimeInputKind kind, DateTimeOffset? @default, DateTimeOffset? min,
            DateTimeOffset? max) : base(id, mandatory)
        {
            Kind = kind;
            Default = @default;
            Min = min;
            Max = max;
        }

        public DateTimeInputKind Kind { get; }

        public DateTimeOffset? Default { get; }

        public DateTimeOffset? Min { get; }

        public DateTimeOffset? Max { get; }
    }
}
