/*
 * Multiple-choice question whose displayed value is the time it was answered rather than the
 * chosen option.
 */
using QualaDor.Reporter.Lib.Core.Domain;

namespace Evrinor.Core.Models.ReporterExtensions
{
    public class TimedMultipleChoiceQuestion : MultipleChoiceQuestion
    {
        public TimedMultipleChoiceQuestion()
        {
        }

        /// <summary>
        /// Returns "-" when unanswered; otherwise the 24-hour time, with the date dropped.
        /// </summary>
        public override string ValueToString()
        {
            if (!AnsweredOn.HasValue)
            {
                return "-";
            }
            return AnsweredOn.Value.ToString("HH:mm:ss");
        }
    }
}
