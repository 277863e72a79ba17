/*
 * Converts a navigation decision DTO into the survey model's NavigationDecision by turning its
 * condition tree into model conditions and keeping its page id as is. ToCondition picks a path by
 * the DTO's runtime type: list conditions recurse into their children, each known input condition
 * goes to a static Create helper, and any other type is passed to the advanced condition converter
 * fixed at construction. The input helpers choose ConstantConditionFactory or
 * ReferenceConditionFactory depending on whether the compared value is a literal or another
 * input's id. Operator enums are mapped member by member, and a value with no mapping throws
 * ArgumentOutOfRangeException. One byte counter on the instance tracks list nesting across
 * recursive calls, so concurrent conversions on the same instance would share that depth.
 */
using System;
using System.Linq;
using Courier.Converters.Dto.Surveys.Advanced.Interfaces;
using Courier.Converters.Dto.Surveys.Interfaces;
using Splat;
using Survey.Models.Basic;
using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Factory;
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Condition.Input.Drawing;
using Survey.Models.Basic.Condition.Input.MultipleChoice;
using Survey.Models.Basic.Condition.Input.Text;
using Survey.Models.Basic.Condition.List;
using DrawingOperator = Survey.Models.Basic.Condition.Input.Drawing.DrawingOperator;

namespace Courier.Converters.Dto.Surveys
{
    /// <summary>
    /// Holds no per-conversion state apart from the depth counter, which is back at its starting
    /// value after each ToCondition call returns or throws.
    /// </summary>
    public class NavigationDecisionDtoConverter : INavigationDecisionDtoConverter
    {
        #region Fields
        /// <summary>
        /// Receives every condition DTO that matches none of the type cases in ToCondition,
        /// including a null condition. It is set once in the constructor and not changed
        /// afterwards.
        /// </summary>
        private readonly IAdvancedConditionDtoConverter _advancedConditionDtoConverter;
        #endregion

        #region Constants
        /// <summary>
        /// Deepest list level whose children are still converted. The top-level call runs at depth
        /// 1, so a list at depth 100 still expands, while a list at depth 101 becomes an empty list
        /// condition.
        /// </summary>
        private const byte MaximumRecursion = 100;
        #endregion

        #region Private fields
        /// <summary>
        /// Current ToCondition nesting depth on this instance. Expansion stops once the depth
        /// passes 100, so the highest value reached is 101, which fits in a byte.
        /// </summary>
        private byte _recursionCounter;
        #endregion

