using Courier.Dto.Survey.Basic.Condition;

namespace Courier.Converters.Dto.Surveys.Advanced.Interfaces
{
    /// <summary>
    /// Converts the conditions of the advanced inputs (barcodes).
    /// </summary>
    public interface IAdvancedConditionDtoConverter
    {
        global::Survey.Models.Basic.Condition.ICondition ToCondition(Condition conditionDto);
    }
}
