using System.Collections.Generic;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    /// <summary>
    /// The untyped form, which a host can call for any validatable question.
    /// </summary>
    public interface IValidator
    {
        bool IsValid(IValidatable entity);
        IEnumerable<string> BrokenRules(IValidatable entity);
    }

    /// <summary>
    /// The typed form of the validator, for a specific entity type.
    /// </summary>
    public interface IValidator<T> : IValidator
    {
        bool IsValid(T entity);
        IEnumerable<string> BrokenRules(T entity);
    }
}
