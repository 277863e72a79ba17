using System.Collections.Generic;
using System.Diagnostics;

using QualaDor.Reporter.Lib.Core.Validation;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// The base implementation of a validatable strong typed question.
    /// </summary>
    /// <typeparam name="T">strong typed class for data provenance.</typeparam>
    public abstract class ValiditableBaseQuestion<T> : BaseQuestion<T>, IValidatable<T>
    {
        /// <summary>
        /// Validates the question given a validator.
        /// </summary>
        /// <param name="validator">The validator used to validate the question.</param>
        /// <param name="brokenRules">Returns a list of broken rules when questions are not filled or not filled in correctly.</param>
        /// <returns>true when successfully validated, false when not valid.</returns>
        [DebuggerStepThrough]
        public bool Validate(IValidator<IValidatable<T>> validator, out IEnumerable<string> brokenRules)
        {
            // Both calls run the validator over the same state, so the rule checks are evaluated
            // twice.
            brokenRules = validator.BrokenRules(this);
            return validator.IsValid(this);
        }

        /// <summary>
        /// Indicates that an answer is obligatory
        /// </summary>
        public bool Obligatory { get; set; }
    }
}
