/*
 * Duration question, an Input with an optional default, minimum and maximum as nullable time
 * spans.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    [ExcludeFromCodeCoverage]
    public class Duration : Input
    {
        public TimeSpan? Default { get; set; }
        
        public TimeSpan? Min { get; set; }
        
        public TimeSpan? Max { get; set; }
    }
}
