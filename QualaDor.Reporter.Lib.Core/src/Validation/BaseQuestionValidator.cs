/*
 * Adapts typed question validation to the untyped IValidator used by the Validator registry. The
 * untyped methods cast to T and forward.
 */
using System.Collections.Generic;
using System.Linq;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    public abstract class BaseQuestionValidator<T> : IValidator<T>, IValidator where T : IQuestion
    {
        #region Implementation of IValidator
        public abstract IEnumerable<string> BrokenRules(T entity);

        public bool IsValid(IValidatable entity)
        {
            return IsValid((T)entity);
        }

        public IEnumerable<string> BrokenRules(IValidatable entity)
        {
            return BrokenRules((T) entity);
        }

        public virtual bool IsValid(T entity)
        {
            var brokenRules = BrokenRules(entity);
            // Count() enumerates the whole sequence. A null result also counts as valid.
            return brokenRules == null || brokenRules.Count() == 0;
        }
        #endregion
    }
}
