/*
 * Adapts typed validators to the untyped IValidator interface by casting the input and value to
 * the subclass's types.
 */
using Survey.Models.Basic.Question.Interfaces;
using Survey.Validation.Interfaces;

namespace Survey.Validation;

public abstract class BaseValidator<TInput, TValue> : IValidator
{
    protected abstract void Validate(TInput input, TValue value);
    
    public void Validate(IInput input, object value)
    {
        // A non-null input or value of another type makes the cast throw.
        Validate((TInput)input, (TValue)value);
    }
}
