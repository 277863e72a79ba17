/*
 * Checks a duration answer against optional inclusive Max and Min bounds. Failures throw a plain
 * ValidationException with a message, not a range exception carrying a type and boundary.
 */
using System;
using Survey.Exception;
using Survey.Models.Basic.Question;

namespace Survey.Validation.Basic;

public class DurationValidator : BaseValidator<Duration, TimeSpan>
{
    protected override void Validate(Duration input, TimeSpan value)
    {
        if (input.Max is { } max && value > max)
        {
            throw new ValidationException(inputId: input.Id, message: $"Input {value} exceeds maximum value: {max}");
        }
        
        if (input.Min is { } min && value < min)
        {
            throw new ValidationException(inputId: input.Id, message: $"Input {value} less than minimum value: {min}");
        }
    }
}
