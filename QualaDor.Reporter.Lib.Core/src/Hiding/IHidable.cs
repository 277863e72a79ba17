using System.Collections.Generic;

namespace QualaDor.Reporter.Lib.Core.Hiding
{
    /// <summary>
    /// Interface defining a class that is hideable.
    /// It means that based on input question (constructed by the user) it will or won't be hidden.
    /// </summary>
    public interface IHidable
    {
        /// <summary>
        /// Gets the collection of hidden predicates.
        /// </summary>
        IList<IHiding> HidingPredicates { get; }

        /// <summary>
        /// Evaluates whether the question should be hidden.
        /// </summary>
        /// <returns>Whether the question should be hidden or not</returns>
        bool Hide();
        /// <summary>
        /// Tests whether the questionary can be hidden based on the answer through a given hiding predicate.
        /// </summary>
        /// <param name="hidingPredicates">Given hidingPredicate list to test the hide predicate against.</param>
        /// <returns>Whether the question should be hidden or not</returns>
        bool Hide(IList<IHiding> hidingPredicates);
    }
}
