/*
 * Checks a date-time answer against optional inclusive Max and Min bounds. The exception names the
 * violation type and the boundary that was crossed.
 */
using Survey.Exception;
using Survey.Models.Basic.Question;

namespace Survey.Validation.Basic;

public class DateTimeValidator : BaseValidator<DateTime, System.DateTimeOffset>
{
    protected override void Validate(DateTime input, System.DateTimeOffset value)
    {
        if (input.Max is {} max && value > max)
        {
            throw new DateTimeException(inputId: input.Id, violationType: RangeViolationType.TooMany, boundary: max);
        }

        // A value equal to Min or Max passes, because only strict comparisons fail.
        if (input.Min is { } min && value < min)
        {
            throw new DateTimeException(inputId: input.Id, violationType: RangeViolationType.NotEnough, boundary: min);
        }
    }
}
