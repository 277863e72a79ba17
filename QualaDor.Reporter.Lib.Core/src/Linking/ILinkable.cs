using System.Collections.Generic;
using System.Linq;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Linking
{
    /// <summary>
    /// Interface defining a Linkable IQuestion
    /// </summary>
    public interface ILinkable
    {
        /// <summary>
        /// The linked questions.
        /// </summary>
        IEnumerable<ILinking> LinkedQuestions { get; }

        /// <summary>
        /// Get the next question in line of the Questionary.
        /// This Method first Runs all ILinking in LinkedQuestion and uses the first that result in true.
        /// If there is no ILinking is registered the Question will default to the next overall Questionary.
        /// </summary>
        /// <returns>The <see cref="IQuestion"/> entity</returns>
        IQuestion NextQuestion();

        /// <summary>
        /// Gets the next question.
        /// </summary>
        /// <param name="linkedQuestions">The linking questions to pick from</param>
        /// <returns>The <see cref="IQuestion"/> entity</returns>
        IQuestion NextQuestion(IEnumerable<ILinking> linkedQuestions);

        /// <summary>
        /// Kept for existing callers. The typed AddLink on ILinkable of T takes the answer, the
        /// equality mode and the target question.
        /// </summary>
        [System.Obsolete("Use the AddLink () ")]
        void AddLink(ILinking linkedItem);

        /// <summary>
        /// Removed a specific ILinking Entity
        /// </summary>
        /// <param name="linkedItem">The ILinking entity to remove</param>
        bool RemoveLink(ILinking linkedItem);
    }

    /// <summary>
    /// The typed form of ILinkable. T is the answer type that a link compares against.
    /// </summary>
    public interface ILinkable<T> : ILinkable
    {
        /// <summary>
        /// Adds a link that leads to questionToNavigateTo when the answer compares to
        /// answerToValidate under equalityMode.
        /// </summary>
        void AddLink(T answerToValidate, EqualityEnum equalityMode, IQuestion questionToNavigateTo);
    }
}
