using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Skipping
{
    /// <summary>
    /// This adds no members, and it only constrains T to a list of V.
    /// </summary>
    public class MultiAnswerQuestionSkipping<T,V> : QuestionSkipping<T> where T : IList<V>
    {
    }
}
