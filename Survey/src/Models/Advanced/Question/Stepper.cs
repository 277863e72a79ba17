/*
 * Stepper question with a double answer, an optional default, optional Min and Max bounds and a
 * title, marked INumberValidatable like Number.
 */
using Survey.Models.Basic.Question;
using Survey.Validation.Basic.Interfaces;

namespace Survey.Models.Advanced.Question
{
    public class Stepper : Input<double>, INumberValidatable
    {
        public Stepper(string id, bool mandatory, double? @default, double? min, double? max, string title) : base(id,
            mandatory)
        {
            Default = @default;
            Min = min;
            Max = max;
            Title = title;
        }

        /// <summary>
        /// Default, Min and Max are stored as given, and nothing here checks that Default lies
        /// between them.
        /// </summary>
        public double? Default { get; }
        
        public double? Min { get; }

        public double? Max { get; }
        
        public string Title { get; }
    }
}
