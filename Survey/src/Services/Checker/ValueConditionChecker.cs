/*
 * Resolves the value a condition compares against and hands answer and value to a typed checker. A
 * condition's Value is either a Constant holding the value or an InputReference naming another
 * input whose answer is read from the context. The non-generic class has one method per value
 * type, while its generic Check and the generic wrapper class cover reference types such as
 * strings.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Condition.Input.Interfaces;
using Survey.Services.Checker.Boolean;
using Survey.Services.Checker.Boolean.Interfaces;
using Survey.Services.Checker.DateTime;
using Survey.Services.Checker.DateTime.Interface;
using Survey.Services.Checker.Duration;
using Survey.Services.Checker.Duration.Interface;
using Survey.Services.Checker.Interfaces;
using Survey.Services.Checker.Number;
using Survey.Services.Checker.Number.Interfaces;

namespace Survey.Services.Checker
{
    /// <summary>
    /// Wraps one typed checker so it can be called with only condition, answer and context, as
    /// TextConditionChecker does for text.
    /// </summary>
    public class ValueConditionChecker<TValueCondition, TType> :
        IValueConditionChecker<TValueCondition, TType>
        where TValueCondition : IValueCondition
        where TType : class
    {
        private readonly IValueChecker<TValueCondition, TType> _valueChecker;
        /// <summary>
        /// Each wrapper creates its own ValueConditionChecker, which in turn builds its own default
        /// typed checkers; only its generic Check is used here.
        /// </summary>
        private readonly IValueConditionChecker _valueConditionChecker = new ValueConditionChecker();

        public ValueConditionChecker(IValueChecker<TValueCondition, TType> valueChecker)
        {
            _valueChecker = valueChecker;
        }

        public bool Check(TValueCondition condition, TType answer, IReadOnlyDictionary<string, object> context)
        {
            return _valueConditionChecker.Check(_valueChecker, condition, answer, context);
        }
    }

    /// <summary>
    /// Holds the typed checkers for boolean, date-time, duration and number conditions; a null
    /// argument is replaced by a new default checker.
    /// </summary>
    public class ValueConditionChecker : IValueConditionChecker
    {
        private readonly INumberChecker _numberChecker;
        private readonly IBooleanChecker _booleanChecker;
        private readonly IDateTimeChecker _dateTimeChecker;
        private readonly IDurationChecker _durationChecker;

        public ValueConditionChecker(IBooleanChecker booleanChecker = null,
            IDateTimeChecker dateTimeChecker = null,
            IDurationChecker durationChecker = null,
            INumberChecker numberChecker = null
        )
        {
            _booleanChecker = booleanChecker ?? new BooleanChecker();
            _dateTimeChecker = dateTimeChecker ?? new DateTimeChecker();
            _durationChecker = durationChecker ?? new DurationChecker();
            _numberChecker = numberChecker ?? new NumberChecker();
        }

        public bool CheckBoolean(BooleanCondition condition, bool answer, IReadOnlyDictionary<string, object> context)
        {
            // A constant must carry exactly bool and a referenced input must hold a bool,
            // otherwise the result is false rather than an error; the referenced id must still be
            // present in the context.
            return condition.Value switch
            {
                Constant<bool> constant => _booleanChecker.Check(condition, answer, constant.Value),
                InputReference inputReference when context[inputReference.InputId] is bool boolean
                => _booleanChecker.Check(condition, answer, boolean),
                _ => false
            };
        }

        public bool CheckDateTime(DateTimeCondition condition,
            System.DateTimeOffset answer,
            IReadOnlyDictionary<string, object> context)
        {
            // Same resolution as for booleans; a Constant of another type or a referenced answer
            // that is not a DateTimeOffset gives false.
            return condition.Value switch
            {
                Constant<System.DateTimeOffset> constant => _dateTimeChecker.Check(condition, answer, constant.Value),
                InputReference inputReference
                when context[inputReference.InputId] is System.DateTimeOffset dateTime
                => _dateTimeChecker.Check(condition, answer, dateTime),
                _ => false
            };
        }

        public bool CheckDuration(DurationCondition condition,
            System.TimeSpan answer,
            IReadOnlyDictionary<string, object> context)
        {
            return condition.Value switch
            {
                Constant<System.TimeSpan> constant => _durationChecker.Check(condition, answer, constant.Value),
                InputReference inputReference
                when context[inputReference.InputId] is System.TimeSpan duration
                => _durationChecker.Check(condition, answer, duration),
                _ => false
            };
        }

        public bool CheckNumber(NumberCondition condition, double answer, IReadOnlyDictionary<string, object> context)
        {
            // A Constant<int> does not match Constant<double>, so a whole-number constant must be
            // stored as a double for the condition to hold.
            return condition.Value switch
            {
                Constant<double> constant => _numberChecker.Check(condition, answer, constant.Value),
                InputReference inputReference when context[inputReference.InputId] is double number
                => _numberChecker.Check(condition, answer, number),
                _ => false
            };
        }

        /// <summary>
        /// Reference-type variant: the constant must be Constant&lt;TType&gt;, while a referenced
        /// answer of another type, or null, reaches the checker as null through as, so the typed
        /// checker decides what null means.
        /// </summary>
        public bool Check<TValueCondition, TType>(IValueChecker<TValueCondition, TType> valueChecker,
            TValueCondition condition, TType answer, IReadOnlyDictionary<string, object> context)
            where TValueCondition : IValueCondition
            where TType : class
        {
            return condition.Value switch
            {
                Constant<TType> constant => valueChecker.Check(condition, answer, constant.Value),
                InputReference inputReference
                => valueChecker.Check(condition, answer,
                    context[inputReference.InputId] as TType),
                _ => false
            };
        }
    }
}
