using System;

using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// A single option from a colletion of options as used by a multiple choice question.
    /// </summary>
    public class SingleChoiceOption : IEquatable<SingleChoiceOption>
    {
        /// <summary>
        /// The SingleChoiceOption is assigned a new GUID when created
        /// </summary>
        public SingleChoiceOption()
        {
            // A fresh GUID makes each new option distinct, even when two options share the same
            // Text.
            QuestionId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The textual representation of the single choice answer.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Unique identifier of the single choice answer.
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// comparing based on questionId
        /// </summary>
        /// <param name="other">other scq</param>
        public bool Equals(SingleChoiceOption other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Only QuestionId counts, so two options with different Text but the same id are
            // equal.
            return string.Equals(QuestionId, other.QuestionId);
        }

        /// <summary>
        /// comparing based on questionId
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
            var other = obj as SingleChoiceOption;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Retrieves the hashcode that is based solely on the QuestionId.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash matches Equals by using only QuestionId. Changing QuestionId while the
            // option is inside a hashed set breaks lookup.
            return QuestionId != null ? QuestionId.GetHashCode() : 0;
        }
    }
}
