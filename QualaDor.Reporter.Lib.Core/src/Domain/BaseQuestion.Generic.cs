using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

using QualaDor.Reporter.Lib.Core.Evaluator;
using QualaDor.Reporter.Lib.Core.Hiding;
using QualaDor.Reporter.Lib.Core.Linking;
using QualaDor.Reporter.Lib.Core.Skipping;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Generic base implementation for a question based on T.
    /// </summary>
    public abstract class BaseQuestion<T> : BaseQuestion, IQuestion<T>
    {
        private T _value;

        /// <summary>
        /// If no value is set, it defaults to the DefaultValue.
        /// </summary>
        public virtual T DefaultValue { get; set; }

        /// <summary>
        /// Set or get the value of the question.
        /// </summary>
        public virtual T Value
        {
            [DebuggerStepThrough]
            get
            {
                return _value;
            }

            [DebuggerStepThrough]
            set
            {
                // Any assignment, even null or the same value, stamps AnsweredOn with local time
                // and marks the question filled in.
                AnsweredOn = DateTime.Now;
                IsFilledIn = true;
                _value = value;
            }
        }

        /// <summary>
        /// Try to convert a string representation of type T into type T.
        /// </summary>
        /// <param name="stringRepresentation">The input, the string representation of T.</param>
        /// <param name="typeToConvert">The converted value, the value T.</param>
        /// <returns>true when succesfully converted, false otherwise.</returns>
        public virtual bool TryParseValueFromString(string stringRepresentation, out T typeToConvert)
        {
            // Parsing uses the current culture, so "1,5" and "1.5" read differently per device.
            // For a Nullable T, ChangeType targets the underlying type.
            typeToConvert = default(T);
            try
            {
                typeToConvert = (T)Convert.ChangeType(stringRepresentation, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
            // The result is false for a null reference, an empty nullable, or a string that
            // cannot be converted.
            return typeToConvert != null;
        }

        /// <summary>
        /// Add a navigation link between the current question and another. It encapsulates a QuestionLinking that is parameterized to T for equality purpose.
        /// </summary>
        /// <param name="answerToValidate">Value of the question to validate against.</param>
        /// <param name="equalityMode">You can specify if the answer is None, Equal to or NotEqual to the question.</param>
        /// <param name="questionToNavigateTo">The target question to which you want to navigate to.</param>
        public virtual void AddLink(T answerToValidate, EqualityEnum equalityMode, IQuestion questionToNavigateTo)
        {
            // The link compares this question's live Value with answerToValidate under
            // equalityMode.
            var linking = new QuestionLinking<T>
            {
                EqualityMode = equalityMode,
                AnswerValueToEvaluate = answerToValidate,
                LinkedQuestion = questionToNavigateTo,
                QuestionToValidateAnswerAgainst = this
            };
            AddLink(linking);
        }

        #region Equality

        /// <summary>
        /// comparing based on the base question and the question values.
        /// </summary>
        /// <param name="other">other question implementation to compare with.</param>
        protected bool Equals(BaseQuestion<T> other)
        {
            // Two questions count as equal only when their answers match as well, so equality
            // shifts as the user answers.
            return base.Equals(other) && EqualityComparer<T>.Default.Equals(DefaultValue, other.DefaultValue) && EqualityComparer<T>.Default.Equals(Value, other.Value);
        }

        /// <summary>
        /// comparing based on the base question and the question values.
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
            var other = obj as BaseQuestion<T>;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Retrieves the hashcode based on the base question and the question values.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                // Value is hashed too, so setting Value changes the hash. A question kept in a
                // HashSet must not be answered while in it if it is to be found again.
                hashCode = (hashCode * 397) ^ EqualityComparer<T>.Default.GetHashCode(DefaultValue);
                hashCode = (hashCode * 397) ^ EqualityComparer<T>.Default.GetHashCode(Value);
                return hashCode;
            }
        }
        #endregion
    }
}
