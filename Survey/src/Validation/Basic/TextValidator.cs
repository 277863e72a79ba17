/*
 * Validates a text answer by handing the emptiness and length checks to an IStringValidator,
 * choosing the mandatory or regular check from input.Mandatory. String-level failures are then
 * rethrown as input-level exceptions tagged with input.Id. An empty mandatory answer becomes
 * InputNotSetException, and a length violation becomes TextException with the same violation type
 * and boundary.
 */
using Survey.Exception;
using Survey.Exception.String;
using Survey.Models.Basic.Question;
using Survey.Validation.Interfaces;

namespace Survey.Validation.Basic;


public class TextValidator : BaseValidator<Text, string>
{
    private readonly IStringValidator _stringValidator;

    /// <summary>
    /// Without an injected validator, a new StringValidator is used.
    /// </summary>
    public TextValidator(IStringValidator stringValidator = null)
    {
        _stringValidator = stringValidator ?? new StringValidator();
    }

    /// <summary>
    /// Min and Max are text lengths. A whitespace-only answer counts as empty, so a non-mandatory
    /// text of "   " passes any minimum.
    /// </summary>
    protected override void Validate(Text input, string value)
    {
        try
        {
            if (input.Mandatory)
            {
                _stringValidator.ValidateMandatory(value, input.Min, input.Max);
            }
            else
            {
                _stringValidator.ValidateRegular(value, input.Min, input.Max);
            }

        }
        catch (StringEmptyException exception)
        {
            throw new InputNotSetException(inputId: input.Id, $"Mandatory text input {input.Id} is empty", exception);
        }
        catch (StringException exception)
        {
            // A StringException arises only after the string was found non-empty, so value is
            // non-null when value.Length is read here.
            throw new TextException(
                inputId: input.Id,
                rangeViolationType: exception.RangeViolationType,
                boundary: exception.Boundary,
                message: exception.RangeViolationType == RangeViolationType.TooMany
                    ? $"Text length {value.Length} exceeds maximum: {input.Max}"
                    : $"Text length {value.Length} less than minimum: {input.Min}",
                innerException: exception
            );
        }
    }
}
