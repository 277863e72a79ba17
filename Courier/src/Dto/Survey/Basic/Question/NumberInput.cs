/*
 * Numeric question with an optional default, bounds, placeholder text and precision.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    [ExcludeFromCodeCoverage]
    public class NumberInput : Input
    {
        public double? Default { get; set; }

        /// <summary>
        /// Nullable byte, so it is at most 255 when given.
        /// </summary>
        public byte? Precision { get; set; }

        public double? Min { get; set; }

        public double? Max { get; set; }
        public string Placeholder { get; set; }
    }
}
