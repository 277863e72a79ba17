/*
 * Checks a numeric answer against the optional Max and Min of an INumberValidatable and throws
 * NumberException. The exception carries the violated bound and whether the value was too large or
 * too small.
 */
using Survey.Exception;
using Survey.Validation.Basic.Interfaces;

namespace Survey.Validation.Basic;

public class NumberValidator : BaseValidator<INumberValidatable, double>
{
    /// <summary>
    /// Bounds are inclusive: with max 5, 5.0 passes and 5.01 throws. NaN compares false both ways
    /// and so passes.
    /// </summary>
    protected override void Validate(INumberValidatable input, double value)
    {
        // Max is tested first, so if Min exceeds Max, a value outside both bounds reports TooMany.
        if (input.Max is { } max && value > max)
        {
            throw new NumberException(
                inputId: input.Id,
                rangeViolationType: RangeViolationType.TooMany,
                boundary: max,
                message: $"Value {value} exceeds maximum: {max}"
            );
        }

        if (input.Min is { } min && value < min)
        {
            throw new NumberException(
                inputId: input.Id,
                rangeViolationType: RangeViolationType.NotEnough,
                boundary: min,
                message: $"Value {value} is less than minimum: {min}"
            );
        }
    }

}
