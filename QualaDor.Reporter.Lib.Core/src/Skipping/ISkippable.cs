using System.Collections.Generic;

namespace QualaDor.Reporter.Lib.Core.Skipping
{
    /// <summary>
    /// A question that can be skipped through skipping predicates combined according to SkipMode.
    /// </summary>
    public interface ISkippable
    {
        /// <summary>
        /// The default skip mode.
        /// </summary>
        SkippingMode SkipMode { get; set; }
        /// <summary>
        /// Gets the skipping predicates.
        /// </summary>
        /// <returns>A IList<ISkipping> collection</returns>
        IList<ISkipping> SkippingPredicates { get; }
        /// <summary>
        /// Skips the Question depending on the <see cref="SkipMode"/>
        /// </summary>
        /// <returns><see langword="true"/> if it was skipped; <see langword="false"/> otherwise.</returns>
        bool Skip();

        /// <summary>
        /// Skips the Question depnding on the SkippingPredicates and the SkipMode
        /// </summary>
        /// <param name="skippingPredicates">The predicates that need to be evaluated</param>
        /// <returns><see langword="true"/> if it was skipped; <see langword="false"/> otherwise.</returns>
        bool Skip(IList<ISkipping> skippingPredicates);
    }
}
