/*
 * Equality operator for survey conditions; in JSON it is written as the member name, such as
 * "NotEqual".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto.Survey.Basic.Condition.Input
{
    /// <summary>
    /// Compares for (in)equality.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BinaryOperator
    {
        Equal,
        NotEqual
    }
}
