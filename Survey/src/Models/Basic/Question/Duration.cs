/*
 * Duration question with a TimeSpan answer and an optional default, Min and Max, stored without
 * checking their order.
 */
using System;

namespace Survey.Models.Basic.Question
{
    public class Duration : Input<TimeSpan>
    {
        public Duration(string id, bool mandatory, TimeSpan? @default, TimeSpan? min, TimeSpan? max) : base(id,
            mandatory)
        {
            Default = @default;
            Min = min;
            Max = max;
        }

        public TimeSpan? Default { get; }

        public TimeSpan? Min { get; }

        public TimeSpan? Max { get; }
    }
}
