/*
 * Builds the same five value conditions as ConstantConditionFactory, but the compared value is
 * another input. Each method wraps the second input id in an InputReference through
 * CreateReference, so the condition compares two answers rather than an answer and a literal.
 * Every second argument is a string id, so the method name alone picks the condition type.
 */
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Condition.Input.Interfaces;
using Survey.Models.Basic.Condition.Input.Text;

namespace Survey.Models.Basic.Condition.Factory
{
    public static class ReferenceConditionFactory
    {
        public static BooleanCondition CreateBooleanCondition(string inputId, BinaryOperator booleanOperator,
            string secondInputId)
        {
            return new BooleanCondition(inputId, booleanOperator, CreateReference(secondInputId));
        }

        public static TextCondition CreateTextCondition(string inputId, TextOperator textOperator, string secondInputId)
        {
            return new TextCondition(inputId, textOperator, CreateReference(secondInputId));
        }

        public static DateTimeCondition CreateDateTimeCondition(string inputId, ComparableOperator comparableOperator,
            string secondInputId)
        {
            return new DateTimeCondition(inputId, comparableOperator, CreateReference(secondInputId));
        }

        public static DurationCondition CreateDurationCondition(string inputId,
            ComparableOperator comparableOperator, string secondInputId)
        {
            return new DurationCondition(inputId, comparableOperator, CreateReference(secondInputId));
        }

        public static NumberCondition CreateNumberCondition(string inputId,
            ComparableOperator comparableOperator, string secondInputId)
        {
            return new NumberCondition(inputId, comparableOperator, CreateReference(secondInputId));
        }

        /// <summary>
        /// Returns IValue rather than InputReference so that each condition constructor receives
        /// the same abstraction the constant factory passes.
        /// </summary>
        private static IValue CreateReference(string inputId)
        {
            return new InputReference(inputId);
        }
    }
}
