using System.Collections.Generic;

using QualaDor.Reporter.Lib.Core.Exceptions;
using QualaDor.Reporter.Lib.Core.Interfaces;
using QualaDor.Reporter.Lib.Core.Navigation;
using QualaDor.Reporter.Lib.Core.Validation;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// One-to-many relations of questions and question-navigation tree.
    /// </summary>
    public class Questionary : QuestionaryBase
    {
        private const string DEFAULT_VERSION = "1.0";
        private HashSet<IQuestion> _questionList;
        private string _surveyVersion;

        /// <summary>
        /// Version of the current questionary
        /// </summary>
        public string SurveyVersion
        {
            // An empty or null version reads back as "1.0", though the stored field keeps what was
            // set.
            get { return !string.IsNullOrEmpty(_surveyVersion) ? _surveyVersion : DEFAULT_VERSION; }
            set { _surveyVersion = value; }
        }

        /// <summary>
        /// The first question of all questions in the questionary.
        /// </summary>
        public IQuestion FirstQuestion { get; set; }
        /// <summary>
        /// The question to start with
        /// </summary>
        public IQuestion QuestionToStartWith { get; set; }

        /// <summary>
        /// The list of questions within the questionary.
        /// </summary>
        public HashSet<IQuestion> Questions
        {
            // Membership uses the questions' Equals and GetHashCode, which include Value for typed
            // questions.
            get { return _questionList ?? (_questionList = new HashSet<IQuestion>()); }
        }

        /// <summary>
        /// Determines weather this questionary is completed/finished.
        /// </summary>
        public new bool Finished
        {
            // This hides the base Finished, so the value depends on the static type. Through
            // QuestionaryBase the stored flag is read instead of this walk.
            get
            {
                IQuestion nextQuestion = FirstQuestion;
                if (nextQuestion == null)
                {
                    throw new ReporterCoreException("No first questions defined");
                }

                while (nextQuestion != null)
                {
                    // Questions that are not validatable count as done without any check.
                    var validatableQuestion = nextQuestion as IValidatable;
                    if (validatableQuestion != null)
                    {
                        IEnumerable<string> brokenRules;
                        if (!Validator.Validate(validatableQuestion, out brokenRules))
                        {
                            return false;
                        }
                    }
                    // The route walks from FirstQuestion and leaves out hidden questions. A cycle
                    // among the links would keep this loop running forever.
                    nextQuestion = nextQuestion.GetNextQuestion(Questions, QuestionFilterMode.NoHiddenQuestions);
                }
                return true;
            }
        }
    }
}
