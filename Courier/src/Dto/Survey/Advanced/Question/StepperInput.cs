/*
 * Stepper question with a title and an optional default, minimum and maximum as doubles, each null
 * when not provided.
 */
using System.Diagnostics.CodeAnalysis;
using Courier.Dto.Survey.Basic.Question;

namespace Courier.Dto.Survey.Advanced.Question
{
    [ExcludeFromCodeCoverage]
    public class StepperInput : Input
    {
        public double? Default { get; set; }

        public double? Min { get; set; }

        public double? Max { get; set; }
        
        public string Title { get; set; }
    }
}
