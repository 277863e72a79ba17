using Survey.Validation.Interfaces;

namespace Survey.Services.Interfaces
{
    /// <summary>
    /// Checks one answer against its input and throws a ValidationException when it is refused.
    /// </summary>
    public interface IValidationService : IValidator
    {
    }
}
