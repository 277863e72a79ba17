using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Navigation;

namespace QualaDor.Reporter.Lib.Core.Interfaces
{
    /// <summary>
    /// Walks through the current questionary. The overloads without a question start from
    /// CurrentQuestion. When saveAsCurrentQuestion is set, the result becomes the new
    /// CurrentQuestion.
    /// </summary>
    public interface INavigator
    {
        IQuestion CurrentQuestion { get; }
        Questionary CurrentQuestionary { get; }

        /// <summary>
        /// Without untilThisQuestion, the filter applies to all questions of the questionary.
        /// </summary>
        IList<IQuestion> GetQuestions(QuestionFilterMode filterMode);
        IList<IQuestion> GetQuestions(IQuestion untilThisQuestion, QuestionFilterMode filterMode);
        IQuestion GetNextQuestion();
        IQuestion GetNextQuestion(IQuestion currentQuestion);
        IQuestion GetNextQuestion(IQuestion currentQuestion, bool saveAsCurrentQuestion);
        IQuestion GetPreviousQuestion();
        IQuestion GetPreviousQuestion(IQuestion currentQuestion);
        IQuestion GetPreviousQuestion(IQuestion currentQuestion, bool saveAsCurrentQuestion);
        /// <summary>
        /// Progress is measured from CurrentQuestion unless questionToUse is given.
        /// </summary>
        QuestionaryProgress GetProgress();
        QuestionaryProgress GetProgress(IQuestion questionToUse);

    }
}
