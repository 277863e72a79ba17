using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Linking;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    /// <summary>
    /// Ties validation, the answer value and linking to the same inner answer type.
    /// </summary>
    public interface IValidatable<TInnerType> : IValidatable, IQuestion<TInnerType>, ILinkable<TInnerType>
    {
        /// <summary>
        /// Returns whether the question is valid, and gives the broken rules through the out
        /// parameter.
        /// </summary>
        bool Validate(IValidator<IValidatable<TInnerType>> validator,out IEnumerable<string> brokenRules);
    }
}
