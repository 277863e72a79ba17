/*
 * Validates an untyped value against the input it belongs to.
 */
using Survey.Models.Basic.Question.Interfaces;

namespace Survey.Validation.Interfaces
{
    public interface IValidator
    {
        void Validate(IInput input, object value);
    }
}
