/*
 * Evaluates one input condition against the survey's answers: it looks up the answer of the
 * condition's input in the context, matches the condition's type, and hands condition and answer
 * to the fitting checker from the provider. Value-typed cases also require the answer to have the
 * expected runtime type; when that guard fails, or the condition is of no basic kind, the
 * condition goes to the advanced checker.
 */
using System;
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Condition.Input.Drawing;
using Survey.Models.Basic.Condition.Input.Interfaces;
using Survey.Models.Basic.Condition.Input.MultipleChoice;
using Survey.Models.Basic.Condition.Input.Text;
using Survey.Models.Basic.Question;
using Survey.Services.Checker.Advanced;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker
{
    public class InputConditionChecker : IInputConditionChecker
    {
        private readonly IInputConditionChecker _advancedInputCheckerProvider;
        private readonly IInputCheckerProvider _inputCheckerProvider;

        public InputConditionChecker(IInputCheckerProvider inputCheckerProvider = null,
            IInputConditionChecker advancedInputCheckerProvider = null)
        {
            _inputCheckerProvider = inputCheckerProvider ?? new InputCheckerProvider();
            _advancedInputCheckerProvider = advancedInputCheckerProvider ?? new AdvancedInputConditionChecker();
        }

        public bool Check(IInputCondition condition, IReadOnlyDictionary<string, object> context)
        {
            // The context must contain the condition's input id, though the stored answer itself
            // may be null.
            var answer = context[condition.InputId];

            switch (condition)
            {
                // If the answer is not a bool, for example null, this case is skipped and later
                // cases are tried, ending at the default branch.
                case BooleanCondition booleanCondition when answer is bool boolean:
                    return _inputCheckerProvider.BooleanConditionChecker.Check(booleanCondition, boolean, context);

                case DrawingCondition drawingCondition:
                    return _inputCheckerProvider.DrawingConditionChecker.Check(drawingCondition, answer);

                // The as cast turns a missing or mistyped answer into null, which the
                // multiple-choice, text and file checkers treat as no answer.
                case MultipleChoiceCondition multipleChoiceCondition:
                    return _inputCheckerProvider.MultipleChoiceConditionChecker.Check(multipleChoiceCondition,
                        answer as IReadOnlyCollection<MultipleChoiceOption>);

                case TextCondition textCondition:
                    return _inputCheckerProvider.TextConditionChecker.Check(textCondition, answer as string, context);

                case DateTimeCondition dateTimeCondition when answer is DateTimeOffset dateTime:
                    return _inputCheckerProvider.DateTimeConditionChecker.Check(dateTimeCondition, dateTime, context);

                case DurationCondition durationCondition when answer is TimeSpan duration:
                    return _inputCheckerProvider.DurationConditionChecker.Check(durationCondition, duration, context);

                case FileCondition fileCondition:
                    return _inputCheckerProvider.FileConditionChecker.Check(fileCondition,
                        answer as IReadOnlyCollection<FileResult>);

                // The number must be boxed as a double; an answer stored as an int does not match
                // and falls through to the advanced checker.
                case NumberCondition numberCondition when answer is double number:
                    return _inputCheckerProvider.NumberConditionChecker.Check(numberCondition, number, context);

                default:
                    return _advancedInputCheckerProvider.Check(condition, context);
            }
        }
    }
}
