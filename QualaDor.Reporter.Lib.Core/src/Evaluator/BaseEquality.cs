/*
 * Holds one comparison between a question's expected value and an answer value under an
 * EqualityMode, and gives value equality over question, answer and mode. The answer comes from a
 * directly set field, or from a second question's Value when that field is null. Validation, the
 * string form, Equals and GetHashCode all read the answer through that fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Evaluator
{
    public abstract class BaseEquality<T>: IBaseEquality<T>, IBaseEquality
    {
        

        public IQuestion UntypedQuestionToValidateAnswerAgainst { get { return QuestionToValidateAnswerAgainst; } }

        public IQuestion<T> QuestionToValidateAnswerAgainst { get; set; }
        public T _answerToEvaluate;

        public T AnswerValueToEvaluate
        {
            get
            {
                // A null field means no answer was set directly, so the value is read from
                // QuestionAnswerValueToEvaluate on each access.
                if (_answerToEvaluate == null)
                    return QuestionAnswerValueToEvaluate.Value;
                return _answerToEvaluate;
            }
            set { _answerToEvaluate = value; }
        }
        public IQuestion<T> QuestionAnswerValueToEvaluate { get; set; }

        public EqualityEnum EqualityMode { get; set; }

        /// <summary>
        /// For list answers: they match when any of the options to evaluate is among the selected
        /// options, compared by the options themselves and not by the list references.
        /// </summary>
        protected bool ValidateSelectedOptions<V>(IList<V> selected, IList<V> optionsToEvaluate)
        {
            // Null on either side gives false in every mode, so a missing list never counts as a
            // match.
            if (selected == null || optionsToEvaluate == null)
                return false;
            var matches = optionsToEvaluate.Any(selected.Contains);
            // Example: selected [A, B] and options [B, C] share B, so Equal gives true and any
            // other mode gives false.
            return EqualityMode == EqualityEnum.Equal ? matches : !matches;
        }

        protected virtual bool ValidateAnswer()
        {
            if (QuestionToValidateAnswerAgainst == null || QuestionToValidateAnswerAgainst.Value == null)
                return false;
            if (EqualityMode == EqualityEnum.Equal)
                return QuestionToValidateAnswerAgainst.Value.Equals(AnswerValueToEvaluate);
            // Smaller compares numbers only when T is int?; for example, expected 3 and answer 5
            // give true because 3 < 5. For other types it falls through to the not-equal test.
            if (EqualityMode==EqualityEnum.Smaller)
                if (typeof(T) == typeof(int?))
                {
                    int question =Convert.ToInt32(QuestionToValidateAnswerAgainst.Value);
                    int answer = Convert.ToInt32(AnswerValueToEvaluate);
                    return question < answer;
                }
             return !QuestionToValidateAnswerAgainst.Value.Equals(AnswerValueToEvaluate);
        }

        public virtual String AnswerValueToEvaluateString {
            get
            {
                // For a list of single-choice options, the first option's QuestionId stands for
                // the whole answer.
                if (AnswerValueToEvaluate is IList<SingleChoiceOption>)
                    return (AnswerValueToEvaluate as IList<SingleChoiceOption>)[0].QuestionId;
                return AnswerValueToEvaluate.ToString();
            }
        }

        protected bool Equals(BaseEquality<T> other)
        {
            return Equals(QuestionToValidateAnswerAgainst, other.QuestionToValidateAnswerAgainst) && EqualityComparer<T>.Default.Equals(AnswerValueToEvaluate, other.AnswerValueToEvaluate) && EqualityMode == other.EqualityMode;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requiring the exact same type keeps two different subclasses with equal fields from
            // comparing equal.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((BaseEquality<T>)obj);
        }

        public override int GetHashCode()
        {
            // The hash mixes the same three values that Equals compares, so equal instances hash
            // alike, and unchecked lets the multiply wrap on overflow.
            unchecked
            {
                var hashCode = (QuestionToValidateAnswerAgainst != null ? QuestionToValidateAnswerAgainst.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ EqualityComparer<T>.Default.GetHashCode(AnswerValueToEvaluate);
                hashCode = (hashCode * 397) ^ (int)EqualityMode;
                return hashCode;
            }
        }

        public static bool operator ==(BaseEquality<T> left, BaseEquality<T> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(BaseEquality<T> left, BaseEquality<T> right)
        {
            return !Equals(left, right);
        }
    }
}
