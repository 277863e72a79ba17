using System.Collections.Generic;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Base implementation of any question limited by an option set.
    /// </summary>
    /// <typeparam name="T">the type for which it is restricted.</typeparam>
    public abstract class InputRestrictedQuestion<T> : ValiditableBaseQuestion<T>
    {
        /// <summary>
        /// The list of possible options
        /// </summary>
        public IList<T> PossibleOptions { get; private set; }
    }
}