        #region Constructors
        /// <summary>
        /// Passing a converter, for example in tests, skips the Splat lookup. Otherwise the service
        /// registered in Locator.Current is resolved once, here, rather than on each conversion.
        /// </summary>
        public NavigationDecisionDtoConverter(
            IAdvancedConditionDtoConverter advancedNavigationDecisionDtoConverter = null
        )
        {
            _advancedConditionDtoConverter = advancedNavigationDecisionDtoConverter ??
                                             Locator.Current.GetService<IAdvancedConditionDtoConverter>();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Single public entry point. The page id is copied unchanged, and the condition tree is
        /// converted before the decision object is built.
        /// </summary>
        public NavigationDecision ToNavigationDecision(
            Courier.Dto.Survey.Basic.NavigationDecision navigationDecisionDto
        )
        {
            // If any part of the condition tree has an unmapped operator or value kind, the
            // exception propagates and no NavigationDecision is created.
            return new NavigationDecision(
                ToCondition(navigationDecisionDto.Condition),
                navigationDecisionDto.PageId
            );
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Recursive dispatcher for one condition DTO. Every call, nested or top-level, raises the
        /// depth counter while it runs, whatever the condition type.
        /// </summary>
        private ICondition ToCondition(
            Courier.Dto.Survey.Basic.Condition.Condition conditionDto
        )
        {
            // The increment sits inside try, and the decrement sits in finally, so the counter is
            // restored even when a child conversion or the advanced converter throws. Without
            // this, later conversions on the same instance would start at a higher depth.
            try
            {
                _recursionCounter++;

                // C# type patterns never match null, so a null condition falls through to the
                // default branch. The cases are checked from top to bottom, and the first one that
                // matches wins.
                switch (conditionDto)
                {
                    case Courier.Dto.Survey.Basic.Condition.List.ListCondition listCondition:
                        // Each list condition gets its own new collection, so the converted
                        // children are not shared between list instances.
                        var conditions = new System.Collections.Generic.List<ICondition>();

                        // Depth guard. Above the limit the children are skipped entirely, not
                        // converted partway, so deeper input conditions are never visited.
                        if (_recursionCounter <= MaximumRecursion)
                        {
                            // AddRange enumerates the Select result at once, so each child is
                            // converted while this level's increment is still in place. If the
                            // sequence were deferred, the children would run after the finally
                            // block and see the wrong depth.
                            conditions.AddRange(listCondition.Conditions.Select(ToCondition));
                        }

                        // The list operator is mapped even when the children were dropped, so a
                        // list past the limit still becomes an All or Any condition with zero
                        // children.
                        return new ListCondition(
                            ToListOperator(listCondition.ListOperator),
                            conditions
                        );

                    // Input conditions are handled by static helpers that do not touch the
                    // counter. They add nothing beyond this level's own increment.
                    case Courier.Dto.Survey.Basic.Condition.Input.Boolean.BooleanCondition booleanConditionDto:
                        return CreateBooleanCondition(booleanConditionDto);

                    case Courier.Dto.Survey.Basic.Condition.Input.Text.TextCondition textConditionDto:
                        return CreateTextCondition(textConditionDto);

                    case Courier.Dto.Survey.Basic.Condition.Input.NumberCondition numberConditionDto:
                        return CreateNumberCondition(numberConditionDto);

                    case Courier.Dto.Survey.Basic.Condition.Input.DateTimeCondition dateTimeConditionDto:
                        return CreateDateTimeCondition(dateTimeConditionDto);

                    case Courier.Dto.Survey.Basic.Condition.Input.DurationCondition durationConditionDto:
                        return CreateDurationCondition(durationConditionDto);

                    case Courier.Dto.Survey.Basic.Condition.Input.FileCondition fileConditionDto:
                        return CreateFileCondition(fileConditionDto);

                    case Courier.Dto.Survey.Basic.Condition.Input.Drawing.DrawingCondition drawingConditionDto:
                        return CreateDrawingCondition(drawingConditionDto);

                    case Courier.Dto.Survey.Basic.Condition.Input.MultipleChoice.MultipleChoiceCondition
                        multipleChoiceConditionDto:
                        return CreateMultipleChoiceCondition(multipleChoiceConditionDto);

                    // Covers condition DTO subclasses not listed above, and null. The result of
                    // the advanced converter is returned as is.
                    default:
                        return _advancedConditionDtoConverter.ToCondition(conditionDto);
                }
            }
            finally
            {
                // Undoes this call's increment. After a top-level conversion finishes, the counter
                // is back to 0.
                _recursionCounter--;
            }
        }

        /// <summary>
        /// Builds a boolean condition from a Value that must be either a Constant&lt;bool&gt; or an
        /// InputReference. A constant compares the input with a fixed value, and a reference
        /// compares it with the other input whose id it holds.
        /// </summary>
        private static BooleanCondition CreateBooleanCondition(
            Courier.Dto.Survey.Basic.Condition.Input.Boolean.BooleanCondition booleanConditionDto
        )
        {
            switch (booleanConditionDto.Value)
            {
                case Courier.Dto.Survey.Basic.Condition.Input.Value.Constant<bool> constant:
                    return ConstantConditionFactory.CreateBooleanCondition(
                        booleanConditionDto.InputId,
                        ToBooleanOperator(booleanConditionDto.BooleanOperator),
                        constant.Value
                    );

                case Courier.Dto.Survey.Basic.Condition.Input.Value.InputReference inputReference:
                    return ReferenceConditionFactory.CreateBooleanCondition(
                        booleanConditionDto.InputId,
                        ToBooleanOperator(booleanConditionDto.BooleanOperator),
                        inputReference.InputId
                    );

                default:
                    // Reached for any other value kind, for example a Constant<string> attached to
                    // a boolean condition, and also when Value is null.
                    throw new ArgumentOutOfRangeException(
                        nameof(booleanConditionDto.Value),
                        booleanConditionDto.Value,
                        null
                    );
            }
        }

        /// <summary>
        /// Follows the same constant-or-reference split as the boolean helper, but the constant
        /// must be exactly Constant&lt;string&gt;. The six text operators are mapped by
        /// ToTextOperator.
        /// </summary>
        private static Survey.Models.Basic.Condition.Input.Text.TextCondition CreateTextCondition(
            Courier.Dto.Survey.Basic.Condition.Input.Text.TextCondition textConditionDto
        )
        {
            switch (textConditionDto.Value)
            {
                case Courier.Dto.Survey.Basic.Condition.Input.Value.Constant<string> constant:
                    return ConstantConditionFactory.CreateTextCondition(
                        textConditionDto.InputId,
                        ToTextOperator(textConditionDto.TextOperator),
                        constant.Value
                    );

                case Courier.Dto.Survey.Basic.Condition.Input.Value.InputReference inputReference:
                    return ReferenceConditionFactory.CreateTextCondition(
                        textConditionDto.InputId,
                        ToTextOperator(textConditionDto.TextOperator),
                        inputReference.InputId
                    );

                default:
                    throw new ArgumentOutOfRangeException(
                        nameof(textConditionDto.Value),
                        textConditionDto.Value,
                        null
                    );
            }
        }

        /// <summary>
        /// Accepts only Constant&lt;double&gt; as a literal. A Constant&lt;int&gt; is a different
        /// closed generic type, so it matches neither case and throws.
        /// </summary>
        private static NumberCondition CreateNumberCondition(
            Courier.Dto.Survey.Basic.Condition.Input.NumberCondition numberConditionDto)
        {
            switch (numberConditionDto.Value)
            {
                case Courier.Dto.Survey.Basic.Condition.Input.Value.Constant<double> constant:
                    return ConstantConditionFactory.CreateNumberCondition(
                        numberConditionDto.InputId,
                        ToComparableOperator(numberConditionDto.ComparableOperator),
                        constant.Value
                    );

                case Courier.Dto.Survey.Basic.Condition.Input.Value.InputReference inputReference:
                    return ReferenceConditionFactory.CreateNumberCondition(
                        numberConditionDto.InputId,
                        ToComparableOperator(numberConditionDto.ComparableOperator),
                        inputReference.InputId
                    );

                default:
                    throw new ArgumentOutOfRangeException(
                        nameof(numberConditionDto.Value),
                        numberConditionDto.Value,
                        null
                    );
            }
        }

        /// <summary>
        /// Accepts only Constant&lt;DateTimeOffset&gt; as a literal. A Constant&lt;DateTime&gt;
        /// would not match and would reach the exception below.
        /// </summary>
        private static DateTimeCondition CreateDateTimeCondition(
            Courier.Dto.Survey.Basic.Condition.Input.DateTimeCondition dateTimeConditionDto)
        {
            switch (dateTimeConditionDto.Value)
            {
                case Courier.Dto.Survey.Basic.Condition.Input.Value.Constant<DateTimeOffset> constant:
                    return ConstantConditionFactory.CreateDateTimeCondition(
                        dateTimeConditionDto.InputId,
                        ToComparableOperator(dateTimeConditionDto.ComparableOperator),
                        constant.Value
                    );

                case Courier.Dto.Survey.Basic.Condition.Input.Value.InputReference inputReference:
                    return ReferenceConditionFactory.CreateDateTimeCondition(
                        dateTimeConditionDto.InputId,
                        ToComparableOperator(dateTimeConditionDto.ComparableOperator),
                        inputReference.InputId
                    );

                default:
                    throw new ArgumentOutOfRangeException(
                        nameof(dateTimeConditionDto.Value),
                        dateTimeConditionDto.Value,
                        null
                    );
            }
        }

        /// <summary>
        /// Accepts only Constant&lt;TimeSpan&gt; as a literal. Like the number and date-time
        /// helpers, it uses the shared comparable operator mapping.
        /// </summary>
        private static DurationCondition CreateDurationCondition(
            Courier.Dto.Survey.Basic.Condition.Input.DurationCondition durationConditionDto)
        {
            switch (durationConditionDto.Value)
            {
                case Courier.Dto.Survey.Basic.Condition.Input.Value.Constant<TimeSpan> constant:
                    return ConstantConditionFactory.CreateDurationCondition(
                        durationConditionDto.InputId,
                        ToComparableOperator(durationConditionDto.ComparableOperator),
                        constant.Value
                    );

                case Courier.Dto.Survey.Basic.Condition.Input.Value.InputReference inputReference:
                    return ReferenceConditionFactory.CreateDurationCondition(
                        durationConditionDto.InputId,
                        ToComparableOperator(durationConditionDto.ComparableOperator),
                        inputReference.InputId
                    );

                default:
                    throw new ArgumentOutOfRangeException(
                        nameof(durationConditionDto.Value),
                        durationConditionDto.Value,
                        null
                    );
            }
        }

        /// <summary>
        /// Has no constant-or-reference choice. Amount and FileExtension are passed through
        /// unchanged, and only the operator is translated.
        /// </summary>
        private static FileCondition CreateFileCondition(
            Courier.Dto.Survey.Basic.Condition.Input.FileCondition fileConditionDto
        ) => new FileCondition(
            fileConditionDto.InputId,
            ToComparableOperator(fileConditionDto.ComparableOperator),
            fileConditionDto.Amount,
            fileConditionDto.FileExtension
        );

        /// <summary>
        /// The model condition takes only the input id and the present or not-present operator. No
        /// value is compared.
        /// </summary>
        private static Survey.Models.Basic.Condition.Input.Drawing.DrawingCondition CreateDrawingCondition(
            Courier.Dto.Survey.Basic.Condition.Input.Drawing.DrawingCondition drawingConditionDto
        ) => new Survey.Models.Basic.Condition.Input.Drawing.DrawingCondition(
            drawingConditionDto.InputId,
            ToDrawingOperator(drawingConditionDto.DrawingOperator)
        );

        /// <summary>
        /// Passes the option id through unchanged. The DTO's containment operator is mapped to the
        /// model's ContainmentOperator.
        /// </summary>
        private static MultipleChoiceCondition CreateMultipleChoiceCondition(
            Courier.Dto.Survey.Basic.Condition.Input.MultipleChoice.MultipleChoiceCondition
                multipleChoiceConditionDto
        ) => new MultipleChoiceCondition(
            multipleChoiceConditionDto.InputId,
            ToMultipleChoiceOperator(multipleChoiceConditionDto.MultipleChoiceOperator),
            multipleChoiceConditionDto.MultipleChoiceOptionId
        );

        /// <summary>
        /// Named after boolean conditions but maps the DTO's BinaryOperator enum. Only Equal and
        /// NotEqual have model counterparts.
        /// </summary>
        private static Survey.Models.Basic.Condition.BinaryOperator ToBooleanOperator(
            Courier.Dto.Survey.Basic.Condition.Input.BinaryOperator @operator
        )
        {
            switch (@operator)
            {
                case Courier.Dto.Survey.Basic.Condition.Input.BinaryOperator.NotEqual:
                    return Survey.Models.Basic.Condition.BinaryOperator.NotEqual;
                case Courier.Dto.Survey.Basic.Condition.Input.BinaryOperator.Equal:
                    return Survey.Models.Basic.Condition.BinaryOperator.Equal;
                default:
                    // Any other value, such as an integer cast to the enum without a named member,
                    // throws here. It is never silently given a default.
                    throw new ArgumentOutOfRangeException(nameof(@operator), @operator, null);
            }
        }

        /// <summary>
        /// Maps all six text operators by name. The Contained and NotContained members are kept
        /// separate from Contains and NotContains and are not merged.
        /// </summary>
        private static Survey.Models.Basic.Condition.Input.Text.TextOperator ToTextOperator(
            Courier.Dto.Survey.Basic.Condition.Input.Text.TextOperator @operator
        )
        {
            switch (@operator)
            {
                case Courier.Dto.Survey.Basic.Condition.Input.Text.TextOperator.NotEqual:
                    return Survey.Models.Basic.Condition.Input.Text.TextOperator.NotEqual;
                case Courier.Dto.Survey.Basic.Condition.Input.Text.TextOperator.Contains:
                    return Survey.Models.Basic.Condition.Input.Text.TextOperator.Contains;
                case Courier.Dto.Survey.Basic.Condition.Input.Text.TextOperator.NotContains:
                    return Survey.Models.Basic.Condition.Input.Text.TextOperator.NotContains;
                case Courier.Dto.Survey.Basic.Condition.Input.Text.TextOperator.Equal:
                    return Survey.Models.Basic.Condition.Input.Text.TextOperator.Equal;
                case Courier.Dto.Survey.Basic.Condition.Input.Text.TextOperator.Contained:
                    return Survey.Models.Basic.Condition.Input.Text.TextOperator.Contained;
                case Courier.Dto.Survey.Basic.Condition.Input.Text.TextOperator.NotContained:
                    return Survey.Models.Basic.Condition.Input.Text.TextOperator.NotContained;
                default:
                    throw new ArgumentOutOfRangeException(nameof(@operator), @operator, null);
            }
        }

        /// <summary>
        /// Shared by the number, date-time, duration and file helpers. A new DTO comparable member
        /// without a case here makes all four throw.
        /// </summary>
        private static ComparableOperator ToComparableOperator(
            Courier.Dto.Survey.Basic.Condition.Input.ComparableOperator @operator
        )
        {
            switch (@operator)
            {
                case Courier.Dto.Survey.Basic.Condition.Input.ComparableOperator.NotEqual:
                    return ComparableOperator.NotEqual;
                case Courier.Dto.Survey.Basic.Condition.Input.ComparableOperator.Less:
                    return ComparableOperator.Less;
                case Courier.Dto.Survey.Basic.Condition.Input.ComparableOperator.LessOrEqual:
                    return ComparableOperator.LessOrEqual;
                case Courier.Dto.Survey.Basic.Condition.Input.ComparableOperator.Equal:
                    return ComparableOperator.Equal;
                case Courier.Dto.Survey.Basic.Condition.Input.ComparableOperator.GreaterOrEqual:
                    return ComparableOperator.GreaterOrEqual;
                case Courier.Dto.Survey.Basic.Condition.Input.ComparableOperator.Greater:
                    return ComparableOperator.Greater;
                default:
                    throw new ArgumentOutOfRangeException(nameof(@operator), @operator, null);
            }
        }

        /// <summary>
        /// Translates between the two DrawingOperator enums. The using alias at the top makes the
        /// return type refer to the model's enum.
        /// </summary>
        private static DrawingOperator ToDrawingOperator(
            Courier.Dto.Survey.Basic.Condition.Input.Drawing.DrawingOperator @operator)
        {
            switch (@operator)
            {
                case Courier.Dto.Survey.Basic.Condition.Input.Drawing.DrawingOperator.NotPresent:
                    return Survey.Models.Basic.Condition.Input.Drawing.DrawingOperator.NotPresent;
                case Courier.Dto.Survey.Basic.Condition.Input.Drawing.DrawingOperator.Present:
                    return Survey.Models.Basic.Condition.Input.Drawing.DrawingOperator.Present;
                default:
                    throw new ArgumentOutOfRangeException(nameof(@operator), @operator, null);
            }
        }

        /// <summary>
        /// Used only for multiple-choice conditions. Each of the two containment members maps to
        /// the model member of the same name.
        /// </summary>
        private static ContainmentOperator ToMultipleChoiceOperator(
            Courier.Dto.Survey.Basic.Condition.Input.MultipleChoice.ContainmentOperator @operator
        )
        {
            switch (@operator)
            {
                case Courier.Dto.Survey.Basic.Condition.Input.MultipleChoice.ContainmentOperator.NotContains:
                    return ContainmentOperator.NotContains;
                case Courier.Dto.Survey.Basic.Condition.Input.MultipleChoice.ContainmentOperator.Contains:
                    return ContainmentOperator.Contains;
                default:
                    throw new ArgumentOutOfRangeException(nameof(@operator), @operator, null);
            }
        }

        /// <summary>
        /// Called for every list condition, including one emptied by the depth guard, so an
        /// unmapped list operator throws even when no children were converted.
        /// </summary>
        private static ListOperator ToListOperator(
            Courier.Dto.Survey.Basic.Condition.List.ListOperator @operator
        )
        {
            switch (@operator)
            {
                case Courier.Dto.Survey.Basic.Condition.List.ListOperator.All:
                    return ListOperator.All;
                case Courier.Dto.Survey.Basic.Condition.List.ListOperator.Any:
                    return ListOperator.Any;
                default:
                    throw new ArgumentOutOfRangeException(nameof(@operator), @operator, null);
            }
        }
        #endregion
    }
}
