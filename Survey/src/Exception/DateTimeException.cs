using System;

namespace Survey.Exception
{
    /// <summary>
    /// Date-time answer error: the answer lies before Min or after Max. Boundary is the limit that
    /// was crossed.
    /// </summary>
    public class DateTimeException : ValidationException
    {
        public DateTimeException(
            string inputId,
            RangeViolationType violationType,
            DateTimeOffset boundary)
            : base(inputId)
        {
            RangeViolationType = violationType;
            Boundary           = boundary;
        }

        public RangeViolationType RangeViolationType { get; }

        public DateTimeOffset Boundary { get; }
    }
}
