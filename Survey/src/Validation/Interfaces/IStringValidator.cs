/*
 * Validates a string against optional length limits, with separate entry points for mandatory and
 * regular inputs.
 */
namespace Survey.Validation.Interfaces
{
    public interface IStringValidator
    {
        void ValidateMandatory(string value, int? minLenght, int? maxLenght);

        void ValidateRegular(string value, int? minLenght, int? maxLenght);
    }
}
