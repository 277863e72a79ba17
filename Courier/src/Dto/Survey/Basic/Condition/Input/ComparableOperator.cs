/*
 * Ordering operator for survey conditions; in JSON each value is written as its member name, such
 * as "GreaterOrEqual", not as a number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto.Survey.Basic.Condition.Input
{
    /// <summary>
    /// Compares ordered values.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ComparableOperator
    {
        Equal,
        NotEqual,
        Less,
        LessOrEqual,
        Greater,
        GreaterOrEqual
    }
}
