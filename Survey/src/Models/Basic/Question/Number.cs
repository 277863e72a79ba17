/*
 * Numeric question with a double answer, an optional default and bounds, an optional Precision and
 * a placeholder, marked INumberValidatable like Stepper.
 */
using Survey.Validation.Basic.Interfaces;

namespace Survey.Models.Basic.Question
{
    public class Number : Input<double>, INumberValidatable
    {
        public Number(string id, bool mandatory, double? @default, byte? precision, double? min, double? max,
            string placeholder) : base(id, mandatory)
        {
            Default = @default;
            Precision = precision;
            Min = min;
            Max = max;
            Placeholder = placeholder;
        }

        public double? Default { get; }

        /// <summary>
        /// Being a byte, any set precision lies between 0 and 255.
        /// </summary>
        public byte? Precision { get; }

        public double? Min { get; }

        public double? Max { get; }

        public string Placeholder { get; }
    }
}
