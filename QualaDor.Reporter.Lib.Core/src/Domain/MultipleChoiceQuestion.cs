using System;
using System.Collections.Generic;
using System.Linq;

using QualaDor.Reporter.Lib.Core.Evaluator;
using QualaDor.Reporter.Lib.Core.Linking;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Question, and its accompanying choices, for multiple choice quesiton.
    /// </summary>
    public class MultipleChoiceQuestion : ValiditableBaseQuestion<IList<SingleChoiceOption>>
    {
        /// <summary>
        /// Lazily created. The reference is always non-null.
        /// </summary>
        private Lazy<List<SingleChoiceOption>> _singleChoiceOptions = new Lazy<List<SingleChoiceOption>>(); 

        /// <summary>
        /// Initializes the lists for a single choice option (the available options) and the actually selected options.
        /// </summary>
        public MultipleChoiceQuestion()
        {
            // Setting Value here goes through the setter. A brand new question therefore already
            // reports IsFilledIn true and has AnsweredOn set.
            Value = new List<SingleChoiceOption>();
            DefaultValue = new List<SingleChoiceOption>();
        }

        /// <summary>
        /// A collection of possible single choice options (the available options)
        /// </summary>
        public IList<SingleChoiceOption> PossibleOptions
        {
            get { return _singleChoiceOptions.Value; }
        }

        /// <summary>
        /// Is set to true when it is possible for the user to select more than one option.
        /// </summary>
        public bool AllowMultipleSelect { get; set; }

        /// <summary>
        /// Question is translated into a ; delimited list of textvalues to be displayed or send to the backend.
        /// </summary>
        public override string ValueToString()
        {
            if (Value == null || Value.Count == 0)
            {
                return string.Empty;
            }
            // Joins option texts with ';'. For texts A and B it builds "A;B;" and trims to "A;B".
            // A text ending in ';' also loses that character.
            return Value.Aggregate(string.Empty, (current, selectedOption) => string.Format("{0}{1};", current, selectedOption.Text)).TrimEnd(';');
        }
        public override bool TryParseValueFromString(string stringRepresentation, out IList<SingleChoiceOption> typeToConvert)
        {
            // Null or empty input gives an empty selection and still counts as success.
            typeToConvert = new List<SingleChoiceOption>();
            if (string.IsNullOrEmpty(stringRepresentation))
            {
                return true;
            }
            // Each ';' separated part is matched to a possible option by Text. A part that matches no
            // Text becomes an option with that QuestionId, which compares equal to the option with that id.
            typeToConvert = stringRepresentation.Split(';')
                            .Select(part => PossibleOptions.FirstOrDefault(x => x.Text == part) ?? new SingleChoiceOption { QuestionId = part })
                            .ToList();
            return true;
        }

        /// <summary>
        /// Question is returned in a human readible way
        /// </summary>
        public override string ToString()
        {
            return ValueToString();
        }

        /// <summary>
        /// Add a navigation link between the current question and another. It encapsulates a QuestionLinking that is parameterized to T for equality purpose.
        /// </summary>
        /// <param name="answerToValidate">Value of the question to validate against.</param>
        /// <param name="equalityMode">You can specify if the answer is None, Equal to or NotEqual to the question.</param>
        /// <param name="questionToNavigateTo">The target question to which you want to navigate to.</param>
        public override void AddLink(IList<SingleChoiceOption> answerToValidate, EqualityEnum equalityMode, IQuestion questionToNavigateTo)
        {
            // Uses the multi-answer link type so list answers are compared as options, not as list
            // references.
            var linking = new MultiAnswerQuestionLinking<IList<SingleChoiceOption>, SingleChoiceOption>
            {
                EqualityMode = equalityMode,
                AnswerValueToEvaluate = answerToValidate,
                LinkedQuestion = questionToNavigateTo,
                QuestionToValidateAnswerAgainst = this
            };
            AddLink(linking);
        }

        /// <summary>
        /// Adds a navigation link between the current question and another based on a given SingleChoiceOption.
        /// </summary>
        /// <param name="answerToValidate">Value of the question to validate against.</param>
        /// <param name="equalityMode">You can specify if the answer is None, Equal to or NotEqual to the question.</param>
        /// <param name="questionToNavigateTo">The target question to which you want to navigate to.</param>
        public void AddLink(SingleChoiceOption answerToValidate, EqualityEnum equalityMode, IQuestion questionToNavigateTo)
        {
            // Wraps the single option so the link can evaluate it against the selected list.
            var answersToValidate = new List<SingleChoiceOption>{answerToValidate};
            var linking = new MultiAnswerQuestionLinking<IList<SingleChoiceOption>, SingleChoiceOption>
            {
                EqualityMode = equalityMode,
                AnswerValueToEvaluate = answersToValidate,
                LinkedQuestion = questionToNavigateTo,
                QuestionToValidateAnswerAgainst = this
            };
            AddLink(linking);
        }

        /// <summary>
        /// Adds a navigation link between the current question and another based on the singleChoiceQuestionId of one of the PossibleOptions.
        /// </summary>
        /// <param name="singleChoiceQuestionId">Value of the question to validate against.</param>
        /// <param name="equalityMode">You can specify if the answer is None, Equal to or NotEqual to the question.</param>
        /// <param name="questionToNavigateTo">The target question to which you want to navigate to.</param>
        /// <exception cref="ArgumentException">The given singleChoiceQuestionId cannot be found in the list of questions.</exception>
        public void AddLink(string singleChoiceQuestionId, EqualityEnum equalityMode, IQuestion questionToNavigateTo)
        {
            // Matches on option id, not Text. Ids are compared with ordinal string equality.
            var singleChoiceOptionToValidate = PossibleOptions.FirstOrDefault(x => x.QuestionId == singleChoiceQuestionId);
            if (singleChoiceOptionToValidate == null)
            {
                // Thrown before any link is added, so a failed call leaves the links unchanged.
                throw new ArgumentException(string.Format("The given singleChoiceQuestionId: {0} cannot be found in the list of questions: ", singleChoiceQuestionId));
            }
            AddLink(singleChoiceOptionToValidate, equalityMode, questionToNavigateTo);
        }

        /// <summary>
        /// comparing based on the possible options and whether multiple values can be selected.
        /// </summary>
        /// <param name="obj">the object representing a value to compare with.</param>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var other = obj as MultipleChoiceQuestion;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Retrieves the hashcode that is based on the base implementation, the list of possible selected options and if multiple values can be selected.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                // This hashes the option contents in order, matching Equals, which compares the
                // options by sequence.
                hashCode = (hashCode * 397) ^ PossibleOptions.Aggregate(0, (h, o) => (h * 397) ^ (o != null ? o.GetHashCode() : 0));
                hashCode = (hashCode * 397) ^ AllowMultipleSelect.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// comparing based on the possible options and whether multiple values can be selected.
        /// </summary>
        /// <param name="other">other question implementation to compare with.</param>
        protected bool Equals(MultipleChoiceQuestion other)
        {
            // The possible options must match in the same order. They are compared by their
            // QuestionId.
            return base.Equals(other) && PossibleOptions.SequenceEqual(other.PossibleOptions) && AllowMultipleSelect.Equals(other.AllowMultipleSelect);
        }
    }
}
