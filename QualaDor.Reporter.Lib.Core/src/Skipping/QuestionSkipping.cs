using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Skipping
{
    /// <summary>
    /// Deze klasse is allen dossier om een dummy skip 
    /// test uit te voeren zodat er op de server side een 
    /// basisondersteuning kan worden gegeven aan de gebruiker
    /// hierover. 
    ///
    /// 
    /// Indien nodig kan deze klasse worden aangepast.
    /// </summary>
    public class QuestionSkipping<T> : BaseEquality<T>, ISkipping
    {
        /// <summary>
        /// Skip returns the result of ValidateAnswer from BaseEquality, so true means the question
        /// is skipped.
        /// </summary>
        public bool Skip()
        {
            return ValidateAnswer();
        }
    }
}
