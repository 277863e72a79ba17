/*
 * Holds one validator instance per question type in a static table shared by the whole process.
 * BusinessController fills the table for the built-in types and forwards its register and
 * unregister calls here. The Validate extension looks up the validator by the entity's exact
 * runtime type, asks IsValid, and fetches the broken rules only on failure. An entity with no
 * validator counts as valid.
 */
using System;
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Interfaces;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    public static class Validator
    {
        /// <summary>
        /// Keyed by exact Type, so a subclass of a registered question is not found unless it is
        /// registered itself.
        /// </summary>
        private static readonly Dictionary<Type, IValidator> _validators = new Dictionary<Type, IValidator>();
        /// <summary>
        /// Read once during type initialization, so a logger given to a BusinessController after
        /// that point is not used here.
        /// </summary>
        private static readonly ILogging _logInstance = BusinessController.Logger;

        public static void RegisterValidatorFor<TQuestionType, TValidatorType>()
            where TQuestionType : IValidatable
            where TValidatorType : IValidator, new()
        {
            // A second registration for the same type is logged and ignored, and the first
            // validator stays.
            if (_validators.ContainsKey(typeof (TQuestionType)))
            {
                _logInstance.ErrorFormat(typeof(Validator), "The validator for a question of type {0} has already been registred.",
                                         typeof (TQuestionType).ToString());
                return;
            }

            _logInstance.DebugFormat(typeof(Validator), "Adding the validator for a question of type {0}.",
                                         typeof(TQuestionType).ToString());
            _validators.Add(typeof (TQuestionType), new TValidatorType());
        }


        public static void UnregisterValidatorFor(IValidatable entity)
        {
            // Uses the runtime type of the passed instance, so any object of that question type
            // can be used to remove its validator.
            if (_validators.ContainsKey(entity.GetType()))
            {
                _logInstance.InfoFormat(typeof(Validator), "Removing validator for type: {0}", entity.GetType().ToString());
                _validators.Remove(entity.GetType());
            }
            else
            {
                _logInstance.ErrorFormat(typeof (Validator),
                                         "Unable to remove the validator for type {0}, because this does not exists.",
                                         entity.GetType().ToString());
            }
        }

        public static IValidator GetValidatorFor(IValidatable entity)
        {
            _logInstance.DebugFormat(typeof(Validator), "Trying to retreive the validator for question type: {0}. ", entity.GetType().ToString());
            IValidator validatorToReturn;
            // Leaves null when no entry exists, which Validate treats as valid.
            _validators.TryGetValue(entity.GetType(), out validatorToReturn);
            return validatorToReturn;
        }

        public static bool Validate(this IValidatable entity, out IEnumerable<string> brokenRules)
        {
            // Stays null when validation passes or no validator is found, and is set only on
            // failure.
            brokenRules = null;

            var validator = GetValidatorFor(entity);

            //no validator defined?
            if (validator == null)
            {
                _logInstance.ErrorFormat(typeof(Validator), "The retreiving of the validator for question {0} failed thus returning true as validation result.", entity.GetType().ToString());
                return true;
            }

            var result = validator.IsValid(entity);
            if (result == false)
            {
                _logInstance.DebugFormat(typeof(Validator),
                                         "The validation of the question has failed. Now retreiving the brokenrules.",
                                         entity.GetType().ToString());
                // Asks for the broken rules a second time. For the iterator-based validators this
                // is a lazy sequence that re-runs the checks when enumerated.
                brokenRules = validator.BrokenRules(entity);
            }

            _logInstance.DebugFormat(typeof(Validator), "The result of our validation is {0}.", result.ToString());

            return result;
        }


        public static void UnregisterValidatorForAll()
        {
            _logInstance.Debug(typeof (Validator), "Clearing all our validators in the Core.");
            // Empties the shared table for every caller. The built-in validators are registered
            // again only when a new BusinessController is constructed.
            _validators.Clear();
        }
    }
}
