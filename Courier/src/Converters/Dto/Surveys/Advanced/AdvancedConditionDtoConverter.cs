/*
 * Maps advanced condition DTOs to survey model conditions. Only the barcode condition DTO is
 * recognised. Its value, either a string constant or a reference to another input, becomes the
 * matching model value, and its operator becomes the basic model BinaryOperator. Any other
 * condition type, value kind or operator throws ArgumentOutOfRangeException, so callers must pass
 * only barcode conditions.
 */
using System;
using Courier.Converters.Dto.Surveys.Advanced.Interfaces;
using Courier.Dto.Survey.Basic.Condition;
using Survey.Models.Advanced.Condition.Input;
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Condition.Input.Interfaces;
using BinaryOperator = Survey.Models.Basic.Condition.BinaryOperator;

namespace Courier.Converters.Dto.Surveys.Advanced
{
    public class AdvancedConditionDtoConverter : IAdvancedConditionDtoConverter
    {
        /// <summary>
        /// Every Condition subtype other than the advanced barcode one is rejected rather than
        /// skipped, including null.
        /// </summary>
        public Survey.Models.Basic.Condition.ICondition ToCondition(Condition conditionDto) => conditionDto switch
        {
            Courier.Dto.Survey.Basic.Condition.Advanced.BarcodeCondition barcodeConditionDto => CreateBarcodeCondition(barcodeConditionDto),
            _ => throw new ArgumentOutOfRangeException(nameof(conditionDto), conditionDto, null)
        };

        /// <summary>
        /// Both branches pass the same input id and mapped operator; only the right-hand value
        /// differs. For example, a Constant&lt;string&gt; DTO holding a barcode becomes a model
        /// Constant&lt;string&gt; with that string. An InputReference DTO becomes a model
        /// InputReference carrying its InputId.
        /// </summary>
        private static BarcodeCondition CreateBarcodeCondition(
            Courier.Dto.Survey.Basic.Condition.Advanced.BarcodeCondition barcodeConditionDto) => barcodeConditionDto.Value switch
        {
            Courier.Dto.Survey.Basic.Condition.Input.Value.Constant<string> constant => new Survey.Models.Advanced.Condition.Input.BarcodeCondition(
                barcodeConditionDto.InputId,
                ToBinaryOperator(barcodeConditionDto.BarcodeOperator),
                new Constant<string>(constant.Value)),
            Courier.Dto.Survey.Basic.Condition.Input.Value.InputReference input => new Survey.Models.Advanced.Condition.Input.BarcodeCondition(
                barcodeConditionDto.InputId,
                ToBinaryOperator(barcodeConditionDto.BarcodeOperator),
                new InputReference(input.InputId)),
            _ => throw new ArgumentOutOfRangeException(nameof(barcodeConditionDto.Value), barcodeConditionDto.Value, null),
        };

        /// <summary>
        /// Only Equal and NotEqual are mapped; any other DTO operator value throws.
        /// </summary>
        private static BinaryOperator ToBinaryOperator(Courier.Dto.Survey.Basic.Condition.Input.BinaryOperator binaryOperatorDto) => binaryOperatorDto switch
        {
            Courier.Dto.Survey.Basic.Condition.Input.BinaryOperator.NotEqual =>
                BinaryOperator.NotEqual,
            Courier.Dto.Survey.Basic.Condition.Input.BinaryOperator.Equal =>
                BinaryOperator.Equal,
            _ => throw new ArgumentOutOfRangeException(nameof(binaryOperatorDto), binaryOperatorDto,
                null)
        };
    }
}
