/*
 * Builds value conditions whose right-hand side is a fixed literal. Each public method wraps its
 * constant in a Constant<T> through CreateConstant and passes it, with the input id and operator,
 * to the matching condition constructor. ReferenceConditionFactory builds the same five condition
 * types against another input instead.
 */
using System;
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Condition.Input.Interfaces;
using Survey.Models.Basic.Condition.Input.Text;

namespace Survey.Models.Basic.Condition.Factory
{
    public static class ConstantConditionFactory
    {
        public static BooleanCondition CreateBooleanCondition(string inputId, BinaryOperator booleanOperator, bool constant)
        {
            return new BooleanCondition(inputId, booleanOperator, CreateConstant(constant));
        }

        public static TextCondition CreateTextCondition(string inputId, TextOperator textOperator, string constant)
        {
            return new TextCondition(inputId, textOperator, CreateConstant(constant));
        }

        /// <summary>
        /// The offset is stored unchanged, and nothing here converts it to UTC.
        /// </summary>
        public static DateTimeCondition CreateDateTimeCondition(string inputId, ComparableOperator comparableOperator,
            DateTimeOffset constantUtc)
        {
            return new DateTimeCondition(inputId, comparableOperator, CreateConstant(constantUtc));
        }

        public static DurationCondition CreateDurationCondition(string inputId, ComparableOperator comparableOperator,
            TimeSpan constant)
        {
            return new DurationCondition(inputId, comparableOperator, CreateConstant(constant));
        }

        /// <summary>
        /// The parameter is a double, so an int argument such as 5 is widened to 5.0 first and the
        /// stored value is a Constant&lt;double&gt;.
        /// </summary>
        public static NumberCondition CreateNumberCondition(string inputId, ComparableOperator comparableOperator, double constant)
        {
            return new NumberCondition(inputId, comparableOperator, CreateConstant(constant));
        }

        /// <summary>
        /// TValue is inferred from the caller's parameter type: bool, string, DateTimeOffset,
        /// TimeSpan or double.
        /// </summary>
        private static IValue CreateConstant<TValue>(TValue value)
        {
            return new Constant<TValue>(value);
        }
    }
}
