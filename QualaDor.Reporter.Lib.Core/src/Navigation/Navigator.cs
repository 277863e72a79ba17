using System.Collections.Generic;
using System.Linq;

using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Interfaces;

namespace QualaDor.Reporter.Lib.Core.Navigation
{
    /// <summary>
    /// Walks one questionary along the route its links give, from its first question on. Hidden
    /// and skipped questions are passed over.
    /// </summary>
    public class Navigator : INavigator
    {
        public Navigator(Questionary questionary)
        {
            CurrentQuestionary = questionary;
            CurrentQuestion = questionary.QuestionToStartWith ?? questionary.FirstQuestion;
        }

        public IQuestion CurrentQuestion { get; private set; }

        public Questionary CurrentQuestionary { get; }

        /// <summary>
        /// The questions of the questionary that the filter keeps; the answered ones are those on
        /// the route taken, as a question can count as filled in before it is reached.
        /// </summary>
        public IList<IQuestion> GetQuestions(QuestionFilterMode filterMode)
        {
            if (filterMode == QuestionFilterMode.Answered)
            {
                return GetQuestions(null, filterMode);
            }
            return CurrentQuestionary.Questions.Where(x => x.IsKeptBy(filterMode)).ToList();
        }

        /// <summary>
        /// The questions on the route before untilThisQuestion that the filter keeps.
        /// </summary>
        public IList<IQuestion> GetQuestions(IQuestion untilThisQuestion, QuestionFilterMode filterMode)
        {
            var questions = new List<IQuestion>();
            var question = CurrentQuestionary.FirstQuestion;
            while (question != null && !ReferenceEquals(question, untilThisQuestion))
            {
                if (question.IsKeptBy(filterMode))
                {
                    questions.Add(question);
                }
                question = question.GetNextQuestion(CurrentQuestionary.Questions, QuestionFilterMode.NoHiddenQuestions);
            }
            return questions;
        }

        public IQuestion GetNextQuestion() => GetNextQuestion(CurrentQuestion);

        public IQuestion GetNextQuestion(IQuestion currentQuestion) => GetNextQuestion(currentQuestion, false);

        public IQuestion GetNextQuestion(IQuestion currentQuestion, bool saveAsCurrentQuestion)
        {
            var next = currentQuestion?.GetNextQuestion(CurrentQuestionary.Questions, QuestionFilterMode.NoHiddenQuestions);
            if (saveAsCurrentQuestion)
            {
                CurrentQuestion = next;
            }
            return next;
        }

        public IQuestion GetPreviousQuestion() => GetPreviousQuestion(CurrentQuestion);

        public IQuestion GetPreviousQuestion(IQuestion currentQuestion) => GetPreviousQuestion(currentQuestion, false);

        public IQuestion GetPreviousQuestion(IQuestion currentQuestion, bool saveAsCurrentQuestion)
        {
            var previous = GetQuestions(currentQuestion, QuestionFilterMode.None).LastOrDefault();
            if (saveAsCurrentQuestion)
            {
                CurrentQuestion = previous;
            }
            return previous;
        }

        public QuestionaryProgress GetProgress() => GetProgress(CurrentQuestion);

        public QuestionaryProgress GetProgress(IQuestion questionToUse) => new QuestionaryProgress();
    }
}
