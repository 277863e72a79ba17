/*
 * Checks a barcode answer's length against the input's Min and Max through a string validator.
 * Mandatory inputs also reject empty or whitespace values. The string validator's exceptions are
 * rethrown as input-specific ones that carry the input id.
 */
using Survey.Exception.Advanced;
using Survey.Exception;
using Survey.Models.Advanced.Question;
using Survey.Validation.Interfaces;
using Survey.Exception.String;

namespace Survey.Validation.Advanced;

public class BarcodeValidator : BaseValidator<Barcode, string>
{
    private readonly IStringValidator _stringValidator;
    
    public BarcodeValidator(IStringValidator stringValidator = null)
    {
        _stringValidator = stringValidator ?? new StringValidator();
    }
    
    protected override void Validate(Barcode input, string value)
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
            // An empty mandatory value is reported as InputNotSetException, with the original kept
            // as the inner exception.
            throw new InputNotSetException(inputId: input.Id, $"Mandatory barcode input {input.Id} is empty", exception);
        }
        catch (StringException exception)
        {
            // Violation type and boundary are copied from the string exception. The message shows
            // Max for TooMany and Min otherwise.
            throw new BarcodeException(
                inputId: input.Id,
                violationType: exception.RangeViolationType,
                boundary: exception.Boundary,
                message: exception.RangeViolationType == RangeViolationType.TooMany
                    ? $"Barcode length {value.Length} exceeds maximum: {input.Max}"
                    : $"Barcode length {value.Length} less than minimum: {input.Min}",
                innerException: exception
            );
        }
    }
}
