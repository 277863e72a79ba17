using System;
using System.Collections.Generic;
using System.Linq;

using QualaDor.Reporter.Lib.Core.Exceptions;
using QualaDor.Reporter.Lib.Core.Hiding;
using QualaDor.Reporter.Lib.Core.Linking;
using QualaDor.Reporter.Lib.Core.Skipping;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Basic questions for reporting purposes
    /// </summary>
    public abstract class BaseQuestion : IQuestion
    {
        /// <summary>
        /// The lists are built on first use. They are exposed only as live views, so callers change
        /// these very lists.
        /// </summary>
        private readonly Lazy<List<ISkipping>> _skippingPredicates = new Lazy<List<ISkipping>>();
        private readonly Lazy<List<IHiding>> _hidingPredicates = new Lazy<List<IHiding>>();
        private readonly Lazy<List<ILinking>> _linkedQuestions = new Lazy<List<ILinking>>();

        /// <summary>
        /// Basic construction of a question
        /// </summary>
        protected BaseQuestion()
        {
            // Each new question gets a fresh GUID as its id. Equality and hashing use it together
            // with Description, so two questions with the same text stay distinct.
            QuestionId = Guid.NewGuid().ToString();
        }

        #region implementation of IQuestion

        /// <summary>
        /// Short description of what is asked by the question
        /// </summary>
        public virtual string Description { get; set; }

        /// <summary>
        /// Optional add-on to description for more context 
        /// </summary>
        public virtual string SubDescription { get; set; }

        /// <summary>
        /// Unique identifier for the question (or task)
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// The next question if the condition and equality for the linking are not satisfied
        /// </summary>
        public IQuestion DefaultNextQuestion { get; set; }

        /// <summary>
        /// Indicates wether the question has been filled in by the user.
        /// </summary>
        public bool IsFilledIn { get; set; }

        /// <summary>
        /// Determines whether any or all of the skipping predicates must hold to skip the question.
        /// </summary>
        public SkippingMode SkipMode { get; set; }

        /// <summary>
        /// The predicates that determine whether the question is skipped
        /// </summary>
        public IList<ISkipping> SkippingPredicates
        {
            get { return _skippingPredicates.Value; }
        }

        /// <summary>
        /// Used to skip the question based on the SkipMode and Conditional Questions
        /// </summary>
        /// <returns>Returns whether the question should be skipped</returns>
        public bool Skip()
        {
            // Runs the instance's own predicates. The overload that takes a list lets a caller
            // test another set under this question's SkipMode.
            return Skip(_skippingPredicates.Value);
        }

        /// <summary>
        /// Used to skip the question based on the SkipMode and Conditional Questions
        /// </summary>
        /// <returns>Returns whether the question should be skipped</returns>
        public bool Skip(IList<ISkipping> skippingPredicates)
        {
            // no construct to skip the question
            if (skippingPredicates.Count == 0)
            {
                // With no predicates a question is never skipped, whatever SkipMode says. This
                // also avoids All() returning true on an empty list.
                return false;
            }
            switch (SkipMode)
            {
                case SkippingMode.Any:
                    // Any stops at the first predicate that returns true, so later predicates are
                    // not evaluated.
                    return skippingPredicates.Any(x => x.Skip());
                case SkippingMode.All:
                    // All stops at the first predicate that returns false.
                    return skippingPredicates.All(x => x.Skip());
            }
            // Reached only when SkipMode holds a value outside the declared enum members, for
            // example a cast integer.
            throw new ReporterCoreException(string.Format("Unknown skipmode: '{0}'.", SkipMode));
        }

        /// <summary>
        /// The predicates that determine whether the question is hidden
        /// </summary>
        public IList<IHiding> HidingPredicates
        {
            get { return _hidingPredicates.Value; }
        }

        /// <summary>
        /// Used to hide the question depending on the previous questions
        /// </summary>
        /// <returns>Returns whether the question should be hidden</returns>
        public bool Hide()
        {
            return Hide(_hidingPredicates.Value);
        }

        /// <summary>
        /// Used to hide the question depending on the previous questions
        /// </summary>
        /// <returns>Returns whether the question should be hidden</returns>
        public bool Hide(IList<IHiding> hidingPredicates)
        {
            // no construct to hide the question
            if (hidingPredicates.Count == 0)
            {
                // This empty check is required. Without it All() on an empty list is true and
                // every question without predicates would be hidden.
                return false;
            }
            // Hiding needs every predicate to hold. Unlike skipping, there is no Any mode.
            return hidingPredicates.All(x => x.Hide());
        }

        /// <summary>
        /// All question linked to the current
        /// </summary>
        public IEnumerable<ILinking> LinkedQuestions
        {
            get { return _linkedQuestions.Value; }
        }

        /// <summary>
        /// Finds a subsequent question (based on given field constraints of the question) within the same questionary.
        /// </summary>
        /// <returns>The question to navigate to</returns>
        public IQuestion NextQuestion()
        {
            return NextQuestion(_linkedQuestions.Value);
        }

        /// <summary>
        /// Finds a subsequent question (based on given field constraints of the question)
        /// </summary>
        /// <returns>The question to navigate to</returns>
        public IQuestion NextQuestion(IEnumerable<ILinking> linkedQuestions)
        {
            // without links go to the default next question
            if (!linkedQuestions.Any())
            {
                // With no links, navigation falls through to DefaultNextQuestion, which may be
                // null and so end the route.
                return DefaultNextQuestion;
            }
            // Links are tried in insertion order and the first whose UseLink is true wins.
            // Reordering AddLink calls changes routing.
            var linkedQuestion = linkedQuestions.FirstOrDefault(x => x.UseLink());
            // if non of the links is a hit go to the default next question
            if (linkedQuestion == null)
            {
                return DefaultNextQuestion;
            }
            return linkedQuestion.GetQuestion();
        }

        /// <summary>
        /// Adds a link to the collection of links
        /// </summary>
        /// <param name="linkedItem">The link to add.</param>
        public void AddLink(ILinking linkedItem)
        {
            if (linkedItem == null)
            {
                throw new ArgumentNullException("linkedItem");
            }

            // A link straight back to this question is rejected. Longer cycles through other
            // questions are not checked here.
            if (this == linkedItem.LinkedQuestion)
            {
                throw new LinkNotAllowedException("Link to your own parent question is not allowed. Infinite loop.");
            }

            // Duplicates are ignored without error, judged by the link's own Equals.
            if (LinkedQuestions.FirstOrDefault(x => x.Equals(linkedItem)) != null)
            {
                return;
            }
            _linkedQuestions.Value.Add(linkedItem);
        }

        /// <summary>
        /// Removes a link from the collection of links
        /// </summary>
        /// <param name="linkedItem">The link to remove.</param>
        public bool RemoveLink(ILinking linkedItem)
        {
            return _linkedQuestions.Value.Remove(linkedItem);
        }

        /// <summary>
        /// comparing based on the description and the question id.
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
            var other = obj as BaseQuestion;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Retrieves the hashcode that is based on the Description and the QuestionId.
        /// </summary>
        public override int GetHashCode()
        {
            // Unchecked lets the multiply and xor wrap on overflow instead of throwing.
            unchecked
            {
                // Mirrors Equals, using Description and QuestionId with null mapped to 0. Both are
                // settable, so changing either while the question sits in a hash set breaks
                // lookup.
                return ((Description != null ? Description.GetHashCode() : 0) * 397) ^ (QuestionId != null ? QuestionId.GetHashCode() : 0);
            }
        }
        #endregion

        /// <summary>
        /// comparing based on the description and the question id.
        /// </summary>
        /// <param name="other">other question implementation to compare with.</param>
        protected bool Equals(BaseQuestion other)
        {
            // Null fields compare equal to null. The caller has already handled a null other.
            return string.Equals(Description, other.Description) && string.Equals(QuestionId, other.QuestionId);
        }

        /// <summary>
        /// Latitude of where the answer is given
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude of where the answer is given
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// DateTime of when the answer is given
        /// </summary>
        public DateTime? AnsweredOn { get; protected set; }

        /// <summary>
        /// Determines whether a question should be read only.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Retrieves the value of the given question as a string.
        /// </summary>
        public abstract string ValueToString();
    }
}
