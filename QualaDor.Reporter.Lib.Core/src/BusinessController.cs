/*
 * Keeps the set of question types the core supports and, on construction, registers the built-in
 * types together with their validators. Question types are stored per instance as Type objects,
 * and SupportedQuestionTypes turns them into fresh instances on each read. Validator registration
 * is forwarded to the static Validator table, so it is shared by every controller. The logger is a
 * static field as well: a constructor given a non-null logger replaces it for all instances and
 * for the internal Logger property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Interfaces;
using QualaDor.Reporter.Lib.Core.Utils;
using QualaDor.Reporter.Lib.Core.Validation;

namespace QualaDor.Reporter.Lib.Core
{
    public class BusinessController : IBusinessController, IPlugInHost
    {
        /// <summary>
        /// Starts as a NoLogger so logging calls never need a null check. Because the field is
        /// static, the last constructor to receive a non-null logger decides where every instance
        /// logs.
        /// </summary>
        private static ILogging _loggingInstance = new NoLogger();
        private readonly List<Type> _supportedQuestionTypes = new List<Type>();

        public BusinessController(ILogging loggingInterface)
        {
            // A null argument keeps whatever is already in the static field, which is not
            // necessarily NoLogger if an earlier controller set a logger.
            if (loggingInterface != null)
            {
                _loggingInstance = loggingInterface;
            }

            _supportedQuestionTypes = new List<Type>();
            // The validator half writes to the shared static table. A second controller therefore
            // finds those entries present, and each duplicate is logged and skipped, so the first
            // validators stay in place.
            RegisterBasisQuestionTypes();
        }

        public BusinessController()
            : this(null)
        {
        }


        public ILogging LoggingInstance
        {
            get { return _loggingInstance; }
        }

        public IQuestionaryProvider Provider { get; set; }

        public INavigator Navigator { get; set; }

        public ReadOnlyCollection<IQuestion> SupportedQuestionTypes
        {
            get
            {
                var availableQuestionTypes = new List<IQuestion>();
                foreach (var questionType in _supportedQuestionTypes)
                {
                    // Activator needs a public parameterless constructor, which the new()
                    // constraint on RegisterQuestion ensures for every stored type. Each read
                    // yields new, separate instances in registration order.
                    availableQuestionTypes.Add(Activator.CreateInstance(questionType) as IQuestion);
                }

                return new ReadOnlyCollection<IQuestion>(availableQuestionTypes);
            }
        }

        internal static ILogging Logger
        {
            get { return _loggingInstance; }
        }

        public void RegisterQuestion<TQuestion>() where TQuestion : IQuestion, new()
        {
            var questionType = typeof (TQuestion);

            // Keeps the list free of duplicates: registering the same type twice only logs an
            // error and leaves the list unchanged.
            if (_supportedQuestionTypes.Contains(questionType))
            {
                _loggingInstance.ErrorFormat(this, "The given question {0} is already registered",
                                             questionType.ToString());
                return;
            }

            _loggingInstance.DebugFormat(this, "The given question {0} will now be registered with the Core",
                                         questionType.ToString());
            _supportedQuestionTypes.Add(questionType);
        }


        public void UnregisterQuestion<TQuestion>() where TQuestion : IQuestion, new()
        {
            var questionType = typeof (TQuestion);

            // Removing a type that was never registered logs an error and returns without changing
            // anything.
            if (!_supportedQuestionTypes.Contains(questionType))
            {
                _loggingInstance.ErrorFormat(this,
                                             "We cannot unregister the given question, because the given question {0} is not registered. ",
                                             questionType.ToString());
                return;
            }

            _loggingInstance.DebugFormat(this, "The given question {0} will now be unregistered with the Core",
                                         questionType.ToString());
            _supportedQuestionTypes.Remove(questionType);
        }

        public bool Contains<TQuestion>() where TQuestion : IQuestion, new()
        {
            _loggingInstance.DebugFormat(this, "Checking if question {0} is part of our registered question",
                                         typeof (TQuestion).ToString());
            return _supportedQuestionTypes.Contains(typeof (TQuestion));
        }


        public void RegisterValidatorFor<TQuestion, TValidator>()
            where TQuestion : IValidatable
            where TValidator : IValidator, new()

        {
            Validator.RegisterValidatorFor<TQuestion, TValidator>();
        }


        public void UnregisterValidator(IValidatable entity)
        {
            Validator.UnregisterValidatorFor(entity);
        }

        private void RegisterBasisQuestionTypes()
        {
            //Registreer de basis vraagtypes alsook hun bijhorende validators
           _loggingInstance.Info(this, "Registering base question types in the Reporter Core");
            RegisterQuestion<DateTimeQuestion>();
            RegisterQuestion<DateQuestion>();
            RegisterQuestion<TimeQuestion>();
            RegisterQuestion<StringQuestion>();
            RegisterQuestion<IntegerQuestion>();
            RegisterQuestion<MultipleChoiceQuestion>();

            _loggingInstance.Info(this, "Registering validators for the question types in the Reporter Core");
            Validator.RegisterValidatorFor<DateTimeQuestion, DateTimeQuestionValidator>();
            Validator.RegisterValidatorFor<DateQuestion, DateQuestionValidator>();
            Validator.RegisterValidatorFor<TimeQuestion, TimeQuestionValidator>();
            Validator.RegisterValidatorFor<StringQuestion, StringQuestionValidator>();
            Validator.RegisterValidatorFor<IntegerQuestion, IntegerQuestionValidator>();
            Validator.RegisterValidatorFor<MultipleChoiceQuestion, MultipleChoiceValidator>();
        }
    }
}
